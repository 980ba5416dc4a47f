using System;
using System.Collections.Generic;

namespace Evtero.Layouts.Segments
{
	/// <summary>
	/// This strategy has lowest priority when comparing elements with priority value. During layouting, goal for this
	/// strategy is occupation of most space. As a result, there is result list of all elements.
	/// </summary>
	public class LinearStrategy : AbstractStrategy
	{
		public LinearStrategy(int intType)
			: base(intType)
		{
		}


		/// <summary>
		/// Private method, which calculates additional spacing required for computations in successive steps.
		/// </summary>
		private int CalcAdditinalSpacing(Size padding, int spacing, int elementCount)
		{
			// Both paddings plus one spacing per gap. Example: padding 4+4, spacing 2, 5 elements
			// gives 16. Max keeps zero elements from giving a negative gap count.
			return padding.Width + padding.Height + spacing * Math.Max(elementCount - 1, 0);
		}

		/// <summary>
		/// Calculate overall segment info. Goes via all elements and sums their properties. Theferore, we basically
		/// add all segments together and add padding and spacing between elements.
		/// </summary>
		public override SegmentInfo CalculateOverallSegmentInfo(Size padding, int spacing, IReadOnlyList<SegmentInfo> segmentInfos)
		{
			var sides = CalcAdditinalSpacing(padding, spacing, segmentInfos.Count);
			// Elements lie one after another, so requirements add up rather than take the maximum.
			var info = SegmentInfo.Sum(segmentInfos);
			info.MinimumSize += sides;
			info.PrefferedSize += sides;
			return info;
		}

		/// <summary>
		/// Calculates segments. Output list has one segment per element, placed one after another with spacing
		/// between adjacent elements.
		/// </summary>
		public override void CalculateSegments(StrategyParameters parameters, SegmentInfo segmentInfo, IReadOnlyList<SegmentInfo> segmentInfos, Segment[] segments)
		{
			var sides = CalcAdditinalSpacing(parameters.Padding, parameters.Spacing, segmentInfos.Count);
			// Strip padding and gaps so the remaining sizes cover element content only.
			segmentInfo.MinimumSize -= sides;
			segmentInfo.PrefferedSize -= sides;

			var origin = parameters.Origin + parameters.Padding.Width;
			var size = parameters.Size - sides;

			// Equal to the minimum also lands here, which keeps the divisor below from being zero.
			if (size <= segmentInfo.MinimumSize)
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
					var si = segmentInfos[i];
					segments[i].Position = origin;
					segments[i].Size = si.MinimumSize;
					// Each element advances the cursor by its own size plus one spacing.
					origin += si.MinimumSize + parameters.Spacing;
				}
				return;
			}

			if (size < segmentInfo.PrefferedSize)
			{
				// Same fraction for every element. Example: min 30, pref 90, size 60 gives 0.5.
				var ff = (size - segmentInfo.MinimumSize) / (segmentInfo.PrefferedSize - segmentInfo.MinimumSize);

				for (var i = 0; i < segmentInfos.Count; i++)
				{
					var si = segmentInfos[i];
					segments[i].Position = origin;

					var result = si.MinimumSize + (si.PrefferedSize - si.MinimumSize) * ff;
					segments[i].Size = result;

					origin += result + parameters.Spacing;
				}
				return;
			}

			var ffFree = 0f;

			// Alignment only matters when nothing can grow; with free-space parts the row always
			// fills the whole size.
			if (segmentInfo.FreeSpacePart == 0)
			{
				switch (parameters.AlignMode)
				{
					case SegmentAlignMode.Middle:
						origin += (size - segmentInfo.PrefferedSize) * 0.5f;
						break;
					case SegmentAlignMode.End:
						origin += size - segmentInfo.PrefferedSize;
						break;
				}
			}
			else
			{
				// Spare space per unit. Example: 40 spare over parts 1 and 3 gives 10 and 30.
				ffFree = (size - segmentInfo.PrefferedSize) * (1f / segmentInfo.FreeSpacePart);
			}

			for (var i = 0; i < segmentInfos.Count; i++)
			{
				var si = segmentInfos[i];
				segments[i].Position = origin;

				var result = si.PrefferedSize + si.FreeSpacePart * ffFree;
				segments[i].Size = result;

				origin += result + parameters.Spacing;
			}
		}
	}
}
