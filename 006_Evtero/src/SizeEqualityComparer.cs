using System;
using System.Collections.Generic;

namespace Evtero
{
	public class SizeEqualityComparer : IEqualityComparer<Size>
	{
		public bool Equals (Size x, Size y)
		{
			return x.Equals (y);
		}

		public int GetHashCode (Size obj)
		{
			return obj.Width ^ obj.Height;
		}
	}
}
