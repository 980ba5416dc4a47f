/*
 * Provides a text edit that draws with a TTF glyph map loaded by FontName during initialization
 * and disposed during deinitialization. Bold and FontSize are stored in fields and pushed into the
 * loaded map when one exists, and values set before loading are applied when the map is created. A
 * static PropertyMap exposes FontName, FontSize, PremultAlpha and Bold by name, followed by the
 * base edit's properties.
 */
using System;
using Evtero.Components;
using Evtero.Content;
using Evtero.Renderers;
using Evtero.Text;
using Evtero.Utils;

namespace Evtero.Scene.V2.Widgets
{
    public class TtfTextEdit : AbstractTextEdit
    {
        // Properties

        public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

        /// <summary>
        /// Every instance returns the same static map.
        /// </summary>
        public override PropertyMap GetPropertyMap()
        {
            return PropertyMap;
        }

        // Private members

        private bool _bold;
        /// <summary>
        /// Backing values for Bold and FontSize; they hold the settings while no glyph map is
        /// loaded.
        /// </summary>
        private int _fontSize;
        private TtfGlyphMap _glyphMap;
        public readonly IContentManager ContentManager;
        public String FontName;
        public bool PremultAlpha;

        // protected methods

        protected static PropertyMap RegisterProperties(PropertyMap map)
        {
            // The setters go through the properties, so a loaded glyph map is updated, while the
            // getters read the fields directly.
            map.Register<TtfTextEdit, String>("FontName",
                (o, v) => o.FontName = v,
                o => o.FontName);

            map.Register<TtfTextEdit, int>("FontSize",
                (o, v) => o.FontSize = v,
                o => o._fontSize);

            map.Register<TtfTextEdit, Boolean>("PremultAlpha",
                (o, v) => o.PremultAlpha = v,
                o => o.PremultAlpha, false);

            map.Register<TtfTextEdit, bool>("Bold",
                (o, v) => o.Bold = v,
                o => o._bold, false);

            // This class's entries are registered first, then the base class adds its own to the
            // same map.
            return AbstractTextEdit.RegisterProperties(map);
        }

        // Constructors

        public TtfTextEdit(Game game, IContentManager manager)
            : base(game, new TextLineRenderer())
        {
            // FontSize is set through its property before any glyph map exists, so 16 is only
            // stored until OnInitialize.
            PremultAlpha = true;
            FontSize = 16;
            ContentManager = manager;
        }

        // Properties

        public bool Bold
        {
            get { return _bold; }
            set
            {
                // Setting the current value does nothing; otherwise a loaded map is updated at
                // once.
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
            get { return _fontSize; }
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

        public TextLineRenderer NormalTextLineRenderer
        {
            // Exposes, with its concrete type, the renderer that the constructor passed to the
            // base class.
            get { return (TextLineRenderer) TextLineRenderer; }
        }

        // Methods

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // With no FontName no map is loaded, and a load that returns null is skipped;
            // otherwise the stored bold and size settings are applied before the renderer gets the
            // map.
            if(!String.IsNullOrEmpty(FontName))
            {
                _glyphMap = ContentManager.Load<TtfGlyphMap>(FontName);
                if(_glyphMap != null)
                {
                    _glyphMap.Bold = _bold;
                    _glyphMap.Size = _fontSize;
                    NormalTextLineRenderer.GlyphMap = _glyphMap;
                }
            }
        }

        protected override void OnDeinitialize()
        {
            base.OnDeinitialize();
            // The renderer is detached before the map is disposed, and the field is cleared so a
            // later OnInitialize loads a fresh map.
            NormalTextLineRenderer.GlyphMap = null;
            if (_glyphMap != null)
            {
                _glyphMap.Dispose();
                _glyphMap = null;
            }
        }
    }
}
