/*
 * Holds a color as four floats, nominally 0..1, and none of the arithmetic here clamps them. Only
 * the Color(ColorF) constructor clamps, when packing back to bytes. Each math method comes in a
 * by-value form and a ref/out form, and the operators route through the ref forms.
 */
using System;
using System.Runtime.InteropServices;
using Evtero.Utils;
using MathHelper = Evtero.Utils.MathHelper;

namespace Evtero
{
	/// <summary>
	/// A structure representing a 32 bit floating-point RGBA color value.
	/// </summary>
	[StructLayout (LayoutKind.Sequential)]
	public struct ColorF
	{
		/// <summary>
		/// A 1 / 255 multiplier.
		/// </summary>
		public const float Inverse255 = 1.0f / 255f;

		/// <summary>
		/// A transparent black value.
		/// </summary>
		public static readonly ColorF Transparent = new ColorF (0f, 0f, 0f, 0f);
		/// <summary>
		/// An opaque white value.
		/// </summary>
		public static readonly ColorF White = new ColorF (1f, 1f, 1f, 1f);
		/// <summary>
		/// An opaque black value.
		/// </summary>
		public static readonly ColorF Black = new ColorF (0f, 0f, 0f, 1f);

		/// <summary>
		/// A delegate that can be used to perform <see cref="LinearInterpolation"/>.
		/// </summary>
		public static readonly Func<ColorF, ColorF, float, ColorF> LinearInterpolationDelegate =
			LinearInterpolation;

		/// <summary>
		/// The red color component.
		/// </summary>
		public float R;
		/// <summary>
		/// The green color component.
		/// </summary>
		public float G;
		/// <summary>
		/// The blue color component.
		/// </summary>
		public float B;
		/// <summary>
		/// The alpha (opacity) color component.
		/// </summary>
		public float A;

		/// <summary>
		/// Maps each byte channel to 0..1 by multiplying by 1/255: 51 becomes 0.2 and 255 becomes
		/// 1.
		/// </summary>
		public ColorF (Color color)
		{
			R = color.R * Inverse255;
			G = color.G * Inverse255;
			B = color.B * Inverse255;
			A = color.A * Inverse255;
		}

		public ColorF (float r, float g, float b, float a)
		{
			R = r;
			G = g;
			B = b;
			A = a;
		}

		/// <summary>
		/// Compares components with exact float equality, so tiny rounding differences make two
		/// colors unequal.
		/// </summary>
		public bool Equals (ColorF other)
		{
			return R == other.R && G == other.G && B == other.B && A == other.A;
		}

		/// <summary>
		/// Interpolates each component separately through the float overload of
		/// MathHelper.LinearInterpolation.
		/// </summary>
		public static ColorF LinearInterpolation (ColorF color1, ColorF color2, float amount)
		{
			return new ColorF (
				MathHelper.LinearInterpolation (color1.R, color2.R, amount),
				MathHelper.LinearInterpolation (color1.G, color2.G, amount),
				MathHelper.LinearInterpolation (color1.B, color2.B, amount),
				MathHelper.LinearInterpolation (color1.A, color2.A, amount)
			);
		}

		#region Maths methods

		/// <summary>
		/// value1 is a copy, so scaling it in place and returning it leaves the caller's color
		/// untouched.
		/// </summary>
		public static ColorF Multiply (ColorF value1, float factor)
		{
			value1.R *= factor;
			value1.G *= factor;
			value1.B *= factor;
			value1.A *= factor;

			return value1;
		}

		/// <summary>
		/// Each component reads only its own input before writing, so the same variable may be
		/// passed as value1 and res.
		/// </summary>
		public static void Multiply (ref ColorF value1, float factor, out ColorF res)
		{
			res.R = value1.R*factor;
			res.G = value1.G*factor;
			res.B = value1.B*factor;
			res.A = value1.A*factor;
		}

		public static void Multiply (ref ColorF value1, ref ColorF value2,
			out ColorF res)
		{
			res.R = value1.R*value2.R;
			res.G = value1.G*value2.G;
			res.B = value1.B*value2.B;
			res.A = value1.A*value2.A;
		}

		/// <summary>
		/// Dividing by zero follows float rules and yields infinities or NaN rather than throwing.
		/// </summary>
		public static ColorF Divide (ColorF value1, float factor)
		{
			value1.R /= factor;
			value1.G /= factor;
			value1.B /= factor;
			value1.A /= factor;

			return value1;
		}

		public static void Divide (ref ColorF value1, float factor, out ColorF res)
		{
			res.R = value1.R/factor;
			res.G = value1.G/factor;
			res.B = value1.B/factor;
			res.A = value1.A/factor;
		}

		/// <summary>
		/// Sums are not clamped: an R of 0.8 plus 0.5 stays 1.3.
		/// </summary>
		public static ColorF Add (ColorF value1, ColorF value2)
		{
			value1.R += value2.R;
			value1.G += value2.G;
			value1.B += value2.B;
			value1.A += value2.A;

			return value1;
		}

		public static void Add (ref ColorF value1, ref ColorF value2, out ColorF res)
		{
			res.R = value1.R + value2.R;
			res.G = value1.G + value2.G;
			res.B = value1.B + value2.B;
			res.A = value1.A + value2.A;
		}

		/// <summary>
		/// No clamp is applied, so results can go below zero.
		/// </summary>
		public static void Sub (ref ColorF value1, ref ColorF value2, out ColorF res)
		{
			res.R = value1.R - value2.R;
			res.G = value1.G - value2.G;
			res.B = value1.B - value2.B;
			res.A = value1.A - value2.A;
		}

		#endregion

		#region Operators

		/// <summary>
		/// This is a component-wise product, not a blend, so multiplying by ColorF.White leaves a
		/// color unchanged.
		/// </summary>
		public static ColorF operator * (ColorF value1, ColorF value2)
		{
			ColorF res;
			Multiply (ref value1, ref value2, out res);
			return res;
		}

		public static ColorF operator + (ColorF value1, ColorF value2)
		{
			ColorF res;
			Add (ref value1, ref value2, out res);
			return res;
		}

		#endregion

		public override string ToString ()
		{
			return string.Format ("ColorF({0}, {1}, {2}, {3})", R, G, B, A);
		}
	}
}
