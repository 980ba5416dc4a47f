/*
 * Compares Filter dictionary keys by mask. The hash keeps only the low 32 bits, so masks that
 * differ only above bit 31 share a hash but still compare unequal.
 */
using System.Collections.Generic;

namespace Evtero.Entities
{
	public class FilterComparer : IEqualityComparer<Filter>
	{
		public bool Equals(Filter x, Filter y)
		{
			return x.Mask == y.Mask;
		}

		public int GetHashCode(Filter obj)
		{
			return (int)obj.Mask;
		}
	}
}
