/*
 * Text edit node that draws with a TrueType glyph map loaded by name from a content manager. Bold
 * and size are kept in fields and pushed to the glyph map whenever one is loaded. Before
 * initialization they are only stored. OnInitialize loads the map from FontName, applies the
 * stored settings and hands it to the line renderer. OnDeinitialize detaches it and disposes it.
 * FontName is read only at initialization, so a later change takes effect after deinitialize and
 * initialize.
 */
using Evtero.Components;
using Evtero.Content;
using Evtero.Graphics;
using Evtero.Text;

namespace Evtero.Scene.V3.Widgets
{
    public class TtfTextEditNode : AbstractTextEditNode
    {
        public readonly IContentManager ContentManager;

        /// <summary>
        /// Stays null until a non-empty FontName loads in OnInitialize, and again after
        /// deinitialization.
        /// </summary>
        private TtfGlyphMap _glyphMap;

        private bool _bold;

        private int _fontSize;

        public string FontName;

        public bool PremultAlpha;

        public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

        public override PropertyMap GetPropertyMap()
        {
            return TtfTextEditNode.PropertyMap;
        }

        protected static PropertyMap RegisterProperties(PropertyMap map)
        {
            map.Register<TtfTextEditNode, string>("FontName",
                (o, v) => o.FontName = v,
                o => o.FontName);
            // The setters go through the properties, so a loaded glyph map is updated too. The
            // getters read the backing fields.
            map.Register<TtfTextEditNode, int>("FontSize",
                (o, v) => o.FontSize = v,
                o => o._fontSize);
            map.Register<TtfTextEditNode, bool>("PremultAlpha",
                (o, v) => o.PremultAlpha = v,
                o => o.PremultAlpha, false);
            map.Register<TtfTextEditNode, bool>("Bold",
                (o, v) => o.Bold = v,
                o => o._bold, false);
            return AbstractTextEditNode.RegisterProperties(map);
        }

        public TtfTextEditNode(Game game, IContentManager manager, int capacity)
            : base(game, capacity)
        {
            // No glyph map exists yet, so FontSize only stores 16 here.
            PremultAlpha = true;
            FontSize = 16;
            ContentManager = manager;
        }

        public bool Bold
        {
            get
            {
                return _bold;
            }
            set
            {
                // A value equal to the current one is ignored.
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

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // With a null or empty FontName, no map is loaded and the renderer's glyph map is left
            // as it was.
            if (!string.IsNullOrEmpty(FontName))
            {
                _glyphMap = ContentManager.Load<TtfGlyphMap>(FontName);
                if (_glyphMap != null)
                {
                    // Settings set before initialization are applied here, before the renderer
                    // gets the map.
                    _glyphMap.Bold = _bold;
                    _glyphMap.Size = _fontSize;
                    TextLineRenderer.GlyphMap = _glyphMap;
                }
            }
        }

        protected override void OnDeinitialize()
        {
            base.OnDeinitialize();
            // The renderer lets go of the map before it is disposed, so it keeps no reference to a
            // disposed map.
            TextLineRenderer.GlyphMap = null;
            if (_glyphMap != null)
            {
                // The node owns the loaded map and disposes it here.
                _glyphMap.Dispose();
                _glyphMap = null;
            }
        }
    }
}
