using System.Collections.Generic;
using Evtero.Layouts.Segments;

namespace Evtero.Layouts.Elements
{
	/// <summary>
	/// Vertical flow strategy layouts elements top to bottom and wraps elements, if indicated free space height is possibly
	/// breached. Layouting is done independently from width, so vertical wrapping of elements happens only when element
	/// is too high. Horizzontal layouting is done independently and each layouted column resides in a single row element.
	/// </summary>
	public class VerticalFlowStrategy : AbstractStrategy
	{
		#region Constructors

		public VerticalFlowStrategy(int intType)
			: base(intType)
		{
		}

		#endregion Constructors

		#region Methods

		/// <summary>
		/// Calculate overall element info, which roughly estimates size of layouted elements. Calculation is done
		/// independently for each axis.
		/// </summary>
		public override ElementInfo CalculateOverallElementInfo(Rectangle padding, Size spacing, IReadOnlyList<ElementInfo> elementInfos)
		{
			var widthInfo = new SegmentInfo();
			var heightInfo = new SegmentInfo();

			for (var i = 0; i < elementInfos.Count; i++)
			{
				var info = elementInfos[i];
				// Flow columns are stacked, so both axes start from the largest element; this is
				// only an estimate of the wrapped result.
				SegmentInfo.Max(ref widthInfo, ref info.Width, out widthInfo);
				SegmentInfo.Max(ref heightInfo, ref info.Height, out heightInfo);
			}

			var verticalSides = padding.Y + padding.Height;
			var horizontalSides = padding.X + padding.Width;

			widthInfo.MinimumSize += horizontalSides;
			widthInfo.PrefferedSize += horizontalSides;
			heightInfo.MinimumSize += verticalSides;
			heightInfo.PrefferedSize += verticalSides;

			return new ElementInfo { Width = widthInfo, Height = heightInfo };
		}

		/// <summary>
		/// Calculate elements. Algorithm works in two steps. In first step, elements are distributed into columns. If there
		/// is not enough space to contain whole element, it is wrapped to next column instead. Width value is computed as
		/// column wide. Rows are calculated using linear layouting algorithm. Spacing is being considered. Second step does
		/// real segment calculation on former list of segment infos.
		/// </summary>
		public override void CalculateElements(StrategyParameters parameters, ElementInfo ei, IReadOnlyList<ElementInfo> elementInfos, Element[] elements)
		{
			var segmentInfoColumns = new List<List<SegmentInfo>>();
			var segmentInfoRows = new List<SegmentInfo>();

			var y = parameters.Padding.Y + parameters.Origin.Y;
			// Bottom edge of the usable height, in the same coordinates as y.
			var maxY = parameters.Size.Height - parameters.Padding.Height + parameters.Origin.Y;
			var column = new List<SegmentInfo>();
			var segmentInfo = new SegmentInfo();

			for (var i = 0; i < elementInfos.Count; i++)
			{
				var element = elementInfos[i];

				// Preferred height decides wrapping; minimum heights are not considered here.
				y += element.Height.PrefferedSize;
				// An element is never wrapped into an empty column, so one taller than the space
				// still gets its own column.
				if (y > maxY && column.Count > 0)
				{
					segmentInfoColumns.Add(column);
					segmentInfoRows.Add(segmentInfo);
					y = parameters.Padding.Y + parameters.Origin.Y;
					column = new List<SegmentInfo>();
					segmentInfo = new SegmentInfo();
					// Retry the same element in the new column.
					i--;
					continue;
				}
				column.Add(element.Height);
				// Column width is the widest member, so every element in a column shares that
				// width.
				SegmentInfo.Max(ref segmentInfo, ref element.Width, out segmentInfo);
				// Spacing is added after each element, so the trailing spacing counts toward the
				// overflow check.
				y += parameters.Spacing.Height;
			}

			if (column.Count > 0)
			{
				segmentInfoColumns.Add(column);
				segmentInfoRows.Add(segmentInfo);
			}
			// Columns are laid side by side along X and their elements stacked along Y, both with
			// the linear rule.
			var linear = Segments.StrategyCollection.DefaultStrategyCollection[Segments.StrategyCollection.LinearStrategy];

			var columnStrategyParameters = new Segments.StrategyParameters
			{
				Origin = parameters.Origin.Y,
				Size = parameters.Size.Height,
				Padding = new Size(parameters.Padding.Y, parameters.Padding.Height),
				Spacing = parameters.Spacing.Height,
				AlignMode = parameters.VAlignMode
			};

			var rowStrategyParameters = new Segments.StrategyParameters
			{
				Origin = parameters.Origin.X,
				Size = parameters.Size.Width,
				Padding = new Size(parameters.Padding.X, parameters.Padding.Width),
				Spacing = parameters.Spacing.Width,
				AlignMode = parameters.HAlignMode
			};
			
			var segmentRows = new Segment[segmentInfoRows.Count];
			// Each wrapped column counts as one element along X.
			var rowSegmentInfo = linear.CalculateOverallSegmentInfo(new Size(parameters.Padding.X, parameters.Padding.Width), parameters.Spacing.Width, segmentInfoRows);
			linear.CalculateSegments(rowStrategyParameters, rowSegmentInfo, segmentInfoRows, segmentRows);

			var count = 0;
			for (var i = 0; i < segmentInfoColumns.Count; i++)
			{
				column = segmentInfoColumns[i];

				var segmentColumns = new Segment[column.Count];
				var columnSegmentInfo = linear.CalculateOverallSegmentInfo(new Size(parameters.Padding.Y, parameters.Padding.Height), parameters.Spacing.Height, column);
				linear.CalculateSegments(columnStrategyParameters, columnSegmentInfo, column, segmentColumns);
				for (var j = 0; j < column.Count; j++)
				{
					var position = new Vector2D(segmentRows[i].Position, segmentColumns[j].Position);
					var size = new SizeF(segmentRows[i].Size, segmentColumns[j].Size);

					// Output order follows input order because columns are filled sequentially;
					// elements must hold at least elementInfos.Count entries.
					elements[count++] = new Element { Position = position, Size = size };
				}
			}
		}

		#endregion Methods
	}
}
