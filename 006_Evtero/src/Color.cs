/*
 * Stores an RGBA color in one uint, with red in the lowest byte, then green, blue and alpha in the
 * highest. The byte properties read and write that word through masks. The math methods work per
 * channel on bytes, with adds and subtracts saturating at 255 and 0. Conversion from ColorF scales
 * channels from 0..1 to 0..255.
 */
using System;
using System.Runtime.InteropServices;
using Evtero.Utils;
using MathHelper = Evtero.Utils.MathHelper;

namespace Evtero
{
	/// <summary>
	/// A structure representing a 32 bit RGBA color value.
	/// </summary>
	[StructLayout (LayoutKind.Sequential)]
	public struct Color
	{
		/// <summary>
		/// A transparent color value: 0, 0, 0, 0
		/// </summary>
		public static readonly Color Transparent = new Color { A = 0, R = 0, G = 0, B = 0 };
		/// <summary>
		/// A black color value: 0, 0, 0, 255
		/// </summary>
		public static readonly Color Black = new Color { A = 255, R = 0, G = 0, B = 0 };
		/// <summary>
		/// A red color value: 255, 0, 0, 255
		/// </summary>
		public static readonly Color Red = new Color { A = 255, R = 255, G = 0, B = 0 };
		/// <summary>
		/// A green color value: 0, 255, 0, 255
		/// </summary>
		public static readonly Color Green = new Color { A = 255, R = 0, G = 255, B = 0 };
		/// <summary>
		/// A blue color value: 0, 0, 255, 255
		/// </summary>
		public static readonly Color Blue = new Color { A = 255, R = 0, G = 0, B = 255 };
		/// <summary>
		/// A yellow color value: 255, 255, 0, 255
		/// </summary>
		public static readonly Color Yellow = new Color { A = 255, R = 255, G = 255, B = 0 };
		/// <summary>
		/// An aqua color value: 0, 255, 255, 255
		/// </summary>
		public static readonly Color Aqua = new Color { A = 255, R = 0, G = 255, B = 255 };
		/// <summary>
		/// A white color value: 255, 255, 255, 255
		/// </summary>
		public static readonly Color White = new Color { A = 255, R = 255, G = 255, B = 255 };
		/// <summary>
		/// A fuchsia color value: 255, 0, 255, 255
		/// </summary>
		public static readonly Color Fuchsia = new Color { A = 255, R = 255, G = 0, B = 255 };
		/// <summary>
		/// A gray color value: 128, 128, 128, 255
		/// </summary>
		public static readonly Color Gray = new Color { A = 255, R = 128, G = 128, B = 128 };
		/// <summary>
		/// A delegate that can be used to perform <see cref="LinearInterpolation"/>.
		/// </summary>
		public static readonly Func<Color, Color, float, Color> LinearInterpolationDelegate =
			LinearInterpolation;

		/// <summary>
		/// The 32bit RGBA value of this color.
		/// </summary>
		public uint Argb;

		/// <summary>
		/// Takes a value already packed in the PackColor layout, so new Color(0xFF0000FF) is opaque
		/// red.
		/// </summary>
		public Color (uint value)
		{
			this.Argb = value;
		}

		/// <summary>
		/// Comparing the packed words is the same as comparing all four channels at once.
		/// </summary>
		public bool Equals (Color other)
		{
			return Argb == other.Argb;
		}

		/// <summary>
		/// Interpolates each channel separately through the int overload of
		/// MathHelper.LinearInterpolation and casts the result to a byte. The results go to the r,
		/// g, b, a constructor in that order.
		/// </summary>
		public static Color LinearInterpolation (Color color1, Color color2, float amount)
		{
			return new Color
				(
				(byte) MathHelper.LinearInterpolation ((int) color1.R, (int) color2.R, amount),
				(byte) MathHelper.LinearInterpolation ((int) color1.G, (int) color2.G, amount),
				(byte) MathHelper.LinearInterpolation ((int) color1.B, (int) color2.B, amount),
				(byte) MathHelper.LinearInterpolation ((int) color1.A, (int) color2.A, amount)
				);
		}

