/*
 * Delegates equality to Rectangle.Equals and hashes by XOR of X, Y, Width and Height.
 */
using System;
using System.Collections.Generic;

namespace Evtero
{
	public class RectangleEqualityComparer : IEqualityComparer<Rectangle>
	{
		public bool Equals (Rectangle x, Rectangle y)
		{
			return x.Equals (y);
		}

		public int GetHashCode (Rectangle obj)
		{
			return obj.X ^ obj.Y ^ obj.Width ^ obj.Height;
		}
	}
}
