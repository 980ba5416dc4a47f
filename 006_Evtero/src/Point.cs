using System;
using System.Runtime.InteropServices;

namespace Evtero
{
	/// <summary>
	/// An integer 2D point.
	/// </summary>
	[StructLayout (LayoutKind.Sequential)]
	public struct Point
	{
		public static readonly Point Zero = new Point (0, 0);

		public int X;
		public int Y;

		public Point (int x, int y)
		{
			X = x;
			Y = y;
		}

		public bool Equals (Point other)
		{
			return X == other.X && Y == other.Y;
		}

		public override bool Equals (object obj)
		{
			return obj is Point && Equals ((Point) obj);
		}

		public override int GetHashCode ()
		{
			return X ^ Y;
		}

		public override string ToString ()
		{
			return string.Format ("{{X:{0} Y:{1}}}", X, Y);
		}

		public static bool operator == (Point p1, Point p2)
		{
			return p1.X == p2.X && p1.Y == p2.Y;
		}

		public static bool operator != (Point p1, Point p2)
		{
			return !(p1 == p2);
		}
	}
}