		/// <summary>
		/// Scales each 0..1 float channel to 0..255, clamps it and truncates it: 0.5 gives 127
		/// (127.5 cut down), while 1.2 gives 255 and negative values give 0.
		/// </summary>
		public Color (ColorF color)
		{
			this.Argb = PackColor ((byte) MathHelper.Clamp (color.R * 255f, 0f, 255f),
				(byte) MathHelper.Clamp (color.G * 255f, 0f, 255f),
				(byte) MathHelper.Clamp (color.B * 255f, 0f, 255f),
				(byte) MathHelper.Clamp (color.A * 255f, 0f, 255f));
		}

		public Color (byte r, byte g, byte b, byte a)
		{
			Argb = PackColor (r, g, b, a);
		}

		/// <summary>
		/// Alpha defaults to 255, fully opaque.
		/// </summary>
		public Color (byte r, byte g, byte b)
		{
			Argb = PackColor (r, g, b, 255);
		}

		/// <summary>
		/// Puts r in bits 0-7, g in 8-15, b in 16-23 and a in 24-31; for example r=0x12, g=0x34,
		/// b=0x56, a=0x78 packs to 0x78563412.
		/// </summary>
		public static uint PackColor (byte r, byte g, byte b, byte a)
		{
			uint color = r;
			color |= (uint) g << 8;
			color |= (uint) b << 16;
			color |= (uint) a << 24;

			return color;
		}

		#region Argb setters and getters

		public byte R
		{
			get { return (byte) (Argb & 0xff); }
			set
			{
				// Each setter first clears its own byte with a mask and then ORs in the new value.
				// Without the clear, old bits would stay set, so 0x0F followed by 0xF0 would read
				// 0xFF.
				Argb &= 0xffffff00;
				Argb |= value;
			}
		}

		public byte G
		{
			get { return (byte) ((Argb >> 8) & 0xff); }
			set
			{
				Argb &= 0xffff00ff;
				Argb |= ((uint) value << 8);
			}
		}

		public byte B
		{
			get { return (byte) ((Argb >> 16) & 0xff); }
			set
			{
				Argb &= 0xff00ffff;
				Argb |= ((uint) value << 16);
			}
		}

		public byte A
		{
			get { return (byte) ((Argb >> 24) & 0xff); }
			set
			{
				Argb &= 0x00ffffff;
				Argb |= ((uint) value << 24);
			}
		}

		#endregion

		#region Maths methods

		/// <summary>
		/// Multiplies channels as fractions of 255. The expression a*b*258 &gt;&gt; 16 approximates
		/// a*b/255 without a division: 255*255 gives 255 and 128*255 gives 128. The largest
		/// product, 65025*258, still fits an int.
		/// </summary>
		public static void Multiply (ref Color value1, ref Color value2,
			out Color result)
		{
			result = new Color (PackColor (
				(byte) (value1.R*value2.R*258 >> 16),
				(byte) (value1.G*value2.G*258 >> 16),
				(byte) (value1.B*value2.B*258 >> 16),
				(byte) (value1.A*value2.A*258 >> 16)));
		}

		public static Color Multiply (Color value1, Color value2)
		{
			return new Color (PackColor (
				(byte) (value1.R*value2.R*258 >> 16),
				(byte) (value1.G*value2.G*258 >> 16),
				(byte) (value1.B*value2.B*258 >> 16),
				(byte) (value1.A*value2.A*258 >> 16)));
		}

		/// <summary>
		/// Scales each channel by factor and caps it at 255 before truncating to a byte: R=200 with
		/// factor 1.5 gives 300, which is stored as 255.
		/// </summary>
		public static Color Multiply (Color value1, float factor)
		{
			return new Color (PackColor ((byte) Math.Min (value1.R*factor, 255),
				(byte) Math.Min (value1.G*factor, 255),
				(byte) Math.Min (value1.B*factor, 255),
				(byte) Math.Min (value1.A*factor, 255)));
		}

