/*
 * Draws a block of text through a TextBlockRenderer, laid out and sized to this object's bounding
 * rectangle on each draw. The property map forwards stretch, spacing, clipping, kerning, advance,
 * alignment, justification and text settings to that renderer, several of them under two names
 * with different value types. TextBounds measures the text against Size, while DrawSelf lays it
 * out against BoundingRect.Size.
 */
using System.Drawing;

using Evtero.Components;
using Evtero.Graphics;
using Evtero.Renderers;

namespace Evtero.Scene.V2 {
    /// <summary>
    ///     SceneObject which has text drawing support.
    /// </summary>
    public class MultilineTextRendererSceneObject : SceneObject {
        /// <summary>
        ///     TextBlockRendererer instance.
        /// </summary>
        public readonly TextBlockRenderer TextRenderer;

        /// <summary>
        ///     Default multiline text renderer scene object's property map. Put operators for properties here.
        /// </summary>
        public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

        public override PropertyMap GetPropertyMap() {
            return PropertyMap;
        }

        /// <summary>
        /// Some names are paired and reach the same renderer field. DimensionSource and
        /// DimensionSource2, DimensionSourceScale and DimensionSourceScale2, HAlignment and
        /// HAlignment2, and VAlignment and VAlignment2 accept either the enum or its int value.
        /// LineSpacing and LineSpacingF, and Spacing and SpacingF, accept int or float.
        /// </summary>
        protected static PropertyMap RegisterProperties(PropertyMap map) {
            #region DimensionSource property

            map.Register<MultilineTextRendererSceneObject, StretchMode>(
                "DimensionSource",
                (o, v) => o.TextRenderer.StretchMode = v,
                o => o.TextRenderer.StretchMode,
                StretchMode.None);

            #endregion

            #region DimensionSourceScale property

            map.Register<MultilineTextRendererSceneObject, StretchDirection>(
                "DimensionSourceScale",
                (o, v) => o.TextRenderer.StretchDirection = v,
                o => o.TextRenderer.StretchDirection,
                StretchDirection.Both);

            #endregion

            #region DimensionSource2

            map.Register<MultilineTextRendererSceneObject, int>(
                "DimensionSource2",
                (o, v) => o.TextRenderer.StretchMode = (StretchMode) v,
                o => (int) o.TextRenderer.StretchMode,
                0);

            #endregion

            #region DimensionSourceScale2 Property

            map.Register<MultilineTextRendererSceneObject, int>(
                "DimensionSourceScale2",
                (o, v) => o.TextRenderer.StretchDirection = (StretchDirection) v,
                o => (int) o.TextRenderer.StretchDirection,
                0);

            #endregion

            #region LineSpacing Property

            // The int getter truncates. A line spacing of 1.75 set through LineSpacingF reads back
            // as 1 under this name, while LineSpacingF still returns 1.75.
            map.Register<MultilineTextRendererSceneObject, int>(
                "LineSpacing",
                (o, v) => o.TextRenderer.LineSpacing = v,
                o => (int) o.TextRenderer.LineSpacing,
                0);


            #endregion 

            #region Spacing Property

            // Spacing maps to LetterSpacing, not to LineSpacing, and its int getter truncates on
            // read in the same way.
            map.Register<MultilineTextRendererSceneObject, int>(
                "Spacing",
                (o, v) => o.TextRenderer.LetterSpacing = v,
                o => (int) o.TextRenderer.LetterSpacing,
                0);

            #endregion

            #region LineSpacingF Property

            // Writes the same renderer field as the int LineSpacing entry, without rounding, so
            // fractional spacing can only be set or read exactly through this name.
            map.Register<MultilineTextRendererSceneObject, float>(
                "LineSpacingF",
                (o, v) => o.TextRenderer.LineSpacing = v,
                o => o.TextRenderer.LineSpacing,
                0.0f);
            

            #endregion 

            #region SpacingF Property

            map.Register<MultilineTextRendererSceneObject, float>(
                "SpacingF",
                (o, v) => o.TextRenderer.LetterSpacing = v,
                o => o.TextRenderer.LetterSpacing,
                0.0f);

            #endregion

            #region HorizontalClip Property

            map.Register<MultilineTextRendererSceneObject, bool>(
                "HorizontalClip",
                (o, v) => o.TextRenderer.HorizontalClip = v,
                o => o.TextRenderer.HorizontalClip,
                false);

            #endregion

            #region VerticalClip Property

            map.Register<MultilineTextRendererSceneObject, bool>(
                "VerticalClip",
                (o, v) => o.TextRenderer.VerticalClip = v,
                o => o.TextRenderer.VerticalClip,
                false);

            #endregion

            #region UseKerning Property

            map.Register<MultilineTextRendererSceneObject, bool>(
                "UseKerning",
                (o, v) => o.TextRenderer.UseKerning = v,
                o => o.TextRenderer.UseKerning,
                false);

            #endregion

            #region UseAdvance Property

            map.Register<MultilineTextRendererSceneObject, bool>(
                "UseAdvance",
                (o, v) => o.TextRenderer.UseAdvance = v,
                o => o.TextRenderer.UseAdvance,
                false);

            #endregion

            #region HAlignment Property

            // The enum-typed alignment entries default to None, while their int twins below
            // default to 0.
            map.Register<MultilineTextRendererSceneObject, HAlignment>(
                "HAlignment",
                (o, v) => o.TextRenderer.HorizontalAlignment = v,
                o => o.TextRenderer.HorizontalAlignment,
                HAlignment.None);

            #endregion

            #region VAlignment Property

            map.Register<MultilineTextRendererSceneObject, VAlignment>(
                "VAlignment",
                (o, v) => o.TextRenderer.VerticalAlignment = v,
                o => o.TextRenderer.VerticalAlignment,
                VAlignment.None);

            #endregion

            #region HAlignment2 Property

            map.Register<MultilineTextRendererSceneObject, int>(
                "HAlignment2",
                (o, v) => o.TextRenderer.HorizontalAlignment = (HAlignment) v,
                o => (int) o.TextRenderer.HorizontalAlignment,
                0);

            #endregion

            #region VAlignment2 Property

            map.Register<MultilineTextRendererSceneObject, int>(
                "VAlignment2",
                (o, v) => o.TextRenderer.VerticalAlignment = (VAlignment) v,
                o => (int) o.TextRenderer.VerticalAlignment,
                0);

            #endregion

            #region VerticalJustify Property

            map.Register<MultilineTextRendererSceneObject, bool>(
                "VerticalJustify",
                (o, v) => o.TextRenderer.VerticalJustify = v,
                o => o.TextRenderer.VerticalJustify,
                false);

            #endregion

            #region Text Property

            // Goes through the Text property, which forwards the value to the renderer; the
            // default is null.
            map.Register<MultilineTextRendererSceneObject, string>(
                "Text",
                (o, v) => o.Text = v,
                o => o.Text,
                null);

            #endregion

            // The text renderer entries are registered first, then SceneObject's base properties
            // are added.
            return SceneObject.RegisterProperties(map);
        }

