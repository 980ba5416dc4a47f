using System;
using System.Runtime.InteropServices;
using MathHelper = Evtero.Utils.MathHelper;

namespace Evtero
{
	/// <summary>
	/// A two component floating-point vector.
	/// </summary>
	[StructLayout (LayoutKind.Sequential)]
	public struct Vector2D
	{
		public static readonly Vector2D Zero = new Vector2D (0f, 0f);
		public static readonly Vector2D One = new Vector2D (1f, 1f);

		/// <summary>
		/// A delegate that can be used to perform <see cref="LinearInterpolation"/>.
		/// </summary>
		public static readonly Func<Vector2D, Vector2D, float, Vector2D> LinearInterpolationDelegate =
			LinearInterpolation;

		public float X;
		public float Y;

		public Vector2D (float x, float y)
		{
			X = x;
			Y = y;
		}

		/// <summary>
		/// A point on the X axis: Y is 0.
		/// </summary>
		public Vector2D (float x) : this (x, 0f)
		{
		}

		public Vector2D (Vector2D v)
		{
			X = v.X;
			Y = v.Y;
		}

		public Vector2D (Point point)
		{
			X = point.X;
			Y = point.Y;
		}

		public float Length ()
		{
			return (float) Math.Sqrt (X*X + Y*Y);
		}

		public bool Equals (Vector2D other)
		{
			return X == other.X && Y == other.Y;
		}

		public override bool Equals (object obj)
		{
			return obj is Vector2D && Equals ((Vector2D) obj);
		}

		public override int GetHashCode ()
		{
			return X.GetHashCode () ^ Y.GetHashCode ();
		}

		public override string ToString ()
		{
			return string.Format ("{{X:{0} Y:{1}}}", X, Y);
		}

		public static Vector2D Add (Vector2D v1, Vector2D v2)
		{
			return new Vector2D (v1.X + v2.X, v1.Y + v2.Y);
		}

		public static void Add (ref Vector2D v1, ref Vector2D v2, out Vector2D res)
		{
			res.X = v1.X + v2.X;
			res.Y = v1.Y + v2.Y;
		}

		public static Vector2D Subtract (Vector2D v1, Vector2D v2)
		{
			return new Vector2D (v1.X - v2.X, v1.Y - v2.Y);
		}

		public static void Subtract (ref Vector2D v1, ref Vector2D v2, out Vector2D res)
		{
			res.X = v1.X - v2.X;
			res.Y = v1.Y - v2.Y;
		}

		public static Vector2D Multiply (Vector2D v, float f)
		{
			return new Vector2D (v.X*f, v.Y*f);
		}

		public static void Multiply (ref Vector2D v, float f, out Vector2D res)
		{
			res.X = v.X*f;
			res.Y = v.Y*f;
		}

		/// <summary>
		/// Component-wise product.
		/// </summary>
		public static void Multiply (ref Vector2D v1, ref Vector2D v2, out Vector2D res)
		{
			res.X = v1.X*v2.X;
			res.Y = v1.Y*v2.Y;
		}

		/// <summary>
		/// A zero vector stays zero.
		/// </summary>
		public static void Normalize (ref Vector2D v, out Vector2D res)
		{
			float length = v.Length ();
			if (length == 0f) {
				res = Zero;
				return;
			}
			float inverse = 1f/length;
			res.X = v.X*inverse;
			res.Y = v.Y*inverse;
		}

		public static float Distance (Vector2D v1, Vector2D v2)
		{
			float dx = v1.X - v2.X;
			float dy = v1.Y - v2.Y;
			return (float) Math.Sqrt (dx*dx + dy*dy);
		}

		/// <summary>
		/// The z component of the 3D cross product.
		/// </summary>
		public static float Cross (Vector2D v1, Vector2D v2)
		{
			return v1.X*v2.Y - v1.Y*v2.X;
		}

		public static Vector2D LinearInterpolation (Vector2D v1, Vector2D v2, float amount)
		{
			return new Vector2D (MathHelper.LinearInterpolation (v1.X, v2.X, amount),
				MathHelper.LinearInterpolation (v1.Y, v2.Y, amount));
		}

		/// <summary>
		/// The point at amount on the cubic Bezier curve p0, p1, p2, p3.
		/// </summary>
		public static void CubicBezieInterpolation (ref Vector2D p0, ref Vector2D p1, ref Vector2D p2,
			ref Vector2D p3, float amount, out Vector2D res)
		{
			float u = 1f - amount;
			float a = u*u*u;
			float b = 3f*u*u*amount;
			float c = 3f*u*amount*amount;
			float d = amount*amount*amount;
			float x = a*p0.X + b*p1.X + c*p2.X + d*p3.X;
			float y = a*p0.Y + b*p1.Y + c*p2.Y + d*p3.Y;
			res.X = x;
			res.Y = y;
		}

		public static Vector2D operator + (Vector2D v1, Vector2D v2)
		{
			return new Vector2D (v1.X + v2.X, v1.Y + v2.Y);
		}

		public static Vector2D operator - (Vector2D v1, Vector2D v2)
		{
			return new Vector2D (v1.X - v2.X, v1.Y - v2.Y);
		}

		public static Vector2D operator - (Vector2D v)
		{
			return new Vector2D (-v.X, -v.Y);
		}

		public static Vector2D operator * (Vector2D v, float f)
		{
			return new Vector2D (v.X*f, v.Y*f);
		}

		public static Vector2D operator * (float f, Vector2D v)
		{
			return new Vector2D (v.X*f, v.Y*f);
		}

		public static Vector2D operator * (Vector2D v1, Vector2D v2)
		{
			return new Vector2D (v1.X*v2.X, v1.Y*v2.Y);
		}

		public static Vector2D operator / (Vector2D v, float f)
		{
			return new Vector2D (v.X/f, v.Y/f);
		}

		public static bool operator == (Vector2D v1, Vector2D v2)
		{
			return v1.X == v2.X && v1.Y == v2.Y;
		}

		public static bool operator != (Vector2D v1, Vector2D v2)
		{
			return !(v1 == v2);
		}
	}
}
