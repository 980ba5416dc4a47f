/*
 * Wraps a TextureRenderer as a scene node. Stretch settings, source frame and size are exposed by
 * name and forwarded to the renderer. Each Draw passes the node's world position, origin,
 * transform and color, plus the shared quad batch, to the renderer. Subclasses pick which texture
 * and frame the renderer holds before drawing.
 */
using Evtero.Components;
using Evtero.Graphics;
using Evtero.Models;
using Evtero.Renderers;

namespace Evtero.Scene.V3
{
	public class TextureRendererNode : AbstractNode
	{
        public static readonly PropertyMap PropertyMap =
			RegisterProperties(new PropertyMap());
		public override PropertyMap GetPropertyMap () { return PropertyMap; }
		protected static new PropertyMap RegisterProperties (PropertyMap map) {
			// Stretch enums are stored as ints and cast back without validation.
			map.Register<TextureRendererNode, int>("StretchMode",
                (o,v)=>o.TextureRenderer.StretchMode = (StretchMode)v,
                o=>(int)o.TextureRenderer.StretchMode);
			map.Register<TextureRendererNode, int>("StretchDirection",
                (o,v)=>o.TextureRenderer.StretchDirection = (StretchDirection)v,
                o=>(int)o.TextureRenderer.StretchDirection);

            map.Register<TextureRendererNode, Rectangle>("SourceFrame",
                (o,v)=>o.TextureRenderer.SourceFrame = v,
                o=>o.TextureRenderer.SourceFrame);

            map.Register<TextureRendererNode, Size>("Size",
                (o,v)=>o.TextureRenderer.Size = v,
                o=>o.TextureRenderer.Size);

			return AbstractNode.RegisterProperties(map);
		}

        /// <summary>
        /// Created in the constructor and never replaced, so subclasses may set its Texture and
        /// SourceFrame at any time.
        /// </summary>
        public readonly TextureRenderer TextureRenderer;

		public TextureRendererNode (Game game) : base (game)
		{
			TextureRenderer = new TextureRenderer();
		}

		public override void Draw (GameTime time, RenderSupport renderSupport)
		{
			TextureRenderer.Draw (
				TransformModel.worldPosition, TransformModel.origin,
				TransformModel.worldTransform,
				TransformModel.worldColor, renderSupport.QuadBatch);
		}
	}
}
