/*
 * Layout group that hands arrangement to an ElementInfoCollection driven by a strategy. Each
 * child's ElementInfo sits in the collection at the child's own index, so every mutating override
 * updates both lists together. Reading ElementInfo refreshes all child entries before returning
 * the collection's overall info. SetElementRect gives the group size to the collection and places
 * each child at the group position plus its computed offset. GetBounds reports the box spanning
 * the computed child rects.
 */
namespace Evtero.Layouts
{
    using Evtero.Layouts.Elements;
    using Evtero.Layouts.Segments;

    using AbstractStrategy = Evtero.Layouts.Elements.AbstractStrategy;

    public class LayoutGroup : AbstractLayoutGroup
    {
        /// <summary>
        /// Holds one entry per child, index-aligned with Elements; the padding, spacing, alignment,
        /// strategy and max size properties all read and write it.
        /// </summary>
        private readonly ElementInfoCollection _elementInfoCollection;

        public LayoutGroup(AbstractStrategy strategy)
        {
            this._elementInfoCollection = new ElementInfoCollection(5, strategy);
        }

        public Rectangle Padding
        {
            get { return this._elementInfoCollection.Padding; }
            set { this._elementInfoCollection.Padding = value; }
        }

        public Size Spacing
        {
            get { return this._elementInfoCollection.Spacing; }
            set { this._elementInfoCollection.Spacing = value; }
        }

        public SegmentAlignMode HorizontalAlign
        {
            get { return this._elementInfoCollection.HAlignMode; }
            set { this._elementInfoCollection.HAlignMode = value; }
        }

        public SegmentAlignMode VerticalAlign
        {
            get { return this._elementInfoCollection.VAlignMode; }
            set { this._elementInfoCollection.VAlignMode = value; }
        }

        public AbstractStrategy Strategy
        {
            get { return this._elementInfoCollection.Strategy; }
            set { this._elementInfoCollection.Strategy = value; }
        }

        public Size MaxSize
        {
            get { return this._elementInfoCollection.MaxSize; }
            set { this._elementInfoCollection.MaxSize = value; }
        }

        public override void AddElement(ILayoutElement element)
        {
            base.AddElement(element);
            // Stores the child's info as read at this moment; UpdateElementInfo refreshes it
            // later.
            this._elementInfoCollection.Add(element.ElementInfo);
        }

        public override void InsertElement(int index, ILayoutElement element)
        {
            base.InsertElement(index, element);
            this._elementInfoCollection.Insert(index, element.ElementInfo);
        }

        public override void RemoveElementAt(int index)
        {
            base.RemoveElementAt(index);
            this._elementInfoCollection.RemoveAt(index);
        }

        public override void ClearElements()
        {
            base.ClearElements();
            this._elementInfoCollection.Clear();
        }

        public override void UpdateElementInfo()
        {
            for (int i = 0; i < this.Elements.Count; i++)
            {
                // Rewrites every entry from the child's current info, so changes made to children
                // after they were added are picked up.
                this._elementInfoCollection.Set(i, this.Elements[i].ElementInfo);
            }
        }

        public override ElementInfo ElementInfo
        {
            get
            {
                this.UpdateElementInfo();

                return this._elementInfoCollection.OverallElementInfo;
            }
        }

        public RectangleF GetBounds()
        {
            // The starting extremes let the first element set all four edges. With no elements,
            // the width becomes float.MinValue minus float.MaxValue, which overflows to negative
            // infinity.
            float left = float.MaxValue, top = float.MaxValue;
            float right = float.MinValue, bottom = float.MinValue;

            foreach (var element in this._elementInfoCollection.Elements)
            {
                var e = element;
                left = System.Math.Min(left, e.Position.X);
                top = System.Math.Min(top, e.Position.Y);
                right = System.Math.Max(right, e.Position.X + e.Size.Width);
                bottom = System.Math.Max(bottom, e.Position.Y + e.Size.Height);
            }

            // E.g. two 10×10 children at (0, 0) and (20, 5) give left 0, top 0, right 30 and
            // bottom 15, so the result is (0, 0, 30, 15).
            return new RectangleF(left, top, right - left, bottom - top);
        }

        public override void SetElementRect(Vector2D position, SizeF size)
        {
            // Size is assigned before the entries are read; their positions are offsets, so the
            // group position is added for each child.
            this._elementInfoCollection.Size = size;

            var elements = this._elementInfoCollection.Elements;
            for (int i = 0; i < this.Elements.Count; i++)
            {
                var element = elements[i];
                this.Elements[i].SetElementRect(
                    new Vector2D(position.X + element.Position.X, position.Y + element.Position.Y), element.Size);
            }

            this.Dirty = false;
        }
    }
}
