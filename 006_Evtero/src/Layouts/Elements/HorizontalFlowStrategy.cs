using System.Collections.Generic;
using Evtero.Layouts.Segments;

namespace Evtero.Layouts.Elements
{
	/// <summary>
	/// Horizontal flow strategy layouts elements left to right and wraps them to the next row when the free space width
	/// would be breached. It mirrors <see cref="VerticalFlowStrategy"/> with the axes swapped.
	/// </summary>
	public class HorizontalFlowStrategy : AbstractStrategy
	{
		#region Constructors

		public HorizontalFlowStrategy(int intType)
			: base(intType)
		{
		}

		#endregion Constructors

		#region Methods

		public override ElementInfo CalculateOverallElementInfo(Rectangle padding, Size spacing, IReadOnlyList<ElementInfo> elementInfos)
		{
			var widthInfo = new SegmentInfo();
			var heightInfo = new SegmentInfo();

			for (var i = 0; i < elementInfos.Count; i++)
			{
				var info = elementInfos[i];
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
		/// Elements are first distributed into rows, an element that does not fit going to the next row; each row is as
		/// high as its highest element. Rows and the elements of each row are then placed with the linear rule.
		/// </summary>
		public override void CalculateElements(StrategyParameters parameters, ElementInfo ei, IReadOnlyList<ElementInfo> elementInfos, Element[] elements)
		{
			var segmentInfoRows = new List<List<SegmentInfo>>();
			var segmentInfoColumns = new List<SegmentInfo>();

			var x = parameters.Padding.X + parameters.Origin.X;
			var maxX = parameters.Size.Width - parameters.Padding.Width + parameters.Origin.X;
			var row = new List<SegmentInfo>();
			var segmentInfo = new SegmentInfo();

			for (var i = 0; i < elementInfos.Count; i++)
			{
				var element = elementInfos[i];

				x += element.Width.PrefferedSize;
				if (x > maxX && row.Count > 0)
				{
					segmentInfoRows.Add(row);
					segmentInfoColumns.Add(segmentInfo);
					x = parameters.Padding.X + parameters.Origin.X;
					row = new List<SegmentInfo>();
					segmentInfo = new SegmentInfo();
					i--;
					continue;
				}
				row.Add(element.Width);
				SegmentInfo.Max(ref segmentInfo, ref element.Height, out segmentInfo);
				x += parameters.Spacing.Width;
			}

			if (row.Count > 0)
			{
				segmentInfoRows.Add(row);
				segmentInfoColumns.Add(segmentInfo);
			}
			var linear = Segments.StrategyCollection.DefaultStrategyCollection[Segments.StrategyCollection.LinearStrategy];

			var rowStrategyParameters = new Segments.StrategyParameters
			{
				Origin = parameters.Origin.X,
				Size = parameters.Size.Width,
				Padding = new Size(parameters.Padding.X, parameters.Padding.Width),
				Spacing = parameters.Spacing.Width,
				AlignMode = parameters.HAlignMode
			};

			var columnStrategyParameters = new Segments.StrategyParameters
			{
				Origin = parameters.Origin.Y,
				Size = parameters.Size.Height,
				Padding = new Size(parameters.Padding.Y, parameters.Padding.Height),
				Spacing = parameters.Spacing.Height,
				AlignMode = parameters.VAlignMode
			};

			var segmentColumns = new Segment[segmentInfoColumns.Count];
			var columnSegmentInfo = linear.CalculateOverallSegmentInfo(new Size(parameters.Padding.Y, parameters.Padding.Height), parameters.Spacing.Height, segmentInfoColumns);
			linear.CalculateSegments(columnStrategyParameters, columnSegmentInfo, segmentInfoColumns, segmentColumns);

			var count = 0;
			for (var i = 0; i < segmentInfoRows.Count; i++)
			{
				row = segmentInfoRows[i];

				var segmentRows = new Segment[row.Count];
				var rowSegmentInfo = linear.CalculateOverallSegmentInfo(new Size(parameters.Padding.X, parameters.Padding.Width), parameters.Spacing.Width, row);
				linear.CalculateSegments(rowStrategyParameters, rowSegmentInfo, row, segmentRows);
				for (var j = 0; j < row.Count; j++)
				{
					var position = new Vector2D(segmentRows[j].Position, segmentColumns[i].Position);
					var size = new SizeF(segmentRows[j].Size, segmentColumns[i].Size);

					elements[count++] = new Element { Position = position, Size = size };
				}
			}
		}

		#endregion Methods
	}
}
