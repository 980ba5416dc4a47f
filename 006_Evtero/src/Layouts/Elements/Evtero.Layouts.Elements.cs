/*
 * Two-dimensional layout values: the rectangle placed for an element, and the inputs to a layout
 * strategy with separate horizontal and vertical alignment.
 */
using Evtero.Layouts.Segments;

namespace Evtero.Layouts.Elements
{
	public struct Element
	{
		public Vector2D Position;
		public SizeF  Size;
	}

	public struct StrategyParameters
	{
		public Vector2D Origin;
		public Rectangle Padding;
		public Size Spacing;
		public SizeF   Size;
		public SegmentAlignMode HAlignMode;
		public SegmentAlignMode VAlignMode;
	}
}