        /// <summary>
        ///     Constructs new text renderer scene object.
        /// </summary>
        /// <param name="game">Game which will update and render this object.</param>
        public MultilineTextRendererSceneObject(Game game)
            : base(game) {
            // Must exist before any property-map setter runs, because every entry above
            // dereferences TextRenderer.
            TextRenderer = new TextBlockRenderer();
        }

        /// <summary>
        ///     Gets or sets displayed text.
        /// </summary>
        public string Text {
            get {
                return TextRenderer.Text;
            }
            set {
                TextRenderer.Text = value;
            }
        }

        /// <summary>
        ///     Gets calculated text bounds.
        /// </summary>
        public SizeF TextBounds {
            // Has a side effect: it overwrites the renderer's FormatBounds with Size before
            // reading the measured bounds. That value stays until the next DrawSelf resets it to
            // BoundingRect.Size.
            get {
                TextRenderer.FormatBounds = Size;
                return TextRenderer.TextBounds;
            }
        }

        /// <summary>
        /// FormatBounds and Size are refreshed from BoundingRect on every draw, so neither a bounds
        /// change nor an earlier TextBounds read leaves stale layout bounds for drawing. The text
        /// is then drawn into the shared quad batch with the world position, origin, transform and
        /// color.
        /// </summary>
        protected override void DrawSelf(GameTime time, RenderSupport renderSupport) {
            TextRenderer.FormatBounds = BoundingRect.Size;
            TextRenderer.Size = BoundingRect.Size;
            TextRenderer.Draw(
                TransformModel.worldPosition,
                TransformModel.origin,
                TransformModel.worldTransform,
                TransformModel.worldColor,
                renderSupport.QuadBatch);
        }
    }
}
