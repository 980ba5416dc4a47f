/*
 * Renders a line of text through a TextLineRenderer, using a TtfGlyphMap loaded by FontName when
 * the object initializes. FontSize and Bold are kept in fields and pushed onto the glyph map in
 * two situations: when the map is loaded, and when either value changes while a map exists.
 * Because of this, setting them before or after initialization gives the same result.
 * Deinitialization detaches the map from the renderer and then disposes it. Initialization loads a
 * new map on the next cycle.
 */
namespace Evtero.Scene.V2
{
	using System;
	using Evtero.Components;
	using Evtero.Content;
	using Evtero.Renderers;
	using Evtero.Text;

	/// <summary>
	/// <see cref="TextRendererSceneObject"/> that use <see cref="TtfGlyphMap"/>
	/// </summary>
	public class TtfTextSceneObject : TextRendererSceneObject
	{
		public readonly IContentManager ContentManager;

		public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

		public override PropertyMap GetPropertyMap()
		{
			return PropertyMap;
		}

		protected static PropertyMap RegisterProperties(PropertyMap map)
		{
			map.Register<TtfTextSceneObject, string>("FontName", 
				(o, value) => o.FontName = value, (o) => o.FontName);
			// The getter reads the backing field, while the setter goes through FontSize so that a
			// loaded glyph map is updated.
			map.Register<TtfTextSceneObject, int>("FontSize",
				(o, value) => o.FontSize = value, (o) => o._fontSize);
			map.Register<TtfTextSceneObject, bool>("PremultAlpha",
				(o, value) => o.PremultAlpha = value, (o) => o.PremultAlpha);
			map.Register<TtfTextSceneObject, bool>("Bold",
				(o, value) => o.Bold = value, (o) => o._bold);
			return TextRendererSceneObject.RegisterProperties(map);
		}

		public TtfTextSceneObject(Game game, IContentManager contentManager) : base(game, new TextLineRenderer())
		{
			ContentManager = contentManager;
			PremultAlpha = true;
			// The field starts at 0, so 16 passes the change check and is stored. No glyph map
			// exists yet, so only the field changes.
			FontSize = 16; // Default
		}

		public string FontName;

		public bool PremultAlpha;

		private int _fontSize;

		public int FontSize 
		{
			get
			{
				return _fontSize;
			}
			set
			{
				// The equality check skips redundant writes to the glyph map when the same size is
				// assigned again.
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

		private bool _bold;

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
		/// The cast holds because the constructor passes a TextLineRenderer to the base.
		/// </summary>
		public TextLineRenderer NormalTextLineRenderer
		{
			get 
			{
				return (TextLineRenderer)TextLineRenderer;
			}
		}

		private TtfGlyphMap _glyphMap;

		protected override void OnInitialize()
		{
			base.OnInitialize();

			if (!String.IsNullOrEmpty(FontName))
			{
				_glyphMap = ContentManager.Load<TtfGlyphMap>(FontName);
				// If the load returns null, the renderer gets no glyph map and later size or bold
				// changes only update the fields.
				if (_glyphMap != null)
				{
					// The stored bold and size are applied before the map is handed to the
					// renderer, so the first draw already uses them.
					_glyphMap.Bold = _bold;
					_glyphMap.Size = _fontSize;
					NormalTextLineRenderer.GlyphMap = _glyphMap;
				}
			}
		}

		protected override void OnDeinitialize()
		{
			base.OnDeinitialize();

			NormalTextLineRenderer.GlyphMap = null;
			// The map is detached from the renderer before disposal.
			if (_glyphMap != null)
			{
				_glyphMap.Dispose();
				_glyphMap = null;
			}
		}
	}
}
