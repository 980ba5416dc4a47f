using System;

namespace Evtero.Utils {
    /// <summary>
    /// Time functions on the unit interval for interpolated actions. The cubic Bezier curves run
    /// from 0 to 1 with the two inner control values given.
    /// </summary>
    public static class TimeFunctionHelper {
        /// <summary>
        /// f(t) = a*t*t - a*t + t.
        /// </summary>
        public static Func<float, float> GetParametricEaseInOnUnitInterval(float a) {
            return t => a * t * t - a * t + t;
        }

        /// <summary>
        /// f(t) = -a*t*t + a*t + t.
        /// </summary>
        public static Func<float, float> GetParametricEaseOutOnUnitInterval(float a) {
            return t => -a * t * t + a * t + t;
        }

        /// <summary>
        /// The Bezier value at parameter t for control values 0, p1, p2, 1.
        /// </summary>
        public static Func<float, float> GetCubicBezierOnUnitInterval(float p1, float p2) {
            return t => CubicBezier(p1, p2, t);
        }

        /// <summary>
        /// The parameter t at which the Bezier curve with control values 0, p1, p2, 1 reaches x.
        /// The curve must be monotonic, which holds for p1 and p2 within 0..1.
        /// </summary>
        public static Func<float, float> GetInverseCubicBezierOnUnitInterval(float p1, float p2) {
            return x => {
                if (x <= 0f)
                    return 0f;
                if (x >= 1f)
                    return 1f;
                float low = 0f, high = 1f, t = x;
                for (int i = 0; i < 32; i++) {
                    float value = CubicBezier(p1, p2, t);
                    if (Math.Abs(value - x) < 1e-6f)
                        break;
                    if (value < x)
                        low = t;
                    else
                        high = t;
                    t = (low + high) * 0.5f;
                }
                return t;
            };
        }

        private static float CubicBezier(float p1, float p2, float t) {
            float u = 1f - t;
            return 3f * u * u * t * p1 + 3f * u * t * t * p2 + t * t * t;
        }
    }
}
