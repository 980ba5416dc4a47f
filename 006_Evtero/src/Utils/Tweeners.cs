/*
 * Provides easing curves for animations. Each three-argument function maps progress r, normally
 * 0..1, to a value that starts at x0 when r is 0 and reaches x0 + dx when r is 1, up to float
 * rounding. EaseIn variants shape the start of the motion and EaseOut variants the end. Most
 * EaseInOut variants run the EaseIn shape over the first half of r and the EaseOut shape over the
 * second, each covering half of dx. The OnUnitInterval forms are the same curves with x0 0 and dx
 * 1. The static delegate fields wrap some of them as Func<float, float>, so they can be passed
 * without creating a new delegate.
 */
using System;

namespace Evtero.Utils {
    public static class Tweeners {
        public static class Linear {
            public static float LinearOnUnitInterval(float r) {
                return r;
            }
            public static readonly Func<float, float> LinearOnUnitIntervalDelegate = LinearOnUnitInterval;
        }

        public static class Quad {
            public static float EaseInOnUnitInterval(float r) {
                return r * r;
            }
            public static float EaseOutOnUnitInterval(float r) {
                // -r * (r - 2) equals 1 - (1 - r)^2, the mirror image of r * r.
                return -r * (r - 2);
            }
            public static float EaseIn(float r, float x0, float dx) {
                return dx * r * r + x0;
            }
            public static float EaseOut(float r, float x0, float dx) {
                return -dx * r * (r - 2) + x0;
            }
            public static float EaseInOut(float r, float x0, float dx) {
                r *= 2;
                if (r < 1)
                    return dx * 0.5f * r * r + x0;
                // In the second half r runs from 1 to 2, and this returns dx * (1 - (2 - r)^2 /
                // 2). It meets the first half at dx / 2 when r is 1 and ends at dx when r is 2.
                return -dx * 0.5f * ((r - 1) * (r - 3) - 1) + x0;
            }
            public static readonly Func<float, float> EaseInOnUnitIntervalDelegate = EaseInOnUnitInterval;
            public static readonly Func<float, float> EaseOutOnUnitIntervalDelegate = EaseOutOnUnitInterval;
        }

        public static class Cubic {
            public static float EaseInOnUnitInterval(float r) {
                return r * r * r;
            }
            public static float EaseIn(float r, float x0, float dx) {
                return dx * r * r * r + x0;
            }
            public static float EaseOut(float r, float x0, float dx) {
                // (r -= 1) shifts r before the rest of the product reads it, so this evaluates dx
                // * ((r - 1)^3 + 1) + x0; the other EaseOut forms rely on the same trick.
                return dx * ((r -= 1) * r * r + 1) + x0;
            }
            public static float EaseInOut(float r, float x0, float dx) {
                r *= 2;
                if (r < 1)
                    return dx / 2 * r * r * r + x0;
                // Shifting r by 2 makes the second half start at dx / 2, where the first half
                // ends, and finish at dx.
                return dx / 2 * ((r -= 2) * r * r + 2) + x0;
            }
        }

        public static class Quart {
            public static float EaseInOnUnitInterval(float r) {
                return r * r * r * r;
            }
            public static float EaseIn(float r, float x0, float dx) {
                return dx * r * r * r * r + x0;
            }
            public static float EaseOut(float r, float x0, float dx) {
                // -((r - 1)^4 - 1) is 1 - (1 - r)^4.
                return -dx * ((r -= 1) * r * r * r - 1) + x0;
            }
            public static float EaseInOut(float r, float x0, float dx) {
                if ((r *= 2) < 1)
                    return dx / 2 * r * r * r * r + x0;
                return -dx / 2 * ((r -= 2) * r * r * r - 2) + x0;
            }
        }

        public static class Quint {
            public static float EaseIn(float r, float x0, float dx) {
                return dx * r * r * r * r * r + x0;
            }
            public static float EaseOut(float r, float x0, float dx) {
                return dx * ((r -= 1) * r * r * r * r + 1) + x0;
            }
            public static float EaseInOut(float r, float x0, float dx) {
                r *= 2;
                if (r < 1)
                    return dx / 2 * r * r * r * r * r + x0;
                return dx / 2 * ((r -= 2) * r * r * r * r + 2) + x0;
            }
        }

