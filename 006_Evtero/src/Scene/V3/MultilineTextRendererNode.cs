/*
 * Exposes a text block renderer's layout and appearance settings as named properties and draws its
 * text with the node's world transform into the shared quad batch. Enum settings travel through
 * the property map as integers and are cast back and forth. Spacing values can be set either as
 * integers or as floats. Both forms write the same renderer field, so whichever is applied last
 * wins. The renderer is created once per node and is never replaced.
 */
using Evtero.Components;
using Evtero.Graphics;
using Evtero.Renderers;
using Evtero.Utils;

namespace Evtero.Scene.V3
{
	public class MultilineTextRendererNode : AbstractNode
	{
		/// <summary>
		/// Subclasses only swap its glyph map; the renderer object itself is fixed when the node is
		/// constructed.
		/// </summary>
		public readonly TextBlockRenderer TextRenderer;

		public override PropertyMap GetPropertyMap()
		{
			return PropertyMap;
		}

		public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

		protected static PropertyMap RegisterProperties(PropertyMap map)
		{
			// The integer is cast to the enum without a range check. Any int is accepted,
			// including values that match no named member.
			map.Register<MultilineTextRendererNode, int>("StretchMode", delegate(MultilineTextRendererNode o, int v)
			{
				o.TextRenderer.StretchMode = (StretchMode)v;
			}, (MultilineTextRendererNode o) => (int)o.TextRenderer.StretchMode, 0);
			map.Register<MultilineTextRendererNode, int>("StretchDirection", delegate(MultilineTextRendererNode o, int v)
			{
				o.TextRenderer.StretchDirection = (StretchDirection)v;
			}, (MultilineTextRendererNode o) => (int)o.TextRenderer.StretchDirection, 0);
			// This is the integer form of line spacing. Reading it truncates the stored float
			// toward zero. For example, after LineSpacingF is set to 2.7, LineSpacing reads back
			// as 2.
			map.Register<MultilineTextRendererNode, int>("LineSpacing", delegate(MultilineTextRendererNode o, int v)
			{
				o.TextRenderer.LineSpacing = (float)v;
			}, (MultilineTextRendererNode o) => (int)o.TextRenderer.LineSpacing, 0);
			// The property name Spacing maps to the renderer's LetterSpacing, and its getter
			// truncates the same way as LineSpacing.
			map.Register<MultilineTextRendererNode, int>("Spacing", delegate(MultilineTextRendererNode o, int v)
			{
				o.TextRenderer.LetterSpacing = (float)v;
			}, (MultilineTextRendererNode o) => (int)o.TextRenderer.LetterSpacing, 0);
			// The float forms give fractional spacing and read back without truncation.
			map.Register<MultilineTextRendererNode, float>("LineSpacingF", delegate(MultilineTextRendererNode o, float v)
			{
				o.TextRenderer.LineSpacing = v;
			}, (MultilineTextRendererNode o) => o.TextRenderer.LineSpacing, 0f);
			map.Register<MultilineTextRendererNode, float>("SpacingF", delegate(MultilineTextRendererNode o, float v)
			{
				o.TextRenderer.LetterSpacing = v;
			}, (MultilineTextRendererNode o) => o.TextRenderer.LetterSpacing, 0f);
			map.Register<MultilineTextRendererNode, bool>("HorizontalClip", delegate(MultilineTextRendererNode o, bool v)
			{
				o.TextRenderer.HorizontalClip = v;
			}, (MultilineTextRendererNode o) => o.TextRenderer.HorizontalClip, false);
			map.Register<MultilineTextRendererNode, bool>("VerticalClip", delegate(MultilineTextRendererNode o, bool v)
			{
				o.TextRenderer.VerticalClip = v;
			}, (MultilineTextRendererNode o) => o.TextRenderer.VerticalClip, false);
			map.Register<MultilineTextRendererNode, bool>("UseKerning", delegate(MultilineTextRendererNode o, bool v)
			{
				o.TextRenderer.UseKerning = v;
			}, (MultilineTextRendererNode o) => o.TextRenderer.UseKerning, false);
			map.Register<MultilineTextRendererNode, bool>("UseAdvance", delegate(MultilineTextRendererNode o, bool v)
			{
				o.TextRenderer.UseAdvance = v;
			}, (MultilineTextRendererNode o) => o.TextRenderer.UseAdvance, false);
			map.Register<MultilineTextRendererNode, int>("HAlignment", delegate(MultilineTextRendererNode o, int v)
			{
				o.TextRenderer.HorizontalAlignment = (HAlignment)v;
			}, (MultilineTextRendererNode o) => (int)o.TextRenderer.HorizontalAlignment, 0);
			map.Register<MultilineTextRendererNode, int>("VAlignment", delegate(MultilineTextRendererNode o, int v)
			{
				o.TextRenderer.VerticalAlignment = (VAlignment)v;
			}, (MultilineTextRendererNode o) => (int)o.TextRenderer.VerticalAlignment, 0);
			map.Register<MultilineTextRendererNode, bool>("VerticalJustify", delegate(MultilineTextRendererNode o, bool v)
			{
				o.TextRenderer.VerticalJustify = v;
			}, (MultilineTextRendererNode o) => o.TextRenderer.VerticalJustify, false);
			// The registered trailing value is an empty string, unlike the name properties in the
			// other nodes, which pass none.
			map.Register<MultilineTextRendererNode, string>("Text", delegate(MultilineTextRendererNode o, string v)
			{
				o.TextRenderer.Text = v;
			}, (MultilineTextRendererNode o) => o.TextRenderer.Text, string.Empty);
			// FormatBounds and Size are separate renderer fields that both take a Size value.
			map.Register<MultilineTextRendererNode, Size>("FormatBounds", delegate(MultilineTextRendererNode o, Size v)
			{
				o.TextRenderer.FormatBounds = v;
			}, (MultilineTextRendererNode o) => o.TextRenderer.FormatBounds, default(Size));
			map.Register<MultilineTextRendererNode, Size>("Size", delegate(MultilineTextRendererNode o, Size v)
			{
				o.TextRenderer.Size = v;
			}, (MultilineTextRendererNode o) => o.TextRenderer.Size, default(Size));
			return AbstractNode.RegisterProperties(map);
		}

		public MultilineTextRendererNode(Game game) : base(game)
		{
			TextRenderer = new TextBlockRenderer();
		}

		public override void Draw(GameTime time, RenderSupport renderSupport)
		{
			// The quad batch is shared through RenderSupport, so this call only adds to it. No
			// base Draw call is made.
			TextRenderer.Draw(TransformModel.worldPosition, TransformModel.origin, TransformModel.worldTransform, TransformModel.worldColor, renderSupport.QuadBatch);
		}
	}
}