		public static void Multiply (ref Color value1, float factor, out Color res)
		{
			res = new Color (PackColor ((byte) Math.Min (value1.R*factor, 255),
				(byte) Math.Min (value1.G*factor, 255),
				(byte) Math.Min (value1.B*factor, 255),
				(byte) Math.Min (value1.A*factor, 255)));
		}

		/// <summary>
		/// Divides each channel and truncates toward zero, so 255 / 2 = 127.5 gives 127; no cap is
		/// applied here.
		/// </summary>
		public static Color Divide (Color value1, float factor)
		{
			return new Color (PackColor ((byte) (value1.R/factor),
				(byte) (value1.G/factor),
				(byte) (value1.B/factor),
				(byte) (value1.A/factor)));
		}

		public static void Divide (ref Color value1, float factor, out Color res)
		{
			res = new Color (PackColor ((byte) (value1.R/factor),
				(byte) (value1.G/factor),
				(byte) (value1.B/factor),
				(byte) (value1.A/factor)));
		}

		/// <summary>
		/// Adds channels as ints and saturates at 255, so 200 + 100 gives 255 rather than wrapping
		/// to 44.
		/// </summary>
		public static Color Add (Color value1, Color value2)
		{
			return new Color (PackColor ((byte) Math.Min (value1.R + value2.R, 255),
				(byte) Math.Min (value1.G + value2.G, 255),
				(byte) Math.Min (value1.B + value2.B, 255),
				(byte) Math.Min (value1.A + value2.A, 255)));
		}

		public static void Add (ref Color value1, ref Color value2, out Color res)
		{
			res = new Color (PackColor (
				(byte) Math.Min (value1.R + value2.R, 255),
				(byte) Math.Min (value1.G + value2.G, 255),
				(byte) Math.Min (value1.B + value2.B, 255),
				(byte) Math.Min (value1.A + value2.A, 255)));
		}

		/// <summary>
		/// Subtracts as ints and floors at 0, so 50 - 100 gives 0 rather than wrapping to 206.
		/// </summary>
		public static Color Sub (Color value1, Color value2)
		{
			return new Color (PackColor ((byte) Math.Max (value1.R - value2.R, 0),
				(byte) Math.Max (value1.G - value2.G, 0),
				(byte) Math.Max (value1.B - value2.B, 0),
				(byte) Math.Max (value1.A - value2.A, 0)));
		}

		public static void Sub (ref Color value1, ref Color value2, out Color res)
		{
			res = new Color (PackColor ((byte) Math.Max (value1.R - value2.R, 0),
				(byte) Math.Max (value1.G - value2.G, 0),
				(byte) Math.Max (value1.B - value2.B, 0),
				(byte) Math.Max (value1.A - value2.A, 0)));
		}

		#endregion

		#region Operators

		/// <summary>
		/// Same approximated per-channel product as Multiply(Color, Color).
		/// </summary>
		public static Color operator * (Color value1, Color value2)
		{
			return new Color (PackColor (
				(byte) (value1.R*value2.R*258 >> 16),
				(byte) (value1.G*value2.G*258 >> 16),
				(byte) (value1.B*value2.B*258 >> 16),
				(byte) (value1.A*value2.A*258 >> 16)));
		}

		/// <summary>
		/// Same saturating per-channel sum as Add.
		/// </summary>
		public static Color operator + (Color value1, Color value2)
		{
			return new Color (PackColor ((byte) Math.Min (value1.R + value2.R, 255),
				(byte) Math.Min (value1.G + value2.G, 255),
				(byte) Math.Min (value1.B + value2.B, 255),
				(byte) Math.Min (value1.A + value2.A, 255)));
		}

		#endregion

		public override string ToString ()
		{
			return string.Format ("Color({0}, {1}, {2}, {3})", R, G, B, A);
		}
	}
}
