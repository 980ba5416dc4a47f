/*
 * Fits content of a natural ("real") size into the element's rect. On each rect change it asks
 * Stretch for a scale and Alignment for an offset within the rect. It then writes position, scale
 * and origin into the transform model, and it can report the real size as its preferred size.
 */
namespace Evtero.Layouts
{
    using Evtero.Models;
    using Evtero.Renderers;

    public abstract class FitterLayoutElement : TransformLayoutElement
    {
        protected enum FitterFlagsBits
        {
            /// <summary>
            /// Same bit value as LayoutElementFlags.User, the first bit not taken by Ignore and
            /// MinimumFromPreffered.
            /// </summary>
            PrefferedFromReal = 1 << 2
        }

        public bool PrefferedFromReal
        {
            get
            {
                return this.IsFlagSet((uint)FitterFlagsBits.PrefferedFromReal);
            }
            set
            {
                this.SetFlagsBits(value, (uint)FitterFlagsBits.PrefferedFromReal);
            }
        }

        public StretchMode StretchMode;
        public StretchDirection StretchDirection;

        public HAlignment HAlignment;
        public VAlignment VAlignment;

        public Size PrefferedSize;

        protected FitterLayoutElement()
        {
            this.PrefferedFromReal = true;
        }

        protected abstract Size GetRealSize();

        protected override void OnElementRectChanged()
        {
            SizeF realSize = new SizeF(this.GetRealSize());

            Vector2D scale = Stretch.CalculateScale(this.StretchMode, this.StretchDirection, this.Size, realSize);
            // The content size is scaled here so the alignment offset below is computed for the
            // size the content will actually occupy.
            realSize.Width *= scale.X;
            realSize.Height *= scale.Y;

            Vector2D offset = Alignment.CalculateOffset(this.HAlignment, this.VAlignment, this.Size, realSize);
            // Dividing by the negated scale turns the offset into unscaled local units, because
            // the origin is subtracted before scaling; e.g. an offset of (0, 50) with scale (2, 2)
            // gives origin (0, -25).
            offset.X /= -scale.X;
            offset.Y /= -scale.Y;

            // The offset is assigned to the origin, so it does not build up when the rect changes.
            this.TransformModel.origin.X = offset.X;
            // The origin field is written directly, which sets no dirty bit; the Position
            // assignment below sets the General bit anyway.
            this.TransformModel.origin.Y = offset.Y;

            this.TransformModel.Position = this.Position;
            this.TransformModel.Scale = scale;
        }


        protected override Size GetPrefferedSize()
        {
            if (this.PrefferedFromReal)
            {
                return this.GetRealSize();
            }
            else
            {
                return this.PrefferedSize;
            }
        }
    }
}
