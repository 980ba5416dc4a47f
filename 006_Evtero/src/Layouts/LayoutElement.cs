/*
 * Base leaf element of the layout system. It holds flag bits, a minimum size, a free-space share
 * and the rect last assigned by its group. Groups read ElementInfo to size the element and then
 * call SetElementRect, which stores the rect and notifies the subclass through
 * OnElementRectChanged. Subclasses supply the preferred size and react to rect changes.
 */
namespace Evtero.Layouts
{
    using Evtero.Layouts.Elements;
    using Evtero.Layouts.Segments;

    public abstract class LayoutElement : ILayoutElement
    {
        [System.Flags]
        protected enum LayoutElementFlags
        {
            Ignore = 1 << 0,
            MinimumFromPreffered = 1 << 1,

            User = 1 << 2
        }

        /// <summary>
        /// Bit set shared with subclasses through IsFlagSet and SetFlagsBits; bits from User upward
        /// are left for subclasses.
        /// </summary>
        private uint _flags;

        public bool MinimumFromPreffered
        {
            get
            {
                return this.IsFlagSet((uint)LayoutElementFlags.MinimumFromPreffered);
            }
            set
            {
                this.SetFlagsBits(value, (uint)LayoutElementFlags.MinimumFromPreffered);
            }
        }

        public bool Ignore
        {
            get
            {
                return this.IsFlagSet((uint)LayoutElementFlags.Ignore);
            }
            set
            {
                this.SetFlagsBits(value, (uint)LayoutElementFlags.Ignore);
            }
        }

        public Size MinimumSize;
        public Size FreeSpacePart;

        public Vector2D Position;
        public SizeF Size;

        protected LayoutElement()
        {
            this.MinimumFromPreffered = true;
            // Extreme placeholder values that no ordinary rect equals, so the first SetElementRect
            // call gets past the equality check and reaches OnElementRectChanged.
            this.Position = new Vector2D(float.MinValue, float.MaxValue);
            this.Size = new SizeF(float.MaxValue, float.MinValue);
        }

        protected bool IsFlagSet(uint flag)
        {
            return (this._flags & flag) != 0;
        }

        protected void SetFlagsBits(bool value, uint flags)
        {
            if (value)
            {
                this._flags |= flags;
            }
            else
            {
                // Clears only the given bits and leaves the other flags as they were.
                this._flags &= ~flags;
            }
        }

        public ElementInfo ElementInfo
        {
            get
            {
                if (this.Ignore)
                {
                    // An ignored element reports empty info, so its group gives it no space.
                    return ElementInfo.Empty;
                }

                Size prefferedSize = this.GetPrefferedSize();

                // With MinimumFromPreffered on (the default), the minimum equals the preferred
                // size; a 40×20 element then reports minimum and preferred widths of 40 and
                // heights of 20.
                Size minimumSize = prefferedSize;
                if (!this.MinimumFromPreffered)
                {
                    minimumSize = this.MinimumSize;
                }

                return new ElementInfo
                {
                    Width = new SegmentInfo
                                {
                                    MinimumSize = minimumSize.Width,
                                    PrefferedSize = prefferedSize.Width,
                                    FreeSpacePart = this.FreeSpacePart.Width
                                },
                    Height = new SegmentInfo
                                 {
                                     MinimumSize = minimumSize.Height,
                                     PrefferedSize = prefferedSize.Height,
                                     FreeSpacePart = this.FreeSpacePart.Height
                                 }
                };
            }
        }

        public void SetElementRect(Vector2D position, SizeF size)
        {
            // Repeating the same rect returns early, so OnElementRectChanged runs only on an
            // actual change.
            if (this.Position.Equals(position) && this.Size.Equals(size))
            {
                return;
            }

            this.Position = position;
            this.Size = size;

            // An ignored element still records its new rect but gets no callback.
            if (!this.Ignore)
            {
                this.OnElementRectChanged();
            }
        }

        protected abstract Size GetPrefferedSize();
        protected abstract void OnElementRectChanged();
    }
}
