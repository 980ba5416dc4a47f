/*
 * Interpolates a 2D vector over time. WithParameters sets the duration, the two end values and the
 * blending function, and WithTimeFunction sets the easing function. Each Step adds elapsed time
 * and recomputes Value. Progress is elapsed time divided by duration, clamped to 1, passed through
 * the easing function and used to blend from start toward end. Both setters return the same
 * instance, so they can be chained.
 */
using System;
using Evtero;

namespace ReelsEngine.Components
{
    public class VelocityInterpolation : IEquatable<VelocityInterpolation>
    {
        private Func<float, float, float, float> timeFunction;

        private Func<Vector2D, Vector2D, float, Vector2D > interpolationFunction;

        private Vector2D startValue;
        private Vector2D endValue;
        private Vector2D curValue;

        private float duration;
        private float elapsedTime;

        public VelocityInterpolation()
        {
            curValue = Vector2D.Zero;
        }

        public VelocityInterpolation WithParameters(float duration, Vector2D start, Vector2D end, Func<Vector2D, Vector2D, float, Vector2D> intFunc)
        {
            this.duration = duration;
            this.startValue = start;
            this.endValue = end;
            this.interpolationFunction = intFunc;

            return this;
        }

        public VelocityInterpolation WithTimeFunction(Func<float, float, float, float> func)
        {
            this.timeFunction = func;

            return this;
        }

        public Vector2D Value { get { return curValue; } }

        public void Step(float time)
        {
            float newElapsedTime = elapsedTime + time;
            Update(newElapsedTime);
            
            elapsedTime = newElapsedTime;
        }

        /// <summary>
        /// A negative duration never reports done. A zero duration reports done at once, even
        /// before any Step.
        /// </summary>
        public bool IsDone { get { return duration >= 0 && elapsedTime >= duration; } }

        protected void Update(float elapsedTime)
        {
            if (interpolationFunction != null)
            {
                // A non-positive duration leaves progress at 1, so Value jumps straight to the end
                // value. With duration 2 and elapsed time 0.5, progress would instead be 0.25.
                float deltaTime = 1;

                if (duration > 0)
                {
                    deltaTime = Math.Min(1, elapsedTime / duration);
                }

                // timeFunction is called unconditionally here, so it must be set whenever an
                // interpolation function has been set.
                curValue = interpolationFunction(this.startValue, this.endValue, timeFunction(deltaTime, 0, 1));  
            }
        }

        public bool Equals(VelocityInterpolation obj)
        {
            return obj != null && duration == obj.duration 
                && startValue.Equals(obj.startValue)
                && endValue.Equals(obj.endValue)
                && interpolationFunction.GetType() == obj.interpolationFunction.GetType()
                && timeFunction.GetType() == obj.timeFunction.GetType();
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as VelocityInterpolation);
        }

        public override int GetHashCode()
        {
            return (((int)(startValue.X * 1e6f) << 26)
                | ((int)(startValue.Y * 1e6f) << 20)
                | ((int)(endValue.X * 1e6f) << 14) 
                | ((int)(endValue.Y * 1e6f) << 8) 
                | ((int)(duration * 1e8f)))
                ^ interpolationFunction.GetType().GetHashCode() 
                ^ timeFunction.GetType().GetHashCode();
        }
    }
}
