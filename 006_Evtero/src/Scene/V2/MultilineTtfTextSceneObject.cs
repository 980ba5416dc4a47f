/*
 * Shows multi-line text drawn with a TrueType glyph map loaded by name through the content
 * manager. FontName, FontSize, Bold and PremultAlpha are exposed by name through a static property
 * map shared by every instance, which also carries the base class's properties. Size and boldness
 * are kept in fields until OnInitialize loads the glyph map, then pushed to it and kept in step by
 * the setters. OnDeinitialize detaches the map from the text renderer and disposes it, so each
 * initialize cycle loads a fresh one.
 */
using Evtero;
using Evtero.Content;
using Evtero.Graphics;
using Evtero.Components;
using Evtero.Renderers;
using Evtero.Text;

namespace Evtero.Scene.V2
{
	public class MultilineTtfTextSceneObject : MultilineTextRendererSceneObject
	{
		public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

		private bool _bold = false;
		
		public readonly IContentManager ContentManager;

		private int _fontSize;

		public string FontName;

		private TtfGlyphMap _glyphMap;
		
		public bool PremultAlpha;

		public bool Bold 
		{ 
			get { return _bold; } 
			set
			{
				// Only a real change is forwarded; before the glyph map is loaded the value just
				// waits in the field for OnInitialize.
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
		
		public int FontSize { 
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
		
		public override PropertyMap GetPropertyMap()
		{
			return PropertyMap;
		}
		
		protected static new PropertyMap RegisterProperties(PropertyMap map)
		{
			map.Register<MultilineTtfTextSceneObject, string>("FontName", 
            	(o, v) => o.FontName = v,
            	o => o.FontName);
			
			map.Register<MultilineTtfTextSceneObject, int>("FontSize", 
            	(o, v) => o.FontSize = v,
            	o => o._fontSize);

			map.Register<MultilineTtfTextSceneObject, bool>("PremultAlpha", 
            	(o, v) => o.PremultAlpha = v,
            	o => o.PremultAlpha);

			map.Register<MultilineTtfTextSceneObject, bool>("Bold", 
            	(o, v) => o.Bold = v,
            	o => o._bold);

			return MultilineTextRendererSceneObject.RegisterProperties(map);
		}

		public MultilineTtfTextSceneObject(Game game, IContentManager manager)
			: base(game)
		{
			PremultAlpha = true;
			FontSize = 16;
			ContentManager = manager;
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();

			if (!string.IsNullOrEmpty(FontName))
			{
				// If FontName is empty, nothing is loaded and TextRenderer keeps whatever glyph
				// map it already had.
				_glyphMap = ContentManager.Load<TtfGlyphMap>(FontName);
			
				if (_glyphMap != null)
				{
					// Values set before initialization, such as the constructor's size of 16,
					// reach the glyph map here.
					_glyphMap.Bold = _bold;
					_glyphMap.Size = _fontSize;
					
					TextRenderer.GlyphMap = _glyphMap;
				}
			}
		}
		
		protected override void OnDeinitialize()
		{
			base.OnDeinitialize();
			// Detached before disposal so the renderer never holds a disposed glyph map.
			TextRenderer.GlyphMap = null;

			if (_glyphMap != null)
			{
				_glyphMap.Dispose();
				_glyphMap = null;
			}
		}
	}
}
