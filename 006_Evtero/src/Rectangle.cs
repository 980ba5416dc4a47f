using System;
using System.Runtime.InteropServices;
using MathHelper = Evtero.Utils.MathHelper;

namespace Evtero
{
	/// <summary>
	/// An integer rectangle: X and Y are the top-left corner.
	/// </summary>
	[StructLayout (LayoutKind.Sequential)]
	public struct Rectangle
	{
		public static readonly Rectangle Empty = new Rectangle (0, 0, 0, 0);
		/// <summary>
		/// A rectangle with a negative size, for which <see cref="IsInvalid"/> is true.
		/// </summary>
		public static readonly Rectangle Invalid = new Rectangle (0, 0, -1, -1);

		/// <summary>
		/// A delegate that can be used to perform <see cref="LinearInterpolation"/>.
		/// </summary>
		public static readonly Func<Rectangle, Rectangle, float, Rectangle> LinearInterpolationDelegate =
			LinearInterpolation;

		public int X;
		public int Y;
		public int Width;
		public int Height;

		public Rectangle (int x, int y, int width, int height)
		{
			X = x;
			Y = y;
			Width = width;
			Height = height;
		}

		public Rectangle (Size size)
		{
			X = 0;
			Y = 0;
			Width = size.Width;
			Height = size.Height;
		}

		public Rectangle (Vector2D position, Size size)
		{
			X = (int)position.X;
			Y = (int)position.Y;
			Width = size.Width;
			Height = size.Height;
		}

		public int Left {
			get { return X; }
		}

		public int Top {
			get { return Y; }
		}

		public int Right {
			get { return X + Width; }
		}

		public int Bottom {
			get { return Y + Height; }
		}

		public Vector2D Position {
			get { return new Vector2D (X, Y); }
		}

		public Size Size {
			get { return new Size (Width, Height); }
		}

		/// <summary>
		/// True when all four values are zero, as in <see cref="Empty"/>.
		/// </summary>
		public bool IsEmpty {
			get { return X == 0 && Y == 0 && Width == 0 && Height == 0; }
		}

		/// <summary>
		/// True when the width or the height is zero.
		/// </summary>
		public bool IsZero {
			get { return Width == 0 || Height == 0; }
		}

		/// <summary>
		/// True when the width or the height is zero or negative.
		/// </summary>
		public bool IsInvalid {
			get { return Width <= 0 || Height <= 0; }
		}

		/// <summary>
		/// The right and bottom edges are outside.
		/// </summary>
		public bool Contains (int x, int y)
		{
			return x >= X && x < X + Width && y >= Y && y < Y + Height;
		}

		public bool Contains (Point point)
		{
			return Contains (point.X, point.Y);
		}

		public bool Equals (Rectangle other)
		{
			return X == other.X && Y == other.Y && Width == other.Width && Height == other.Height;
		}

		public override bool Equals (object obj)
		{
			return obj is Rectangle && Equals ((Rectangle) obj);
		}

		public override int GetHashCode ()
		{
			return X ^ Y ^ Width ^ Height;
		}

		public override string ToString ()
		{
			return string.Format ("{{X:{0} Y:{1} Width:{2} Height:{3}}}", X, Y, Width, Height);
		}

		public static Rectangle LinearInterpolation (Rectangle r1, Rectangle r2, float amount)
		{
			return new Rectangle (MathHelper.LinearInterpolation (r1.X, r2.X, amount),
				MathHelper.LinearInterpolation (r1.Y, r2.Y, amount),
				MathHelper.LinearInterpolation (r1.Width, r2.Width, amount),
				MathHelper.LinearInterpolation (r1.Height, r2.Height, amount));
		}

		public static bool operator == (Rectangle r1, Rectangle r2)
		{
			return r1.Equals (r2);
		}

		public static bool operator != (Rectangle r1, Rectangle r2)
		{
			return !r1.Equals (r2);
		}
	}
}
