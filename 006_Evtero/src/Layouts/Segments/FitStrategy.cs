using System.Collections.Generic;

namespace Evtero.Layouts.Segments
{
	/// <summary>
	/// This strategy has highest priority when comparing elements with priority value. During layouting, goal for this
	/// strategy is occupation of least fragmentation. Therefore, this strategy is really close to fill segment strategy.
	/// The difference is that each element is sized on its own.
	/// </summary>
	public class FitStrategy : AbstractStrategy
	{
		public FitStrategy(int intType)
			: base(intType)
		{
		}


		/// <summary>
		/// Calculate overall segment info. Selects only largest values by calling SegmentInfo.Max(...) function and 
		/// adds padding to them.
		/// </summary>
		public override SegmentInfo CalculateOverallSegmentInfo(Size padding, int spacing, IReadOnlyList<SegmentInfo> segmentInfos)
		{
			// Same overall rule as fill: largest member values plus both paddings.
			var sides = padding.Width + padding.Height;
			var info = SegmentInfo.Max(segmentInfos);
			info.MinimumSize += sides;
			info.PrefferedSize += sides;
			return info;
		}

		/// <summary>
		/// Calculates segments. All segments start in the same free space and are aligned within it.
		/// </summary>
		public override void CalculateSegments(StrategyParameters parameters, SegmentInfo segmentInfo, IReadOnlyList<SegmentInfo> segmentInfos, Segment[] segments)
		{
			var sides = parameters.Padding.Width + parameters.Padding.Height;
			segmentInfo.MinimumSize -= sides;
			segmentInfo.PrefferedSize -= sides;

			var origin = parameters.Origin + parameters.Padding.Width;
			var size = parameters.Size - sides;

			// Below the shared minimum every element is forced to that one minimum, not its own,
			// and aligned as a block.
			if (size < segmentInfo.MinimumSize)
			{
				switch (parameters.AlignMode)
				{
					case SegmentAlignMode.Middle:
						origin += (size - segmentInfo.MinimumSize) * 0.5f;
						break;
					case SegmentAlignMode.End:
						origin += size - segmentInfo.MinimumSize;
						break;
				}

				for (var i = 0; i < segmentInfos.Count; i++)
				{
					segments[i].Position = origin;
					segments[i].Size = segmentInfo.MinimumSize;
				}
				return;
			}

			if (size < segmentInfo.PrefferedSize)
			{
				// Shared 0..1 fraction between minimum and preferred. Example: min 20, pref 60,
				// size 40 gives 0.5, so an element of 10..30 gets 20. The divisor is not zero here
				// because size is at least min and below pref.
				var ff = (size - segmentInfo.MinimumSize) / (segmentInfo.PrefferedSize - segmentInfo.MinimumSize);

				for (var i = 0; i < segmentInfos.Count; i++)
				{
					var si = segmentInfos[i];

					var result = si.MinimumSize + (si.PrefferedSize - si.MinimumSize) * ff;

					segments[i].Size = result;

					switch (parameters.AlignMode)
					{
						case SegmentAlignMode.Start:
							segments[i].Position = origin;
							break;
						case SegmentAlignMode.Middle:
							segments[i].Position = origin + (size - result) * 0.5f;
							break;
						case SegmentAlignMode.End:
							segments[i].Position = origin + size - result;
							break;
					}
				}
				return;
			}

			// Spare space per free-space unit; zero parts leave every element at its own preferred
			// size.
			var ffFree = segmentInfo.FreeSpacePart == 0 ? 0 : (size - segmentInfo.PrefferedSize) * (1f / segmentInfo.FreeSpacePart);

			for (var i = 0; i < segmentInfos.Count; i++)
			{
				var si = segmentInfos[i];
				// Each element grows by its own share, so sizes differ and each is aligned
				// separately within the same space.
				var result = si.PrefferedSize + si.FreeSpacePart * ffFree;

				segments[i].Size = result;

				switch (parameters.AlignMode)
				{
					case SegmentAlignMode.Start:
						segments[i].Position = origin;
						break;
					case SegmentAlignMode.Middle:
						segments[i].Position = origin + (size - result) * 0.5f;
						break;
					case SegmentAlignMode.End:
						segments[i].Position = origin + size - result;
						break;
				}
			}
		}
	}
}
