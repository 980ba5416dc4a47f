/*
 * Immutable component bit mask; two filters are equal when their masks are equal.
 */
namespace Evtero.Entities
{
	public struct Filter
	{
		public readonly ulong Mask;

		internal Filter(ulong mask)
		{
			Mask = mask;
		}

		#region object overrides
		public bool Equals(Filter obj)
		{
			return Mask == obj.Mask;
		}
		#endregion
	}
}
