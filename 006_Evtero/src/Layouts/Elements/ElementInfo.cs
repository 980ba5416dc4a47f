using Evtero.Layouts.Segments;

namespace Evtero.Layouts.Elements
{
	/// <summary>
	/// Bidimentional element information.
	/// </summary>
	public struct ElementInfo
	{
		/// <summary>
		/// Both axes set to SegmentInfo.Empty, all zero.
		/// </summary>
		public static readonly ElementInfo Empty = new ElementInfo { Width = SegmentInfo.Empty, Height = SegmentInfo.Empty };

		/// <summary>
		/// Segment info used for width calculation.
		/// </summary>
		public SegmentInfo Width;

		/// <summary>
		/// Segment info used for height calculation.
		/// </summary>
		public SegmentInfo Height;

		public bool Equals(ElementInfo info)
		{
			// Both axes must match; used to skip needless invalidation.
			return Width.Equals(info.Width) && Height.Equals(info.Height);
		}
	}
}
