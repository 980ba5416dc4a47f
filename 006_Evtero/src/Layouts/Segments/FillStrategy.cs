using System.Collections.Generic;

namespace Evtero.Layouts.Segments
{
	/// <summary>
	/// This strategy has highest priority when comparing elements with priority value. During layouting, goal for this
	/// strategy is occupation of all free space with least amount of fragmentation. As a result, all elements share
	/// one segment.
	/// </summary>
	public class FillStrategy : AbstractStrategy
	{
		public FillStrategy(int intType)
			: base(intType)
		{
		}


		/// <summary>
		/// Calculate overall segment info. Selects only largest values by calling SegmentInfo.Max(...) function and 
		/// adds padding to them.
		/// </summary>
		public override SegmentInfo CalculateOverallSegmentInfo(Size padding, int spacing, IReadOnlyList<SegmentInfo> segmentInfos)
		{
			// On one axis Padding.Width is the leading side and Padding.Height the trailing side,
			// so both are added.
			var sides = padding.Width + padding.Height;
			// All elements share one segment, so the largest requirement of any element sets the
			// whole.
			var info = SegmentInfo.Max(segmentInfos);
			info.MinimumSize += sides;
			info.PrefferedSize += sides;
			return info;
		}

		/// <summary>
		/// Calculates segments. Every element gets the same segment, which covers entire free space.
		/// </summary>
		public override void CalculateSegments(StrategyParameters parameters, SegmentInfo segmentInfo, IReadOnlyList<SegmentInfo> segmentInfos, Segment[] segments)
		{
			var sides = parameters.Padding.Width + parameters.Padding.Height;
			// Padding added by CalculateOverallSegmentInfo is taken back off so sizes compare with
			// the inner space.
			segmentInfo.MinimumSize -= sides;
			segmentInfo.PrefferedSize -= sides;

			var origin = parameters.Origin + parameters.Padding.Width;
			var size = parameters.Size - sides;
			var result = size;

			// Never shrink below the minimum, even if that overflows the given size.
			if (size < segmentInfo.MinimumSize)
			{
				result = segmentInfo.MinimumSize;
			}

			// With no free-space part the segment stops at its preferred size instead of filling.
			// Example: size 100, preferred 60, part 0 gives 60.
			if (size > segmentInfo.PrefferedSize && segmentInfo.FreeSpacePart == 0)
			{
				result = segmentInfo.PrefferedSize;
			}

			// Start needs no case because origin already sits after the leading padding. When
			// result exceeds size the offset goes negative and overflow spills both ways.
			switch (parameters.AlignMode)
			{
				case SegmentAlignMode.Middle:
					origin += (size - result) * 0.5f;
					break;
				case SegmentAlignMode.End:
					origin += size - result;
					break;
			}

			// Every element gets the identical position and size.
			for (var i = 0; i < segmentInfos.Count; i++)
			{
				segments[i].Position = origin;
				segments[i].Size = result;
			}
		}
	}
}
