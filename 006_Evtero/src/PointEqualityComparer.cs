using System;
using System.Collections.Generic;

namespace Evtero
{
	public class PointEqualityComparer : IEqualityComparer<Point>
	{
		public bool Equals (Point x, Point y)
		{
			return x.Equals (y);
		}

		public int GetHashCode (Point obj)
		{
			return obj.X ^ obj.Y;
		}
	}
}
