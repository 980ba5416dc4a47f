/*
 * Draws a single line of text through an ITextLineRenderer. The content is held in an EditedLine
 * built from text, number and format, which reports the visible text through VisualTextChanged,
 * and that text is forwarded to the renderer. The property map exposes spacing, clipping, kerning,
 * advance, stretch, alignment and the text fields. Each draw sizes the renderer to the bounding
 * rectangle and passes the world transform values and the quad batch.
 */
namespace Evtero.Scene.V2 {
	using Evtero.Components;
	using Evtero.Graphics;
	using Evtero.Renderers;
using Evtero.Utils;

	public class TextRendererSceneObject : SceneObject {

		public readonly EditedLine EditedLine;
		public readonly ITextLineRenderer TextLineRenderer;

		public readonly new static PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

		public override PropertyMap GetPropertyMap() {
			return PropertyMap;
		}

		protected static new PropertyMap RegisterProperties(PropertyMap map) {
			// Spacing and SpacingF share the one LetterSpacing value. Reading Spacing truncates
			// it, so a spacing of 2.7 reads back as 2.
			map.Register<TextRendererSceneObject, int>("Spacing", (o, v) => o.TextLineRenderer.LetterSpacing = v, o => (int) o.TextLineRenderer.LetterSpacing, default(int));
			map.Register<TextRendererSceneObject, float>("SpacingF", (o, v) => o.TextLineRenderer.LetterSpacing = v, o => o.TextLineRenderer.LetterSpacing, default(float));

			map.Register<TextRendererSceneObject, bool>("Clip", (o, v) => o.TextLineRenderer.Clip = v, o => o.TextLineRenderer.Clip, false);
			map.Register<TextRendererSceneObject, bool>("UseKerning", (o, v) => o.TextLineRenderer.UseKerning = v, o => o.TextLineRenderer.UseKerning, false);
			map.Register<TextRendererSceneObject, bool>("UseAdvance", (o, v) => o.TextLineRenderer.UseAdvance = v, o => o.TextLineRenderer.UseAdvance, false);

			// DimensionSource and DimensionSourceScale map to StretchMode and StretchDirection
			// under the same names as in the sprite object.
			map.Register<TextRendererSceneObject, StretchMode>("DimensionSource", (o, v) => o.TextLineRenderer.StretchMode = v, o => o.TextLineRenderer.StretchMode, StretchMode.None);
			map.Register<TextRendererSceneObject, StretchDirection>("DimensionSourceScale", (o, v) => o.TextLineRenderer.StretchDirection = v, o => o.TextLineRenderer.StretchDirection, StretchDirection.Both);
			// The int variants cast raw values to the enums without a range check and default to
			// 0.
			map.Register<TextRendererSceneObject, int>("DimensionSource2", (o, v) => o.TextLineRenderer.StretchMode = (StretchMode) v, o => (int) o.TextLineRenderer.StretchMode, 0);
			map.Register<TextRendererSceneObject, int>("DimensionSourceScale2", (o, v) => o.TextLineRenderer.StretchDirection = (StretchDirection) v, o => (int) o.TextLineRenderer.StretchDirection, 0);

			// These alignments position the text within the renderer's own area and are separate
			// from any screen alignment.
			map.Register<TextRendererSceneObject, HAlignment>("HAlignment", (o, v) => o.TextLineRenderer.HorizontalAlignment = v, o => o.TextLineRenderer.HorizontalAlignment, HAlignment.None);
			map.Register<TextRendererSceneObject, VAlignment>("VAlignment", (o, v) => o.TextLineRenderer.VerticalAlignment = v, o => o.TextLineRenderer.VerticalAlignment, VAlignment.None);
			map.Register<TextRendererSceneObject, int>("HAlignment2", (o, v) => o.TextLineRenderer.HorizontalAlignment = (HAlignment) v, o => (int) o.TextLineRenderer.HorizontalAlignment, default(int));
			map.Register<TextRendererSceneObject, int>("VAlignment2", (o, v) => o.TextLineRenderer.VerticalAlignment = (VAlignment) v, o => (int) o.TextLineRenderer.VerticalAlignment, default(int));
			
			// Text, Num and Format change the EditedLine rather than the renderer. The renderer
			// sees the result only when VisualTextChanged fires, and Format defaults to "{0}".
			map.Register<TextRendererSceneObject, string>("Text", (o, v) => o.EditedLine.Text = v, o => o.EditedLine.Text, default(string));
			map.Register<TextRendererSceneObject, int>("Num", (o, v) => o.EditedLine.Number = v, o => o.EditedLine.Number, 0);
			map.Register<TextRendererSceneObject, string>("Format", (o, v) => o.EditedLine.Format = v, o => o.EditedLine.Format, "{0}");
			return SceneObject.RegisterProperties(map);
		}

		
		public TextRendererSceneObject(Game game, ITextLineRenderer renderer) : base(game) {
			TextLineRenderer = renderer;
			EditedLine = new EditedLine();
			// Subscribed in the constructor, so the renderer follows the line from the first
			// change onward. Text assigned directly to the renderer is overwritten on the next
			// change to the line.
			EditedLine.VisualTextChanged += t => TextLineRenderer.Text = t;
		}


		protected override void DrawSelf(GameTime time, RenderSupport renderSupport) {
			// The size is assigned before each draw, so the text area always matches the current
			// bounding rectangle.
			TextLineRenderer.Size = BoundingRect.Size;
			TextLineRenderer.Draw(TransformModel.worldPosition, TransformModel.origin, TransformModel.worldTransform, TransformModel.worldColor, renderSupport.QuadBatch);
		}


		/// <summary>
		/// Kept for callers that set the text directly; it forwards to EditedLine.Text, so the
		/// renderer is updated through the same event.
		/// </summary>
		[System.Obsolete("Use EditedLine.Text")]
		public string Text {
			get { return EditedLine.Text; }
			set { EditedLine.Text = value; }
		}
	}
}
