/*
 * Specializes the text-edit widget to draw with a bitmap glyph map loaded from a content manager
 * by FontName. It adds FontName to the property map. The font is loaded when the node initializes
 * and released from the renderer on deinitialize.
 */
using System;
using Evtero.Graphics;
using Evtero.Events;
using Evtero.Actions;
using Evtero.Components;
using Evtero.Renderers;
using Evtero.Utils;
using Evtero.Text;
using Evtero.Content;
using Evtero.Input;

namespace Evtero.Scene.V3.Widgets
{
	public class BitmapTextEditNode : AbstractTextEditNode
	{
		#region Properties

		public readonly IContentManager ContentManager;

		public string FontName;

		#endregion

		#region Static

		/// <summary>
		/// This hides the base map with one that also contains FontName. RegisterProperties chains
		/// to AbstractTextEditNode's, so all inherited properties are included.
		/// </summary>
		public static readonly new PropertyMap PropertyMap = RegisterProperties (new PropertyMap ());

		// Hide
		public override PropertyMap GetPropertyMap ()
		{
			return PropertyMap;
		}

		protected new static PropertyMap RegisterProperties (PropertyMap map)
		{
			map.Register<BitmapTextEditNode, string> ("FontName", 
			                                          (o, v) => o.FontName = v,
			                                          (o) => o.FontName);
			
			return AbstractTextEditNode.RegisterProperties (map);
		}

		#endregion

		#region Constructor

		public BitmapTextEditNode (Game game, IContentManager contentManager, int capacity) : base(game, capacity)
		{
			ContentManager = contentManager;
		}

		#endregion

		#region Overrides

		protected override void OnInitialize ()
		{
			base.OnInitialize ();

			// TextLineRenderer
			if(!String.IsNullOrEmpty (FontName)) {
				TextLineRenderer.GlyphMap = ContentManager.Load<BitmapGlyphMap> (FontName);
			}
		}

		// Deinitialize
		protected override void OnDeinitialize ()
		{
			base.OnDeinitialize ();

			// TextLineRenderer
			TextLineRenderer.GlyphMap = null;
		}

		#endregion
	}
}
