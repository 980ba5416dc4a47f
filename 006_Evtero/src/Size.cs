using System;
using System.Runtime.InteropServices;
using MathHelper = Evtero.Utils.MathHelper;

namespace Evtero
{
	/// <summary>
	/// An integer width and height.
	/// </summary>
	[StructLayout (LayoutKind.Sequential)]
	public struct Size
	{
		public static readonly Size Empty = new Size (0, 0);

		/// <summary>
		/// A delegate that can be used to perform <see cref="LinearInterpolation"/>.
		/// </summary>
		public static readonly Func<Size, Size, float, Size> LinearInterpolationDelegate =
			LinearInterpolation;

		public int Width;
		public int Height;

		public Size (int width, int height)
		{
			Width = width;
			Height = height;
		}

		public Size (Size size)
		{
			Width = size.Width;
			Height = size.Height;
		}

		/// <summary>
		/// The sides are truncated to integers: 10.7 gives 10.
		/// </summary>
		public Size (SizeF size)
		{
			Width = (int) size.Width;
			Height = (int) size.Height;
		}

		/// <summary>
		/// True when either side is zero.
		/// </summary>
		public bool IsZero {
			get { return Width == 0 || Height == 0; }
		}

		public bool Equals (Size other)
		{
			return Width == other.Width && Height == other.Height;
		}

		public override bool Equals (object obj)
		{
			return obj is Size && Equals ((Size) obj);
		}

		public override int GetHashCode ()
		{
			return Width ^ Height;
		}

		public override string ToString ()
		{
			return string.Format ("{{Width:{0} Height:{1}}}", Width, Height);
		}

		public static Size LinearInterpolation (Size size1, Size size2, float amount)
		{
			return new Size (MathHelper.LinearInterpolation (size1.Width, size2.Width, amount),
				MathHelper.LinearInterpolation (size1.Height, size2.Height, amount));
		}

		public static Size operator + (Size s1, Size s2)
		{
			return new Size (s1.Width + s2.Width, s1.Height + s2.Height);
		}

		public static bool operator == (Size s1, Size s2)
		{
			return s1.Width == s2.Width && s1.Height == s2.Height;
		}

		public static bool operator != (Size s1, Size s2)
		{
			return !(s1 == s2);
		}
	}
}
