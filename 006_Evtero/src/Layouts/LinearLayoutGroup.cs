/*
 * Layout group that arranges children along two independent axes, each with its own segment
 * collection and strategy. Every child adds its width info to the horizontal collection and its
 * height info to the vertical one. The shown overrides store both at the child's own index, so
 * child i uses horizontal segment i and vertical segment i. ElementInfo refreshes both collections
 * and pairs their overall infos; SetElementRect gives each collection its axis length and places
 * children from the resulting segments.
 */
namespace Evtero.Layouts
{
    using Evtero.Layouts.Elements;
    using Evtero.Layouts.Segments;

    using AbstractStrategy = Evtero.Layouts.Segments.AbstractStrategy;

    public class LinearLayoutGroup : AbstractLayoutGroup
    {
        /// <summary>
        /// One SegmentInfo per horizontal index; its Padding, Spacing, AlignMode, Strategy and
        /// MaxSize back the Horizontal properties below.
        /// </summary>
        private readonly SegmentInfoCollection _hSegmentInfos;
        /// <summary>
        /// Vertical counterpart, backing the Vertical properties.
        /// </summary>
        private readonly SegmentInfoCollection _vSegmentInfos;

        public LinearLayoutGroup(AbstractStrategy hStrategy, AbstractStrategy vStrategy)
        {
            this._hSegmentInfos = new SegmentInfoCollection(5, hStrategy);
            this._vSegmentInfos = new SegmentInfoCollection(5, vStrategy);
        }

        public Size HorizontalPadding
        {
            get { return this._hSegmentInfos.Padding; }
            set { this._hSegmentInfos.Padding = value; }
        }

        public Size VerticalPadding
        {
            get { return this._vSegmentInfos.Padding; }
            set { this._vSegmentInfos.Padding = value; }
        }

        public int HorizontalSpacing
        {
            get { return this._hSegmentInfos.Spacing; }
            set { this._hSegmentInfos.Spacing = value; }
        }

        public int VerticalSpacing
        {
            get { return this._vSegmentInfos.Spacing; }
            set { this._vSegmentInfos.Spacing = value; }
        }

        public SegmentAlignMode HorizontalAlign
        {
            get { return this._hSegmentInfos.AlignMode; }
            set { this._hSegmentInfos.AlignMode = value; }
        }

        public SegmentAlignMode VerticalAlign
        {
            get { return this._vSegmentInfos.AlignMode; }
            set { this._vSegmentInfos.AlignMode = value; }
        }

        public AbstractStrategy HorizontalStrategy
        {
            get { return this._hSegmentInfos.Strategy; }
            set { this._hSegmentInfos.Strategy = value; }
        }

        public AbstractStrategy VerticalStrategy
        {
            get { return this._vSegmentInfos.Strategy; }
            set { this._vSegmentInfos.Strategy = value; }
        }

        /// <summary>Maximum size of horizontal layout</summary>
        /// <value>The size of the horizontal.</value>
        public int HorizontalMaxSize
        {
            get { return this._hSegmentInfos.MaxSize; }
            set { this._hSegmentInfos.MaxSize = value; }
        }

        /// <summary>Maximum size of vertical layout</summary>
        /// <value>The size of the vertical.</value>
        public int VerticalMaxSize
        {
            get { return this._vSegmentInfos.MaxSize; }
            set { this._vSegmentInfos.MaxSize = value; }
        }

        public Size LayoutSize
        {
            // Entry counts of the two collections; when only this class's overrides add and remove
            // children, both equal the child count.
            get { return new Size(this._hSegmentInfos.Count, this._vSegmentInfos.Count); }
        }

        /// <summary>
        /// The protected helpers take separate column and row indices, so a subclass may index the
        /// two axes differently; here the width goes to the horizontal collection at column and the
        /// height to the vertical one at row.
        /// </summary>
        protected void InsertElementInfo(int column, int row, ElementInfo elementInfo)
        {
            this._hSegmentInfos.Insert(column, elementInfo.Width);
            this._vSegmentInfos.Insert(row, elementInfo.Height);
        }

        protected void SetElementInfo(int column, int row, ElementInfo elementInfo)
        {
            this._hSegmentInfos.Set(column, elementInfo.Width);
            this._vSegmentInfos.Set(row, elementInfo.Height);
        }

        protected void RemoveElementInfoAt(int column, int row)
        {
            this._hSegmentInfos.RemoveAt(column);
            this._vSegmentInfos.RemoveAt(row);
        }

        protected void ClearElementInfos()
        {
            this._hSegmentInfos.Clear();
            this._vSegmentInfos.Clear();
        }

        public override void AddElement(ILayoutElement element)
        {
            base.AddElement(element);

            var size = this.LayoutSize;
            // Appending at the current counts puts the new child's entries at the end of both
            // collections, e.g. the fourth child goes to column 3 and row 3.
            this.InsertElementInfo(size.Width, size.Height, element.ElementInfo);
        }

        public override void InsertElement(int index, ILayoutElement element)
        {
            base.InsertElement(index, element);

            // Using the same index on both axes keeps child i paired with entry i in each
            // collection.
            this.InsertElementInfo(index, index, element.ElementInfo);
        }

        public override void RemoveElementAt(int index)
        {
            base.RemoveElementAt(index);

            this.RemoveElementInfoAt(index, index);
        }

        public override void ClearElements()
        {
            base.ClearElements();

            this.ClearElementInfos();
        }

        public override void UpdateElementInfo()
        {
            for (int i = 0; i < this.Elements.Count; i++)
            {
                // Refreshes both axes from each child's current info before any overall value is
                // read.
                this.SetElementInfo(i, i, this.Elements[i].ElementInfo);
            }
        }

        public override ElementInfo ElementInfo
        {
            get
            {
                this.UpdateElementInfo();

                return new ElementInfo
                {
                    Width = this._hSegmentInfos.OverallSegmentInfo,
                    Height = this._vSegmentInfos.OverallSegmentInfo
                };
            }
        }

        public override void SetElementRect(Vector2D position, SizeF size)
        {
            this._hSegmentInfos.Size = size.Width;
            // Each collection receives only its own axis length.
            this._vSegmentInfos.Size = size.Height;

            this.SetSegments(position, this._hSegmentInfos.Segments, this._vSegmentInfos.Segments);

            this.Dirty = false;
        }

        /// <summary>
        /// Children are paired with segments by index, so each array needs at least Elements.Count
        /// entries. A child's rect is the group position plus segment i's position on each axis,
        /// sized by segment i's lengths. E.g. group position (10, 0), horizontal segment at 30 with
        /// length 20 and vertical segment at 5 with length 15 give a 20×15 rect at (40, 5).
        /// </summary>
        protected void SetSegments(Vector2D position, Segment[] hSegments, Segment[] vSegments)
        {
            for (int i = 0; i < this.Elements.Count; i++)
            {
                this.Elements[i].SetElementRect(
                    new Vector2D(position.X + hSegments[i].Position, position.Y + vSegments[i].Position),
                    new SizeF(hSegments[i].Size, vSegments[i].Size));
            }
        }
    }
}
