/*
 * Returns the shift needed to fit size into bounds: half the excess for Middle, all of it for End,
 * and zero otherwise; 300 into 200 with Middle gives 50.
 */
namespace Evtero.Layouts.Segments
{
	public static class SegmentAlignment
	{
		#region Methods

		public static float CalculateOffset(SegmentAlignMode alignment, float size, float bounds)
		{
			var origin = 0f;

			switch (alignment)
			{
				case SegmentAlignMode.Middle:
					origin = (size - bounds) * 0.5f;
					break;
				case SegmentAlignMode.End:
					origin = size - bounds;
					break;
			}

			return origin;
		}

		#endregion Methods
	}
}
