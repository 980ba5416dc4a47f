using System;
using System.Collections.Generic;

namespace Evtero
{
	public class Vector2EqualityComparer : IEqualityComparer<Vector2D>
	{
		public bool Equals (Vector2D x, Vector2D y)
		{
			return x.Equals (y);
		}

		public int GetHashCode (Vector2D obj)
		{
			return obj.X.GetHashCode () ^ obj.Y.GetHashCode ();
		}
	}
}
