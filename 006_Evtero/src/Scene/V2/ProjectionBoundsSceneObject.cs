/*
 * On each update, gives every direct child a bounding rectangle equal to the default projection
 * area, moved into this object's local coordinates.
 */
using Evtero.Graphics;
using Evtero.Models;

namespace Evtero.Scene.V2
{
    public class ProjectionBoundsSceneObject : SceneObject
    {
        public ProjectionBoundsSceneObject(Game game) : base(game) {}

        public override void Update(GameTime time, TransformModel transformModel, ColorCorrectionModel colorModel, AbstractModel[] customModels)
        {
            RectangleF projectionBounds = RenderSupport.DefaultProjectionState.Description.ParallelProjection;
            TransformModel.CalculateWorldParams(transformModel);
            // Example: projection (0,0,800,600) and world position (100,50) give
            // (-100,-50,800,600); the int casts truncate fractions toward zero.
            Rectangle boundingRect = new Rectangle((int)(projectionBounds.X - TransformModel.worldPosition.X), (int)(projectionBounds.Y - TransformModel.worldPosition.Y), (int)projectionBounds.Width, (int)projectionBounds.Height);
            foreach (SceneObject child in Children)
                child.BoundingRect = boundingRect;
            base.Update(time, transformModel, colorModel, customModels);
        }
    }
}