        public static class Expo {
            public static float EaseIn(float r, float x0, float dx) {
                // At r = 0 the power gives 2^-10, about 0.001, so the start is returned exactly
                // instead.
                if (r == 0) return x0;
                return dx * (float)Math.Pow(2, 10 * (r - 1)) + x0;
            }
            public static float EaseOut(float r, float x0, float dx) {
                // Likewise, at r = 1 the formula would give 1 - 2^-10 and fall short of the end.
                if (r == 1) return x0 + dx;
                return dx * (-(float)Math.Pow(2, -10 * r) + 1) + x0;
            }
            public static float EaseInOut(float r, float x0, float dx) {
                if (r == 0) return x0;
                if (r == 1) return x0 + dx;
                if ((r *= 2) < 1)
                    return dx / 2 * (float)Math.Pow(2, 10 * (r - 1)) + x0;
                // --r makes r run 0..1 over the second half, so it starts at dx / 2, since 2 - 2^0
                // = 1.
                return dx / 2 * (-(float)Math.Pow(2, -10 * --r) + 2) + x0;
            }
        }

        public static class Sine {
            public static float EaseIn(float r) {
                // The unit-interval form, with start 0 and change 1.
                return EaseIn(r, 0, 1);
            }
            public static float EaseIn(float r, float x0, float dx) {
                // 1 - cos(r * pi / 2) rises from 0 at r = 0 to 1 at r = 1.
                return -dx * (float)Math.Cos(r * (Math.PI / 2)) + dx + x0;
            }
            public static float EaseOut(float r, float x0, float dx) {
                return dx * (float)Math.Sin(r * (Math.PI / 2)) + x0;
            }
            public static float EaseInOut(float r, float x0, float dx) {
                // (1 - cos(pi * r)) / 2 covers both halves in one expression.
                return -dx / 2 * (float)(Math.Cos(Math.PI * r) - 1) + x0;
            }
        }

        public static class Circ {
            public static float EaseIn(float r, float x0, float dx) {
                // The square root of 1 - r * r is NaN for r outside -1..1. The EaseOut and
                // EaseInOut forms shift r first, so progress 0..1 keeps the argument in range.
                return -dx * ((float)Math.Sqrt(1 - r * r) - 1) + x0;
            }
            public static float EaseOut(float r, float x0, float dx) {
                return dx * (float)Math.Sqrt(1 - (r -= 1) * r) + x0;
            }
            public static float EaseInOut(float r, float x0, float dx) {
                r *= 2;
                if (r < 1) return -dx / 2 * ((float)Math.Sqrt(1 - r * r) - 1) + x0;
                return dx / 2 * ((float)Math.Sqrt(1 - (r -= 2) * r) + 1) + x0;
            }
        }

        public static class Elastic {
            public static float EaseIn(float r, float x0, float dx, float p = 0.3f) {
                if (r == 0) return x0;
                if (r == 1) return x0 + dx;
                // p is the oscillation period in units of r, so smaller values give more swings. s
                // = p / 4 shifts the sine by a quarter period, so at the end point the sine term
                // is -1 and the curve lands on x0 + dx.
                var s = p / 4;
                // (r -= 1) inside Pow leaves r shifted for the Sin call that follows.
                var m = dx * (float)Math.Pow(2, 10 * (r -= 1));
                return -(m * (float)Math.Sin((r - s) * (2 * Math.PI) / p)) + x0;
            }
            public static float EaseOut(float r, float x0, float dx, float p = 0.3f) {
                if (r == 0) return x0;
                if (r == 1) return x0 + dx;
                var s = p / 4;
                return dx * (float)Math.Pow(2, -10 * r) * (float)Math.Sin((r - s) * (2 * Math.PI) / p) + dx + x0;
            }
            /// <summary>
            /// The in-out form defaults to a longer period, 0.45, and halves the amplitude on each
            /// side.
            /// </summary>
            public static float EaseInOut(float r, float x0, float dx, float p = 0.45f) {
                if (r == 0) return x0;
                if (r == 1) return x0 + dx;
                var s = p / 4;
                if ((r *= 2) < 1) {
                    var m = dx * (float)Math.Pow(2, 10 * (r -= 1));
                    return -0.5f * (m * (float)Math.Sin((r - s) * (2 * Math.PI) / p)) + x0;
                }
                var m1 = dx * (float)Math.Pow(2, -10 * (r -= 1));
                return m1 * (float)Math.Sin((r - s) * (2 * Math.PI) / p) * 0.5f + dx + x0;
            }

