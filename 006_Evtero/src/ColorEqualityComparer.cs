using System;
using System.Collections.Generic;

namespace Evtero
{
	public class ColorEqualityComparer : IEqualityComparer<Color>
	{
		public bool Equals (Color x, Color y)
		{
			return x.Equals (y);
		}

		public int GetHashCode (Color obj)
		{
			return (int) obj.Argb;
		}
	}
}
