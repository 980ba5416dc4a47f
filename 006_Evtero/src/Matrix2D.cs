/*
 * Represents a 2x2 float matrix laid out as rows [A B; C D], so transforming a vector gives (A*x +
 * B*y, C*x + D*y). The static helpers build rotation, scale and skew matrices, compose and invert
 * them, and read back column lengths as scale. Most helpers come in a returning form and a ref/out
 * form that writes into res.
 */
using System;
using System.Runtime.InteropServices;
using MathHelper = Evtero.Utils.MathHelper;

namespace Evtero
{
	[StructLayout (LayoutKind.Sequential)]
	public struct Matrix2D
	{
		public static readonly Matrix2D Identity = new Matrix2D (1, 0, 0, 1);
		public float A, B, C, D;

		public Matrix2D (float a, float b, float c, float d)
		{
			this.A = a;
			this.B = b;
			this.C = c;
			this.D = d;
		}

		public Matrix2D (Matrix2D m)
		{
			A = m.A;
			B = m.B;
			C = m.C;
			D = m.D;
		}

		public bool Equals (Matrix2D other)
		{
			return A == other.A &&
			       B == other.B &&
			       C == other.C &&
			       D == other.D;
		}

		public float Determinant ()
		{
			return A*D - B*C;
		}

		/// <summary>
		/// Scales the adjugate [D -B; -C A] by 1/determinant: [2 0; 0 4] has determinant 8 and
		/// inverts to [0.5 0; 0 0.25]. A zero determinant gives infinities or NaN instead of an
		/// exception.
		/// </summary>
		public static Matrix2D Invert (Matrix2D m)
		{
			Matrix2D ret = new Matrix2D (m.D, -m.B, -m.C, m.A);
			Multiply (ref ret, 1.0f/m.Determinant (), out ret);
			return ret;
		}

		public static void Invert (ref Matrix2D m, out Matrix2D res)
		{
			res = new Matrix2D (m.D, -m.B, -m.C, m.A);
			Multiply (ref res, 1.0f/m.Determinant (), out res);
		}

		/// <summary>
		/// Takes a determinant the caller has already computed, so it can be checked or reused
		/// without computing it again.
		/// </summary>
		public static void Invert (float determinant, ref Matrix2D m, out Matrix2D res)
		{
			res = new Matrix2D (m.D, -m.B, -m.C, m.A);
			Multiply (ref res, 1.0f/determinant, out res);
		}

		public static Matrix2D Multiply (Matrix2D m1, float f)
		{
			Matrix2D ret;

			ret.A = m1.A*f;
			ret.B = m1.B*f;
			ret.C = m1.C*f;
			ret.D = m1.D*f;

			return ret;
		}

		public static void Multiply (ref Matrix2D m1, float f, out Matrix2D res)
		{
			res.A = m1.A*f;
			res.B = m1.B*f;
			res.C = m1.C*f;
			res.D = m1.D*f;
		}

		public static Matrix2D Multiply (Matrix2D m1, Matrix2D m2)
		{
			Matrix2D ret;

			ret.A = m1.A*m2.A + m1.B*m2.C;
			ret.B = m1.A*m2.B + m1.B*m2.D;

			ret.C = m1.C*m2.A + m1.D*m2.C;
			ret.D = m1.C*m2.B + m1.D*m2.D;

			return ret;
		}

		/// <summary>
		/// a, b and c are held in locals, and D is computed from unchanged inputs before any write,
		/// so res may be the same variable as m1 or m2.
		/// </summary>
		public static void Multiply (ref Matrix2D m1, ref Matrix2D m2, out Matrix2D res)
		{
			float a = m1.A*m2.A + m1.B*m2.C;
			float b = m1.A*m2.B + m1.B*m2.D;

			float c = m1.C*m2.A + m1.D*m2.C;

			res.D = m1.C*m2.B + m1.D*m2.D;
			res.C = c;
			res.B = b;
			res.A = a;
		}

		public static Vector2D Multiply (Matrix2D m1, Vector2D v1)
		{
			Vector2D ret;

			ret.X = m1.A*v1.X + m1.B*v1.Y;
			ret.Y = m1.C*v1.X + m1.D*v1.Y;

			return ret;
		}

