using System.Collections.Generic;

namespace Evtero.Layouts.Segments
{
	/// <summary>
	/// Base for rules that combine and place segments along one axis. IntType matches the index in
	/// StrategyCollection.
	/// </summary>
	public abstract class AbstractStrategy
	{
		#region Properties

		public readonly int IntType;

		#endregion Properties

		#region Constructors

		protected AbstractStrategy(int intType)
		{
			IntType = intType;
		}

		#endregion Constructors

		#region Methods

		/// <summary>
		/// Calculate overall segment info for specified list and specified strategy. Function mainly returns
		/// segment info wide enough to contain all elements from input list with given strategy.
		/// </summary>
		/// <param name="padding">Free space of single element.</param>
		/// <param name="spacing">Spacing between two adjacent elements.</param>
		/// <param name="segmentInfos">Input segment list.</param>
		/// <returns>New segment info with combined memory requirements.</returns>
		public abstract SegmentInfo CalculateOverallSegmentInfo(Size padding, int spacing, IReadOnlyList<SegmentInfo> segmentInfos);

		/// <summary>
		/// Calculate segments for specified list and specified strategy. Function mainly returns
		/// segment list, which covers given free space.
		/// </summary>
		public abstract void CalculateSegments(StrategyParameters parameters, SegmentInfo segmentInfo, IReadOnlyList<SegmentInfo> segmentInfos, Segment[] segments);

		#endregion Methods
	}
}