            public static float EaseInOnUnitInterval(float r, float p = 0.3f) {
                if (r == 0) return 0;
                if (r == 1) return 1;
                var s = p / 4;
                var m = (float)Math.Pow(2, 10 * (r -= 1));
                return -(m * (float)Math.Sin((r - s) * (2 * Math.PI) / p));
            }
            public static float EaseOutOnUnitInterval(float r, float p = 0.3f) {
                if (r == 0) return 0;
                if (r == 1) return 1;
                var s = p / 4;
                return (float)Math.Pow(2, -10 * r) * (float)Math.Sin((r - s) * (2 * Math.PI) / p) + 1;
            }
            public static float EaseInOutOnUnitInterval(float r, float p = 0.45f) {
                if (r == 0) return 0;
                if (r == 1) return 1;
                var s = p / 4;
                if ((r *= 2) < 1) {
                    var m = (float)Math.Pow(2, 10 * (r -= 1));
                    return -0.5f * (m * (float)Math.Sin((r - s) * (2 * Math.PI) / p));
                }
                var m1 = (float)Math.Pow(2, -10 * (r -= 1));
                return m1 * (float)Math.Sin((r - s) * (2 * Math.PI) / p) * 0.5f + 1;
            }
        }

        public static class Bounce {
            public static float EaseIn(float r, float x0, float dx) {
                // Mirrors EaseOut in both time and value: it reads EaseOut at 1 - r and subtracts
                // the result from dx.
                return dx - EaseOut(1 - r, 0, dx) + x0;
            }
            public static float EaseOut(float r, float x0, float dx) {
                // 7.5625 is 2.75 squared, so the first parabola reaches exactly 1 at r = 1/2.75.
                // Each later branch is a smaller arc centred at 1.5/2.75, 2.25/2.75 and
                // 2.625/2.75, with lowest points 0.75, 0.9375 and 0.984375. At r = 1 the last arc
                // gives 7.5625 * (0.125/2.75)^2 + 0.984375 = 1.
                if (r < 1 / 2.75f)
                    return dx * (7.5625f * r * r) + x0;
                if (r < 2 / 2.75f)
                    return dx * (7.5625f * (r -= 1.5f / 2.75f) * r + 0.75f) + x0;
                if (r < 2.5 / 2.75)
                    return dx * (7.5625f * (r -= 2.25f / 2.75f) * r + 0.9375f) + x0;
                return dx * (7.5625f * (r -= 2.625f / 2.75f) * r + 0.984375f) + x0;
            }
            public static float EaseInOut(float r, float x0, float dx) {
                // Each half calls a one-sided curve with x0 0 and doubled progress, then halves
                // the result; the second half is raised by dx / 2.
                r *= 2;
                if (r < 1)
                    return EaseIn(r, 0, dx) * 0.5f + x0;
                return EaseOut(r - 1, 0, dx) * 0.5f + dx * 0.5f + x0;
            }
        }

        public static class Back {
            public static float EaseIn(float r, float x0, float dx) {
                var s = 1.70158f;
                // The factor (s + 1) * r - s is negative for r below s / (s + 1), about 0.63, so
                // the curve first dips below x0 before rising to x0 + dx.
                return dx * r * r * ((s + 1) * r - s) + x0;
            }
            public static float EaseOut(float r, float x0, float dx) {
                var s = 1.70158f;
                // The mirror of EaseIn: it overshoots past x0 + dx and settles back.
                return dx * ((r -= 1) * r * ((s + 1) * r + s) + 1) + x0;
            }
            public static float EaseInOut(float r, float x0, float dx) {
                var s = 1.70158f;
                // In whichever branch runs, s is scaled by 1.525 to about 2.595; only one branch
                // runs per call, so the scaling happens once.
                if ((r *= 2) < 1)
                    return dx / 2 * (r * r * (((s *= (1.525f)) + 1) * r - s)) + x0;
                return dx / 2 * ((r -= 2) * r * (((s *= (1.525f)) + 1) * r + s) + 2) + x0;
            }
        }
    }
}
