/*
 * One-axis layout types: a segment's position and size, the alignment modes, and strategy inputs
 * along a single axis.
 */
namespace Evtero.Layouts.Segments
{
	public struct Segment
	{
		public float Position;
		public float Size;
	}

	public enum SegmentAlignMode
	{
		Start,
		Middle,
		End,
	}

	public struct StrategyParameters
	{
		public float Origin;
		public Size  Padding;
		public int   Spacing;
		public float Size;
		public SegmentAlignMode AlignMode;
	}
}
