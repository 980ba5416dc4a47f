/*
 * Gives every direct child a bounding rectangle equal to the default parallel projection, shifted
 * into this node's local space, before the children are updated.
 */
using Evtero.Graphics;
using Evtero.Models;

namespace Evtero.Scene.V3
{
    public class ProjectionBoundsNode : ContainerNode
    {
        public ProjectionBoundsNode (Game game, int capacity = 0)
            : base (game, capacity)
        {}

        /// <summary>
        /// For example, a projection of (0, 0, 1280, 720) with this node at world position (100,
        /// 50) gives children bounds (-100, -50, 1280, 720). The int casts truncate any fractional
        /// part.
        /// </summary>
        public override void Update (GameTime time, TransformModel transformModel, AbstractModel[] customModels)
        {
            RectangleF projectionRect = RenderSupport.DefaultProjectionState.Description.ParallelProjection;

            // World parameters are computed here, before the base update, because the bounds
            // depend on this frame's world position.
            TransformModel.CalculateWorldParams (transformModel);

            var projBounds = new Rectangle (
                (int)(projectionRect.X - TransformModel.worldPosition.X),
                (int)(projectionRect.Y - TransformModel.worldPosition.Y),
                (int)projectionRect.Width, (int)projectionRect.Height);

            var children = Children;
            for (int a = 0; a < (children).Count; ++a)
                children[a].BoundingRect = projBounds;

            base.Update (time, transformModel, customModels);
        }
    }
}
