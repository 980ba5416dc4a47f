/*
 * Exposes a text line renderer as a scene node whose settings can be read and written by name. The
 * static property map registers getters and setters that forward to the renderer's spacing,
 * clipping, kerning, stretch, alignment and size, and to an EditedLine's text, number and format.
 * The constructor subscribes to EditedLine.VisualTextChanged, so each change to the displayed text
 * is pushed into the renderer's Text. Draw then hands the node's world transform and color to the
 * renderer along with the quad batch.
 */
using OpenTK;

using Evtero.Components;
using Evtero.Graphics;
using Evtero.Renderers;
using Evtero.Utils;

namespace Evtero.Scene.V3
{
	public class TextRendererNode : AbstractNode
	{
		/// <summary>
		/// The initializer builds this type's map once; GetPropertyMap returns it so that lookups
		/// use the most derived type's map.
		/// </summary>
		public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());
		public override PropertyMap GetPropertyMap () { return PropertyMap; }
		protected static new PropertyMap RegisterProperties (PropertyMap map) {
			// "Spacing" and "SpacingF" both target LetterSpacing; the integer getter truncates, so
			// a spacing of 2.7 reads back as 2.
			map.Register<TextRendererNode, int>("Spacing",
                (o,v)=>o.TextLineRenderer.LetterSpacing = v,
                o=>(int)o.TextLineRenderer.LetterSpacing);
            map.Register<TextRendererNode, float>("SpacingF",
                (o,v)=>o.TextLineRenderer.LetterSpacing = v,
                o=>o.TextLineRenderer.LetterSpacing);

			map.Register<TextRendererNode, bool>("Clip",
                (o,v)=>o.TextLineRenderer.Clip = v,
                o=>o.TextLineRenderer.Clip);

			map.Register<TextRendererNode, bool>("UseKerning",
                (o,v)=>o.TextLineRenderer.UseKerning = v,
                o=>o.TextLineRenderer.UseKerning);
			map.Register<TextRendererNode, bool>("UseAdvance",
                (o,v)=>o.TextLineRenderer.UseAdvance = v,
                o=>o.TextLineRenderer.UseAdvance, true);

			// Enum settings travel as plain ints, and the setters cast without a range check.
			map.Register<TextRendererNode, int>("StretchMode",
                (o,v)=>o.TextLineRenderer.StretchMode = (StretchMode)v,
                o=>(int)o.TextLineRenderer.StretchMode);
			map.Register<TextRendererNode, int>("StretchDirection",
                (o,v)=>o.TextLineRenderer.StretchDirection = (StretchDirection)v,
                o=>(int)o.TextLineRenderer.StretchDirection);
			map.Register<TextRendererNode, int>("HAlignment",
                (o,v)=>o.TextLineRenderer.HorizontalAlignment = (HAlignment)v,
                o=>(int)o.TextLineRenderer.HorizontalAlignment);
			map.Register<TextRendererNode, int>("VAlignment",
                (o,v)=>o.TextLineRenderer.VerticalAlignment = (VAlignment)v,
                o=>(int)o.TextLineRenderer.VerticalAlignment);

			// Text, Num and Format change the EditedLine rather than the renderer; the renderer
			// receives only the resulting visual text through the event wired in the constructor.
			map.Register<TextRendererNode, string>("Text",
                (o,v)=>o.EditedLine.Text = v,
                o=>o.EditedLine.Text,
			    default(string));
			map.Register<TextRendererNode, int>("Num",
                (o,v)=>o.EditedLine.Number = v,
                o=>o.EditedLine.Number);
			map.Register<TextRendererNode, string>("Format",
                (o,v)=>o.EditedLine.Format = v,
                o=>o.EditedLine.Format,
                "{0}");

			map.Register<TextRendererNode, Size>("Size",
                (o,v)=>o.TextLineRenderer.Size = v,
                o=>o.TextLineRenderer.Size);

			// Base registrations are added after this type's own, into the same map.
			return AbstractNode.RegisterProperties(map);
		}

		public readonly EditedLine EditedLine;
		public readonly ITextLineRenderer TextLineRenderer;

		public TextRendererNode (Game game, ITextLineRenderer renderer)
			: base (game) 
		{
			EditedLine = new EditedLine ();
			TextLineRenderer = renderer;
			
			// The handler keeps the renderer's Text in step with the EditedLine from construction
			// onward.
			EditedLine.VisualTextChanged +=
				(t) => TextLineRenderer.Text = t;
		}

		public override void Draw (GameTime time, RenderSupport renderSupport)
		{
			TextLineRenderer.Draw (
				TransformModel.worldPosition, TransformModel.origin,
				TransformModel.worldTransform,
				TransformModel.worldColor, renderSupport.QuadBatch);
		}
	}
}
