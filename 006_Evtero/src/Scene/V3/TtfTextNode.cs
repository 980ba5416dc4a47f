/*
 * Renders text with a TrueType glyph map loaded by font name. Bold and FontSize live in fields
 * until the node initializes. Initialization loads the glyph map, applies the stored values and
 * hands the map to the line renderer; after that, changes flow straight into the map. Deinitialize
 * detaches the map from the renderer and disposes it, so a later initialize loads a fresh one.
 */
using System;

using Evtero.Components;
using Evtero.Content;
using Evtero.Renderers;
using Evtero.Text;

namespace Evtero.Scene.V3
{
	public class TtfTextNode : TextRendererNode
	{
		public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());
		public override PropertyMap GetPropertyMap () { return PropertyMap; }
		protected static new PropertyMap RegisterProperties (PropertyMap map) {
            map.Register<TtfTextNode, string>("FontName", (o,v)=>o.FontName = v, o=>o.FontName);

            map.Register<TtfTextNode, int>("FontSize", (o,v)=>o.FontSize = v, o=>o.FontSize);
            map.Register<TtfTextNode, bool>("PremultAlpha", (o,v)=>o.PremultAlpha = v, o=>o.PremultAlpha);

            map.Register<TtfTextNode, bool>("Bold", (o,v)=>o.Bold = v, o=>o.Bold);
            return TextRendererNode.RegisterProperties(map);
		}

        public readonly IContentManager ContentManager;

        private bool _bold;
        private int _fontSize;
        private TtfGlyphMap _glyphMap;

        public string FontName;   
        public bool PremultAlpha;

		/// <summary>
		/// FontSize is set through its setter; because no glyph map exists yet, only the field
		/// changes.
		/// </summary>
		public TtfTextNode (Game game, IContentManager contentManager) : base(game, new TextLineRenderer()) {
            PremultAlpha = true;
            FontSize = 16;
            ContentManager = contentManager;
        }

        /// <summary>
        /// The setter forwards to the glyph map only when the value actually changes and a map is
        /// loaded. A value set before initialize is applied by OnInitialize instead.
        /// </summary>
        public bool Bold {
            get { return _bold; }
            set {
                if (_bold != value) {
                    _bold = value;
                    if (_glyphMap != null) {
                        _glyphMap.Bold = value;
                    }
                }
            }
        }
        public int FontSize {
            get { return _fontSize; }
            set {
                if (_fontSize != value) {
                    _fontSize = value;
                    if (_glyphMap != null) {
                        _glyphMap.Size = value;
                    }
                }
            }
        }

        /// <summary>
        /// This cast holds because the constructor always passes a TextLineRenderer to the base
        /// class.
        /// </summary>
        public TextLineRenderer NormalTextLineRenderer { get { return (TextLineRenderer)TextLineRenderer; } }

		protected override void OnInitialize ()
		{
			base.OnInitialize ();
			if (!String.IsNullOrEmpty(FontName)) {
                // The stored bold flag and size are applied before the map is attached, so the
                // first draw already uses them; a failed load leaves the renderer without a map.
                _glyphMap = ContentManager.Load<TtfGlyphMap>(FontName);
                if (_glyphMap != null) {
                    _glyphMap.Bold = _bold;
                    _glyphMap.Size = _fontSize;
                    NormalTextLineRenderer.GlyphMap = _glyphMap;
                }
            }
		}

		protected override void OnDeinitialize ()
		{
			base.OnDeinitialize ();
            // The renderer's reference is cleared before disposal so it never holds a disposed
            // map.
            NormalTextLineRenderer.GlyphMap = null;
            if (_glyphMap != null) _glyphMap.Dispose();
            _glyphMap = null;
		}
    }
}
