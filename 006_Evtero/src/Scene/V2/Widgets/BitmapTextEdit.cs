/*
 * Text edit that draws its line with a bitmap glyph map. The font is loaded by FontName when the
 * widget initializes and is released when it deinitializes. Its property map adds FontName ahead
 * of the inherited text-edit properties.
 */
using System;
using Evtero.Renderers;
using Evtero.Components;
using Evtero.Content;
using Evtero.Text;

namespace Evtero.Scene.V2.Widgets {

    public class BitmapTextEdit: AbstractTextEdit {

        public readonly IContentManager ContentManager;

        public String FontName;

        /// <summary>
        /// Hides the base map with a larger one. GetPropertyMap is overridden so that lookups reach
        /// this map.
        /// </summary>
        public readonly static new PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

        public override PropertyMap GetPropertyMap() {
            return PropertyMap;
        }

        protected static new PropertyMap RegisterProperties(PropertyMap map) {
            map.Register<BitmapTextEdit, String>("FontName",
                delegate(BitmapTextEdit o, String v) {
                    o.FontName = v;
                },
                delegate(BitmapTextEdit o) {
                    return o.FontName;
                },
                null);
            return AbstractTextEdit.RegisterProperties(map);
        }

        /// <summary>
        /// The cast holds because the constructor passes a TextLineRenderer to the base class.
        /// </summary>
        public TextLineRenderer NormalTextLineRenderer {
            get {
                return (TextLineRenderer) TextLineRenderer;
            }
        }

        public BitmapTextEdit(Game game, IContentManager contentManager): base(game, new TextLineRenderer()) {
            ContentManager = contentManager;
        }

        /// <summary>
        /// FontName is read only here, so it has to be set before initialization. A later change
        /// takes effect only after the widget is re-initialized. With no name, the renderer keeps
        /// whatever glyph map it already had.
        /// </summary>
        protected override void OnInitialize() {
            base.OnInitialize();
            if (!String.IsNullOrEmpty(FontName)) {
                NormalTextLineRenderer.GlyphMap = ContentManager.Load<BitmapGlyphMap>(FontName);
            }
        }

        protected override void OnDeinitialize() {
            base.OnDeinitialize();
            NormalTextLineRenderer.GlyphMap = null;
        }
    }
}
