using System;
using System.Runtime.InteropServices;

namespace Evtero
{
	/// <summary>
	/// A floating-point rectangle: X and Y are the top-left corner.
	/// </summary>
	[StructLayout (LayoutKind.Sequential)]
	public struct RectangleF
	{
		public float X;
		public float Y;
		public float Width;
		public float Height;

		public RectangleF (float x, float y, float width, float height)
		{
			X = x;
			Y = y;
			Width = width;
			Height = height;
		}

		public RectangleF (Rectangle rectangle)
		{
			X = rectangle.X;
			Y = rectangle.Y;
			Width = rectangle.Width;
			Height = rectangle.Height;
		}

		/// <summary>
		/// The values are truncated to integers.
		/// </summary>
		public Rectangle ToRectangle ()
		{
			return new Rectangle ((int) X, (int) Y, (int) Width, (int) Height);
		}

		public override string ToString ()
		{
			return string.Format ("{{X:{0} Y:{1} Width:{2} Height:{3}}}", X, Y, Width, Height);
		}

		/// <summary>
		/// True when the two overlap by more than an edge.
		/// </summary>
		public static bool Intersecting (ref RectangleF r1, ref RectangleF r2)
		{
			return r1.X < r2.X + r2.Width && r2.X < r1.X + r1.Width &&
			       r1.Y < r2.Y + r2.Height && r2.Y < r1.Y + r1.Height;
		}

		public static void BoundingRectangle (Vector2D worldPosition, Vector2D origin, Rectangle bounds,
			Matrix2D worldTransform, out RectangleF res)
		{
			BoundingRectangle (ref worldPosition, ref origin, ref bounds, ref worldTransform, out res);
		}

		/// <summary>
		/// The axis-aligned world box of bounds, whose corners are placed as a model places its
		/// points: worldPosition + worldTransform * (corner - origin).
		/// </summary>
		public static void BoundingRectangle (ref Vector2D worldPosition, ref Vector2D origin, ref Rectangle bounds,
			ref Matrix2D worldTransform, out RectangleF res)
		{
			float left = bounds.X - origin.X;
			float top = bounds.Y - origin.Y;
			float right = left + bounds.Width;
			float bottom = top + bounds.Height;

			float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
			for (int i = 0; i < 4; i++) {
				float x = (i & 1) == 0 ? left : right;
				float y = (i & 2) == 0 ? top : bottom;
				float wx = worldTransform.A*x + worldTransform.B*y;
				float wy = worldTransform.C*x + worldTransform.D*y;
				if (wx < minX)
					minX = wx;
				if (wx > maxX)
					maxX = wx;
				if (wy < minY)
					minY = wy;
				if (wy > maxY)
					maxY = wy;
			}

			res = new RectangleF (minX + worldPosition.X, minY + worldPosition.Y, maxX - minX, maxY - minY);
		}
	}
}
