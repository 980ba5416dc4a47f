using System;

using Evtero.Components;
using Evtero.Content;
using Evtero.Graphics;
using Evtero.Renderers;

namespace Evtero.Scene.V3
{
	/// <summary>
	/// Draws one frame of a texture sheet. On initialize, it loads the named sheet and keeps its
	/// frame array. Before each draw, it copies the texture and source rectangle of the current
	/// Frame into the renderer. The base draw then renders that frame with the node's transform.
	/// </summary>
	public class TextureSheetNode : TextureRendererNode
	{
		public static readonly PropertyMap PropertyMap;
		/// <summary>
		/// The static constructor has the same effect as the field initializers used by the sibling
		/// node types.
		/// </summary>
		static TextureSheetNode() {
            PropertyMap = RegisterProperties(new PropertyMap());
		}
		public override PropertyMap GetPropertyMap () { return PropertyMap; }
		protected static new PropertyMap RegisterProperties (PropertyMap map) {
			map.Register<TextureSheetNode, string>("TextureSheetName",
                (o,v)=>o.TextureSheetName = v,
                o=>o.TextureSheetName);

            map.Register<TextureSheetNode, int>("Frame",
                (o,v)=>o.Frame = v,
                o=>o.Frame);
			return TextureRendererNode.RegisterProperties(map);
		}

        public readonly IContentManager ContentManager;
        public string TextureSheetName;
        public int Frame;

        /// <summary>
        /// Stays null until a sheet loads; while null, Draw leaves the renderer's texture as it is.
        /// </summary>
        private TextureFrame[] _frames;

		public TextureSheetNode (Game game, IContentManager manager)
			: base (game) { ContentManager = manager; }

		protected override void OnInitialize()
		{
			base.OnInitialize ();
            if (!String.IsNullOrEmpty(TextureSheetName)) {
				TextureSheet sheet = ContentManager.Load<TextureSheet>(TextureSheetName);
                if (sheet != null) _frames = sheet.FrameArray;
            }
        }

		public override void Draw (GameTime time, RenderSupport renderSupport)
		{
			if (_frames != null) {
				// Frame must lie between 0 and the array length minus one. Changing it between
				// draws selects a different frame without reloading anything.
				TextureRenderer.Texture = _frames[Frame].Texture;
				TextureRenderer.SourceFrame = _frames[Frame].SourceRectangle;
			}

			base.Draw(time, renderSupport);
		}
    }
}
