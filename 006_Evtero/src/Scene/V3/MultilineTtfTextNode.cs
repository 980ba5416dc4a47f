/*
 * Renders multiline text with a TrueType glyph map that this node owns. The map is loaded by name
 * during initialization and disposed on deinitialization. Bold and FontSize are stored on the node
 * and forwarded to the map whenever it exists. Values set before the map loads are therefore
 * applied once it does.
 */
using Evtero.Components;
using Evtero.Content;
using Evtero.Graphics;
using Evtero.Renderers;
using Evtero.Text;
using Evtero.Utils;

namespace Evtero.Scene.V3
{
	public class MultilineTtfTextNode : MultilineTextRendererNode
	{
		private bool _bold;
		private int _fontSize;
		private TtfGlyphMap _glyphMap;
		public readonly IContentManager ContentManager;
		public string FontName;
		public bool PremultAlpha;

		/// <summary>
		/// When a map is loaded, a change is forwarded to it immediately. Setting the same value
		/// again does nothing.
		/// </summary>
		public bool Bold
		{
			get
			{
				return _bold;
			}
			set
			{
				if (_bold != value)
				{
					_bold = value;
					if (_glyphMap != null)
					{
						_glyphMap.Bold = value;
					}
				}
			}
		}

		/// <summary>
		/// _fontSize starts at 0, so the constructor's assignment of 16 passes the change check and
		/// is stored. No map exists yet at that point.
		/// </summary>
		public int FontSize
		{
			get
			{
				return _fontSize;
			}
			set
			{
				if (_fontSize != value)
				{
					_fontSize = value;
					if (_glyphMap != null)
					{
						_glyphMap.Size = value;
					}
				}
			}
		}

		public override PropertyMap GetPropertyMap()
		{
			return PropertyMap;
		}

		public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

		protected static PropertyMap RegisterProperties(PropertyMap map)
		{
			map.Register<MultilineTtfTextNode, string>("FontName", delegate(MultilineTtfTextNode o, string v)
			{
				o.FontName = v;
			}, (MultilineTtfTextNode o) => o.FontName);
			map.Register<MultilineTtfTextNode, int>("FontSize", delegate(MultilineTtfTextNode o, int v)
			{
				// The getter reads the backing field directly and does not query the glyph map.
				o.FontSize = v;
			}, (MultilineTtfTextNode o) => o._fontSize, 0);
			map.Register<MultilineTtfTextNode, bool>("PremultAlpha", delegate(MultilineTtfTextNode o, bool v)
			{
				o.PremultAlpha = v;
			}, (MultilineTtfTextNode o) => o.PremultAlpha, false);
			map.Register<MultilineTtfTextNode, bool>("Bold", delegate(MultilineTtfTextNode o, bool v)
			{
				o.Bold = v;
			}, (MultilineTtfTextNode o) => o._bold, false);
			return MultilineTextRendererNode.RegisterProperties(map);
		}

		public MultilineTtfTextNode(Game game, IContentManager manager) : base(game)
		{
			// These defaults are set before any property values arrive through the map, so stored
			// properties override them.
			PremultAlpha = true;
			FontSize = 16;
			ContentManager = manager;
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();
			if (!string.IsNullOrEmpty(FontName))
			{
				_glyphMap = ContentManager.Load<TtfGlyphMap>(FontName);
				if (_glyphMap != null)
				{
					// Values set before initialization were only stored on the node, so they are
					// copied onto the freshly loaded map here. This happens before the map is
					// handed to the renderer.
					_glyphMap.Bold = _bold;
					_glyphMap.Size = _fontSize;
					TextRenderer.GlyphMap = _glyphMap;
				}
			}
		}

		protected override void OnDeinitialize()
		{
			base.OnDeinitialize();
			// The renderer's reference is cleared before the map is disposed, so the renderer
			// never holds a disposed map. Nulling _glyphMap stops the Bold and FontSize setters
			// from touching it.
			TextRenderer.GlyphMap = null;
			if (_glyphMap != null)
			{
				_glyphMap.Dispose();
				_glyphMap = null;
			}
		}
	}
}
