/*
 * Blends a step-based progress value with resource loading progress into one integer percentage.
 * Resource progress contributes up to ResourceInfluence of the total, which is 25% by default.
 * Only the step progress gained since MaxResourceValue was last set is scaled down to make room
 * for it.
 */
using System;

namespace BRITEVEX.Arena.Load
{
    public class ProgressCounter
    {
        public float ResourceInfluence = 0.25f;

        private float _progress;
        private float _maxResourceValue;
        private float _resourceValue;
        private float _bakProgress;

        public float Progress
        {
            get { return _progress; }
            set
            {
                // Lower values are ignored, so progress never moves backwards. A value above 100
                // throws.
                if (_progress >  value)
                    return;

                _progress = value;
                
                if (value > 100)
                    throw new ArgumentOutOfRangeException("Progress could not be greater than 100");
                CalculateProgress();
            }
        }

        public float MaxResourceValue
        {
            get { return _maxResourceValue; }
            set
            {
                _maxResourceValue = value;
                if (value < _resourceValue)
                {
                    throw new ArgumentOutOfRangeException("ResourceValue could not be greater than MaxResourceValue");
                }
                // Saves the current progress as the base that later step progress is measured
                // from.
                _bakProgress = _progress;
            }
        }

        public float ResourceValue
        {
            get { return _resourceValue; }
            set
            {
                _resourceValue = value;
                if (value > _maxResourceValue)
                {
                    throw new ArgumentOutOfRangeException("ResourceValue could not be greater than MaxResourceValue");
                }

                CalculateProgress();
            }
        }

        private void CalculateProgress()
        {
            // Example: base 40, progress 60, resources 5 of 10 gives 40 + 20*0.75 + 0.5*0.25*100 =
            // 40 + 15 + 12.5 = 67.5, which is reported as 67.
            float progressDelta = (_progress - _bakProgress) * (1 - ResourceInfluence);
            float resourcePrize = _maxResourceValue > 0 ? _resourceValue / _maxResourceValue * ResourceInfluence : 0;
            float currentPrize = resourcePrize * 100;
            OnProgressReported(_bakProgress + progressDelta + currentPrize);
        }

        public event Action<int> ProgressReported = _ => { };

        protected virtual void OnProgressReported(float value)
        {
            ProgressReported((int)value);
        }
    }
}
