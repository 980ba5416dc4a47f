using Evtero.Components;
using Evtero.Graphics;
using Evtero.Models;

namespace Evtero.Scene.V2 {
    /// <summary>
    ///     SceneObject which culls all children from drawing if they don't intersect with WorldCullRect.
    ///     SortedChildren: draw order is [Layer..]. Only children set as Visible are drawn.
    /// </summary>
    public class CullingSceneObject : SceneObject {
        /// <summary>
        /// Culling area in world coordinates; it is compared against each child's world-space
        /// bounds, not local ones.
        /// </summary>
        public Rectangle WorldCullRect;

        /// <summary>
        ///     Default culling scene object's property map. Put operators for properties here.
        /// </summary>
        public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

        public override PropertyMap GetPropertyMap() {
            return PropertyMap;
        }

        protected static PropertyMap RegisterProperties(PropertyMap map) {
            #region WorldCullRect Property

            map.Register<CullingSceneObject, Rectangle>("WorldCullRect", (o, r) => o.WorldCullRect = r, o => o.WorldCullRect, default(Rectangle));

            #endregion

            // Base properties are registered after this class's own entries, into the same map.
            return SceneObject.RegisterProperties(map);
        }

        /// <summary>
        ///     Constructs CullingSceneObject.
        /// </summary>
        /// <param name="game">Game object which will render and update this scene object.</param>
        public CullingSceneObject(Game game)
            : base(game) {
        }

        /// <summary>
        ///     Draw method. Draw children visible components if they intersect WorldCullRect.
        /// </summary>
        /// <param name="time">Frame time counter</param>
        /// <param name="renderSupport">RenderSupport instance.</param>
        protected override void DrawInOrder(GameTime time, RenderSupport renderSupport) {
            // Only visible children are considered, in sorted draw order; children that are not
            // visible are never drawn here even if they intersect.
            Components<SceneObject> components = SortedChildren.VisibleComponents;

            if (components.Count > 0) {
                // Collection may be longer than Count, so the loop is bounded by Count rather than
                // by the array length.
                SceneObject[] array = components.Collection;
                // Converted once per frame to the float rectangle type so the intersection test
                // can take both operands by reference.
                RectangleF worldCullRect = new RectangleF(WorldCullRect.X, WorldCullRect.Y, WorldCullRect.Width,
                    WorldCullRect.Height);

                // cull
                for (int i = 0; i < components.Count; i++) {
                    // Bounds combine the child's world position, origin, bounding rect and world
                    // transform, so rotated or scaled children are tested by their transformed
                    // extent.
                    RectangleF drawBounds;

                    // get child
                    SceneObject obj = array[i];

                    // calculate bounds
                    RectangleF.BoundingRectangle(
                        obj.TransformModel.worldPosition,
                        obj.TransformModel.origin,
                        obj.BoundingRect,
                        obj.TransformModel.worldTransform,
                        out drawBounds);

                    // cull test
                    if (RectangleF.Intersecting(ref worldCullRect, ref drawBounds)) {
                        // draw
                        obj.Draw(time, renderSupport);
                    }
                }
            }
        }
    }
}
