/*
 * Draws a sprite renderer into the render support's quad batch at the node's world position,
 * origin, transform and color. The frame, alignment and size properties forward to the
 * AbstractSpriteRenderer passed in, so one node type can host different renderers. Subclasses
 * choose which renderer to pass and load its content.
 */
using OpenTK;
using Evtero.Components;
using Evtero.Content;
using Evtero.Graphics;
using Evtero.AudioPlayers;
using Evtero.Renderers;

namespace Evtero.Scene.V3
{
    public class SpriteRendererNode : AbstractNode
    {
        public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

        /// <summary>
        /// Supplied by the caller once in the constructor and never replaced by this node.
        /// </summary>
        public readonly AbstractSpriteRenderer SpriteRenderer;

        public override PropertyMap GetPropertyMap() { return PropertyMap; }

        protected static PropertyMap RegisterProperties(PropertyMap map)
        {
            map.Register<SpriteRendererNode, int>(
                "Frame",
                (o, v) => o.SpriteRenderer.Frame = v,
                o => o.SpriteRenderer.Frame,
                0
            );
            // These alignments belong to the sprite renderer and are separate from
            // ScreenAlignmentNode's alignment.
            map.Register<SpriteRendererNode, int>(
                "HAlignment",
                (o, v) => o.SpriteRenderer.HorizontalAlignment = (HAlignment)v,
                o => (int)o.SpriteRenderer.HorizontalAlignment,
                0
            );
            map.Register<SpriteRendererNode, int>(
                "VAlignment",
                (o, v) => o.SpriteRenderer.VerticalAlignment = (VAlignment)v,
                o => (int)o.SpriteRenderer.VerticalAlignment,
                0
            );
            // Size is registered with default(Size) as its last argument.
            map.Register<SpriteRendererNode, Size>(
                "Size",
                (o, v) => o.SpriteRenderer.Size = v,
                o => o.SpriteRenderer.Size,
                default(Size)
            );
            return AbstractNode.RegisterProperties(map);
        }

        public SpriteRendererNode(Game game, AbstractSpriteRenderer spriteRenderer)
            : base(game)
        {
            SpriteRenderer = spriteRenderer;
        }

        /// <summary>
        /// Every value is read from TransformModel at draw time, so it reflects the most recent
        /// Update.
        /// </summary>
        public override void Draw(GameTime time, RenderSupport renderSupport)
        {
            SpriteRenderer.Draw(
                TransformModel.worldPosition,
                TransformModel.origin,
                TransformModel.worldTransform,
                TransformModel.worldColor,
                renderSupport.QuadBatch);
        }
    }
}
