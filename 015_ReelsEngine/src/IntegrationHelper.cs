/*
 * Caches the result of numerically integrating the absolute Y velocity of a VelocityInterpolation,
 * keyed by the interpolator and step size together. On a cache miss, IntegrateInternal drives the
 * given interpolator to completion, so that interpolator is left finished. On a cache hit it is
 * not stepped at all.
 */
using System;
using System.Collections.Generic;
using ReelsEngine.Components;

namespace ReelsEngine
{
    class InterpolationPair : IEquatable<InterpolationPair>
    {
        public VelocityInterpolation Interpolator;
        public float Step;

        public InterpolationPair(VelocityInterpolation interpolator, float step)
        {
            Interpolator = interpolator;
            Step = step;
        }

        public bool Equals(InterpolationPair obj)
        {
            return obj != null && Interpolator.Equals(obj.Interpolator) && Step == obj.Step;
        }

        public override bool Equals(Object obj)
        {
            return Equals(obj as InterpolationPair);
        }

        public override int GetHashCode()
        {
            // The two fields that Equals compares also build the hash, so equal keys hash alike.
            // For example, Step 0.016 adds (int)160 to the low bits.
            return Interpolator.GetHashCode() << 4 | (int)(Step * 10000);
        }
    }

    public class IntegrationHelper
    {
        Dictionary<InterpolationPair, float> integrationCache;

        public IntegrationHelper()
        {
            integrationCache = new Dictionary<InterpolationPair, float>();
        }

        public float Integrate(VelocityInterpolation interpolator, float step)
        {
            var key = new InterpolationPair(interpolator, step);
            float value;
            if (!integrationCache.TryGetValue(key, out value))
            {
                value = IntegrateInternal(interpolator, step);
                integrationCache.Add(key, value);
            }

            return value;
        }

        private float IntegrateInternal(VelocityInterpolation interpolator, float step)
        {
            float sum = 0.0f;

            // Each pass steps first and then samples, so the value at the starting position is
            // never summed.
            while (!interpolator.IsDone)
            {
                interpolator.Step(step);
                sum += Math.Abs(interpolator.Value.Y);
            }

            // This is a rectangle-rule sum. For example, samples 2 and 4 with step 0.5 give
            // (2+4)*0.5 = 3.
            return sum * step;
        }
    }
}