		/// <summary>
		/// x is saved before res.Y is written, so res may be the same variable as v1.
		/// </summary>
		public static void Multiply (ref Matrix2D m1, ref Vector2D v1, out Vector2D res)
		{
			float x = m1.A*v1.X + m1.B*v1.Y;
			res.Y = m1.C*v1.X + m1.D*v1.Y;
			res.X = x;
		}

		public static Matrix2D Scale (Matrix2D m1, Vector2D v1)
		{
			Matrix2D ret;

			ret.A = m1.A*v1.X;
			ret.B = m1.B*v1.Y;
			ret.C = m1.C*v1.X;
			ret.D = m1.D*v1.Y;

			return ret;
		}

		/// <summary>
		/// Multiplies the first column by X and the second by Y, which is the same as multiplying
		/// m1 by a diagonal scale matrix.
		/// </summary>
		public static void Scale (ref Matrix2D m1, ref Vector2D v1)
		{
			m1.A *= v1.X;
			m1.B *= v1.Y;
			m1.C *= v1.X;
			m1.D *= v1.Y;
		}

		public static void Scale (ref Matrix2D m1, float x, float y)
		{
			m1.A *= x;
			m1.B *= y;
			m1.C *= x;
			m1.D *= y;
		}

		/// <summary>
		/// Builds [cos -sin; sin cos]; the angle units follow MathHelper.Cos and MathHelper.Sin.
		/// </summary>
		public static Matrix2D CreateRotation (float angle)
		{
			Matrix2D ret;
			float cos = MathHelper.Cos(angle);
			float sin = MathHelper.Sin(angle);

			ret.A = cos;
			ret.B = -sin;
			ret.C = sin;
			ret.D = cos;

			return ret;
		}

		public static void CreateRotation (float angle, out Matrix2D res)
		{
			float cos = MathHelper.Cos(angle);
			float sin = MathHelper.Sin(angle);

			res.A = cos;
			res.B = -sin;
			res.C = sin;
			res.D = cos;
		}

		/// <summary>
		/// Returns the lengths of the two columns. For a rotation matrix multiplied by a scale of
		/// (2, 3), this gives (2, 3) back.
		/// </summary>
		public static Vector2D ExtractScale (ref Matrix2D m)
		{
			return new Vector2D ((float) Math.Sqrt (m.A*m.A + m.C*m.C), (float) Math.Sqrt (m.B*m.B + m.D*m.D));
		}

		/// <summary>
		/// Returns the reciprocals of the ExtractScale lengths, so a zero-length column yields
		/// infinity.
		/// </summary>
		public static Vector2D ExtractInvScale (ref Matrix2D m)
		{
			return new Vector2D (1f/(float) Math.Sqrt (m.A*m.A + m.C*m.C), 1f/(float) Math.Sqrt (m.B*m.B + m.D*m.D));
		}

		public static Matrix2D CreateScale (Vector2D scale)
		{
			Matrix2D ret;
			ret.A = scale.X;
			ret.B = 0f;
			ret.C = 0f;
			ret.D = scale.Y;
			return ret;
		}

		public static void CreateScale (Vector2D scale, out Matrix2D res)
		{
			res.A = scale.X;
			res.B = 0f;
			res.C = 0f;
			res.D = scale.Y;
		}

		/// <summary>
		/// Puts cos(skewX) and sin(skewX) in the first column and -sin(skewY) and cos(skewY) in the
		/// second. When both angles match, the branch reuses A and B, and the result equals
		/// CreateRotation of that angle.
		/// </summary>
		public static Matrix2D CreateSkew (float skewX, float skewY)
		{
			Matrix2D ret = default (Matrix2D);
			ret.A = MathHelper.Cos (skewX);
			ret.B = -MathHelper.Sin (skewY);

			if (skewX == skewY) {
				ret.C = -ret.B;
				ret.D = ret.A;
			}
			else {
				ret.C = MathHelper.Sin (skewX);
				ret.D = MathHelper.Cos (skewY);
			}

			return ret;
		}

		public static void CreateSkew (float skewX, float skewY, out Matrix2D res)
		{
			res.A = MathHelper.Cos (skewX);
			res.B = -MathHelper.Sin (skewY);

			if (skewX == skewY) {
				res.C = -res.B;
				res.D = res.A;
			}
			else {
				res.C = MathHelper.Sin (skewX);
				res.D = MathHelper.Cos (skewY);
			}
		}
	}
}
