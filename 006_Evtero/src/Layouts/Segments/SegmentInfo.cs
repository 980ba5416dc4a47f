using System.Collections.Generic;

namespace Evtero.Layouts.Segments
{
	/// <summary>
	/// Single segment, which contains enough space for its minimal content. Few of those segments constitutes free
	/// space decomposition list.
	/// </summary>
	public struct SegmentInfo
	{
		#region Fields

		/// <summary>
		/// Identical to default(SegmentInfo).
		/// </summary>
		public static readonly SegmentInfo Empty = new SegmentInfo { MinimumSize = 0, PrefferedSize = 0, FreeSpacePart = 0 };

		/// <summary>
		/// Minimal value of content size.
		/// </summary>
		public int MinimumSize;

		/// <summary>
		/// Preffered size of content. Zero value says, that user has no reason to favor more size above minimal. Values
		/// below indicate, that there is a need to fragmentate spacious area.
		/// </summary>
		public int PrefferedSize;

		/// <summary>
		/// Free space part value says, that for optimum layouting result, it is preffered to split this segment and distribute
		/// it on free space part basis.
		/// </summary>
		public int FreeSpacePart;

		#endregion Fields

		#region Methods

		public bool Equals(SegmentInfo info)
		{
			// Used by the collections to skip marking dirty when an element's info did not change.
			return MinimumSize == info.MinimumSize && PrefferedSize == info.PrefferedSize && FreeSpacePart == info.FreeSpacePart;
		}

		/// <summary>
		/// Safe when res aliases info1: each field is read before it is written.
		/// </summary>
		public static void Add(ref SegmentInfo info1, ref SegmentInfo info2, out SegmentInfo res)
		{
			res.MinimumSize = info1.MinimumSize + info2.MinimumSize;
			res.PrefferedSize = info1.PrefferedSize + info2.PrefferedSize;
			res.FreeSpacePart = info1.FreeSpacePart + info2.FreeSpacePart;
		}

		/// <summary>
		/// Each field is maximised independently, so the result can mix values from different
		/// inputs.
		/// </summary>
		public static void Max(ref SegmentInfo info1, ref SegmentInfo info2, out SegmentInfo res)
		{
			res.MinimumSize = info1.MinimumSize > info2.MinimumSize ? info1.MinimumSize : info2.MinimumSize;
			res.PrefferedSize = info1.PrefferedSize > info2.PrefferedSize ? info1.PrefferedSize : info2.PrefferedSize;
			res.FreeSpacePart = info1.FreeSpacePart > info2.FreeSpacePart ? info1.FreeSpacePart : info2.FreeSpacePart;
		}

		public static SegmentInfo Sum(IReadOnlyList<SegmentInfo> segmentInfos)
		{
			// An empty list sums to all zeros.
			var result = new SegmentInfo();
			for (var i = 0; i < segmentInfos.Count; i++)
			{
				var segmentInfo = segmentInfos[i];
				Add(ref result, ref segmentInfo, out result);
			}
			return result;
		}

		public static SegmentInfo Max(IReadOnlyList<SegmentInfo> segmentInfos)
		{
			// Starting from zero means negative values never win and an empty list gives all
			// zeros.
			var result = new SegmentInfo();
			for (var i = 0; i < segmentInfos.Count; i++)
			{
				var segmentInfo = segmentInfos[i];
				Max(ref result, ref segmentInfo, out result);
			}
			return result;
		}

		#endregion Methods
	}
}
