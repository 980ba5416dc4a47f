/*
 * Pins a container's children to an edge, corner or centre of the default parallel projection
 * rectangle. The chosen alignment gives a world position. Update recomputes that position into the
 * private _model only when something has changed: the alignment, the projection (both tracked in
 * _model.Dirty), or the parent's WorldDirty. It then passes _model to the children in place of the
 * parent's transform. CalculateTransformModel builds the same aligned position on demand by
 * walking up the parent chain.
 */
using System;
using OpenTK;
using Evtero.Components;
using Evtero.Models;
using Evtero.Renderers;

namespace Evtero.Scene.V3
{
    public class ScreenAlignmentNode : ContainerNode
    {
        public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

        private readonly TransformModel _model;
        /// <summary>
        /// Holds the last projection seen by Update, which is compared each frame to detect a
        /// change.
        /// </summary>
        private RectangleF _projection;
        private HAlignment _hAlignment;
        private VAlignment _vAlignment;

        public override PropertyMap GetPropertyMap() { return PropertyMap; }

        protected static PropertyMap RegisterProperties(PropertyMap map)
        {
            map.Register<ScreenAlignmentNode, int>(
                "HAlignment",
                (o, v) => o.HAlignment = (HAlignment)v,
                o => (int)o._hAlignment,
                0
            );
            map.Register<ScreenAlignmentNode, int>(
                "VAlignment",
                (o, v) => o.VAlignment = (VAlignment)v,
                o => (int)o._vAlignment,
                0
            );
            return AbstractNode.RegisterProperties(map);
        }

        public ScreenAlignmentNode(Game game, int capacity = 0)
            : base(game, capacity)
        {
            _model = new TransformModel();
            // Gives _model a starting position against an identity parent, before any Update has
            // run.
            _model.worldPosition = CalculateAlignment(this.RenderSupport.DefaultProjectionState.Description.ParallelProjection, TransformModel.Identity);
        }

        public HAlignment HAlignment
        {
            get { return _hAlignment; }
            // Setting bit 0 of Dirty makes the next Update recompute the position.
            set { _hAlignment = value; _model.Dirty |= 0x1; }
        }

        public VAlignment VAlignment
        {
            get { return _vAlignment; }
            set { _vAlignment = value; _model.Dirty |= 0x1; }
        }

        public override TransformModel CalculateTransformModel()
        {
            TransformModel parentModel = TransformModel.Identity;
            if (Parent != null)
            {
                parentModel = Parent.CalculateTransformModel();
            }
            // Replaces the parent's position with the aligned one, then combines this node's
            // TransformModel with the result.
            parentModel.worldPosition = CalculateAlignment(this.RenderSupport.DefaultProjectionState.Description.ParallelProjection, parentModel);

            TransformModel model = new TransformModel(TransformModel);
            model.CalculateWorldParams(parentModel);
            return model;
        }

        /// <summary>
        /// None keeps the parent's coordinate on that axis. Center halves an int-cast size with a
        /// shift, so fractions are dropped: Y=0 and Height=601 give y=300. A value that matches no
        /// case leaves that coordinate at 0.
        /// </summary>
        private Vector2D CalculateAlignment(RectangleF coordSystem, TransformModel parentModel)
        {
            float x = 0, y = 0;
            switch (VAlignment)
            {
                case VAlignment.Top: y = coordSystem.Y; break;
                case VAlignment.Center: y = coordSystem.Y + ((int)coordSystem.Height >> 1); break;
                case VAlignment.Bottom: y = coordSystem.Y + coordSystem.Height; break;
                case VAlignment.None: y = parentModel.worldPosition.Y; break;
            }
            switch (HAlignment)
            {
                case HAlignment.Left: x = coordSystem.X; break;
                case HAlignment.Center: x = coordSystem.X + ((int)coordSystem.Width >> 1); break;
                case HAlignment.Right: x = coordSystem.X + coordSystem.Width; break;
                case HAlignment.None: x = parentModel.worldPosition.X; break;
            }
            return new Vector2D(x, y);
        }

        public override void Update(GameTime time, TransformModel transformModel, AbstractModel[] customModels)
        {
            RectangleF projection = this.RenderSupport.DefaultProjectionState.Description.ParallelProjection;
            if (!_projection.Equals(projection))
            {
                _projection = projection;
                this._model.Dirty |= 0x1;
            }

            // Merges this node's Dirty with the parent's WorldDirty, so children learn of either
            // kind of change.
            _model.WorldDirty = (byte)(this._model.Dirty | transformModel.WorldDirty);
            if (_model.WorldDirty != 0)
            {
                // Color, transform and origin come straight from the parent; only the position is
                // replaced with the aligned one.
                _model.worldColor = transformModel.worldColor;
                _model.worldTransform = transformModel.worldTransform;
                _model.origin = transformModel.origin;
                _model.worldPosition = CalculateAlignment(projection, transformModel);
                // Only the local flag is reset, so WorldDirty stays set for the children during
                // this frame.
                _model.Dirty = 0;
            }

            base.Update(time, _model, customModels);
        }
    }
}
