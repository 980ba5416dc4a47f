using System;

namespace Evtero.Utils {
    /// <summary>
    /// Float maths, interpolation and bit helpers used across the engine.
    /// </summary>
    public static class MathHelper {
        public const float Pi = (float)Math.PI;

        public static readonly Func<int, int, float, int> LinearIntInterpolationDelegate = LinearInterpolation;
        public static readonly Func<float, float, float, float> LinearFloatInterpolationDelegate = LinearInterpolation;
        public static readonly Func<bool, bool, float, bool> LinearBoolInterpolationDelegate = LinearInterpolation;

        public static float Sin(this float angle) {
            return (float)Math.Sin(angle);
        }

        public static float Cos(this float angle) {
            return (float)Math.Cos(angle);
        }

        public static float ToRadians(this float degrees) {
            return degrees * (Pi / 180f);
        }

        /// <summary>
        /// Rounds to the nearest integer, halves away from zero.
        /// </summary>
        public static int Round(float value) {
            return (int)Math.Round(value, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// value modulo count for a non-negative value, with inverseCount = 1 / count.
        /// </summary>
        public static int Mod(int value, int count, double inverseCount) {
            int result = value - (int)(value * inverseCount) * count;
            // The float product can round up to the next multiple, which leaves a negative rest.
            if (result < 0)
                result += count;
            else if (result >= count)
                result -= count;
            return result;
        }

        public static int Clamp(this int value, int min, int max) {
            return value < min ? min : (value > max ? max : value);
        }

        public static float Clamp(float value, float min, float max) {
            return value < min ? min : (value > max ? max : value);
        }

        public static double Clamp(double value, double min, double max) {
            return value < min ? min : (value > max ? max : value);
        }

        /// <summary>
        /// value raised to a non-negative integer power.
        /// </summary>
        public static float Power(float value, int power) {
            float result = 1f;
            while (power > 0) {
                if ((power & 1) != 0)
                    result *= value;
                value *= value;
                power >>= 1;
            }
            return result;
        }

        public static int LinearInterpolation(int value1, int value2, float amount) {
            return (int)(value1 + (value2 - value1) * amount);
        }

        public static float LinearInterpolation(float value1, float value2, float amount) {
            return value1 + (value2 - value1) * amount;
        }

        public static double LinearInterpolation(double value1, double value2, float amount) {
            return value1 + (value2 - value1) * amount;
        }

        /// <summary>
        /// Keeps the first value until the interpolation completes.
        /// </summary>
        public static bool LinearInterpolation(bool value1, bool value2, float amount) {
            return amount < 1f ? value1 : value2;
        }

        public static int BitsCount(int mask) {
            return BitsCount((uint)mask);
        }

        public static int BitsCount(uint mask) {
            int count = 0;
            while (mask != 0) {
                mask &= mask - 1;
                count++;
            }
            return count;
        }

        public static bool IsPowerOfTwo(int value) {
            return value > 0 && (value & (value - 1)) == 0;
        }

        /// <summary>
        /// The index of the highest set bit: 1 gives 0, 2 gives 1, 8 gives 3; 0 gives -1.
        /// </summary>
        public static int BitPos(int value) {
            int pos = -1;
            uint v = (uint)value;
            while (v != 0) {
                v >>= 1;
                pos++;
            }
            return pos;
        }

        /// <summary>
        /// The highest power of two not above value: 5 gives 4, 8 gives 8; 0 gives 0.
        /// </summary>
        public static int Bit2(int value) {
            int pos = BitPos(value);
            return pos < 0 ? 0 : 1 << pos;
        }
    }
}
