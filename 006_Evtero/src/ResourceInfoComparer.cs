/*
 * Equality defers to the first argument's virtual Equals, while the hash XORs only name and type.
 */
using System;
using System.Collections.Generic;

namespace Evtero
{
	public class ResourceInfoComparer : IEqualityComparer<ResourceInfo>
	{
		public bool Equals (ResourceInfo x, ResourceInfo y)
		{
			return x.Equals (y);
		}

		public int GetHashCode (ResourceInfo obj)
		{
			return obj.Name.GetHashCode() ^ obj.Type.GetHashCode();
		}
	}
}
