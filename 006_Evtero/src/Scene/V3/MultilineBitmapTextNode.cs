/*
 * Gives the multiline text renderer a bitmap font loaded by name. The glyph map is assigned after
 * base initialization and cleared on deinitialization. A node without a font name keeps whatever
 * glyph map the renderer already holds.
 */
using Evtero.Components;
using Evtero.Content;
using Evtero.Graphics;
using Evtero.Renderers;
using Evtero.Text;
using Evtero.Utils;

namespace Evtero.Scene.V3
{
	public class MultilineBitmapTextNode : MultilineTextRendererNode
	{
		public readonly IContentManager ContentManager;
		public string FontName;

		public override PropertyMap GetPropertyMap()
		{
			return PropertyMap;
		}

		public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

		protected static PropertyMap RegisterProperties(PropertyMap map)
		{
			map.Register<MultilineBitmapTextNode, string>("FontName", delegate(MultilineBitmapTextNode o, string v)
			{
				o.FontName = v;
			}, (MultilineBitmapTextNode o) => o.FontName);
			return MultilineTextRendererNode.RegisterProperties(map);
		}

		public MultilineBitmapTextNode(Game game, IContentManager manager) : base(game)
		{
			ContentManager = manager;
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();
			if (!string.IsNullOrEmpty(FontName))
			{
				// The loaded glyph map is passed straight to the renderer without a null check, so
				// a failed load leaves the renderer with a null map.
				TextRenderer.GlyphMap = ContentManager.Load<BitmapGlyphMap>(FontName);
			}
		}

		protected override void OnDeinitialize()
		{
			base.OnDeinitialize();
			// Only the reference is dropped here. The bitmap map is not disposed, unlike the
			// TrueType variant, which disposes its own map.
			TextRenderer.GlyphMap = null;
		}
	}
}
