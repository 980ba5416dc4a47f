/*
 * Draws a stripe over a text object, either as a run of underscores matching the text's scaled
 * width or as a nine-patch stretched and rotated along the diagonal of the text box.
 */
using Evtero.Scene.V2;
using System.Text;
using System.Linq;

namespace SOLMETOR.Core.Extensions
{
    public static class TextExtension
    {
        public static void StripeText(this TextRendererSceneObject text, TextRendererSceneObject stripe)
        {
            var textAbsWidth = text.TextLineRenderer.TextBounds.Width * text.TransformModel.Scale.X;

            // One underscore is measured first, so the count is the text width over one glyph: 300
            // wide over 12 gives 25. Math.Round rounds halves to even, so 12.5 gives 12.
            stripe.Text = "_";
            var stripeAbsWidth = stripe.TextLineRenderer.TextBounds.Width * stripe.TransformModel.Scale.X;
            var stripeCnт = (int)System.Math.Round(textAbsWidth / stripeAbsWidth);
            var sb = new StringBuilder(stripeCnт);
            for (var i = 0; i < stripeCnт; i++)
            {
                sb.Append("_");
            }

            stripe.Text = sb.ToString();
        }

        public static void StripeText9(this TextRendererSceneObject text, NinePatchSceneObject stripe)
        {
            stripe.TransformModel.Color = new Evtero.Color(255, 255, 255, 255);
            var textAbsWidth = System.Math.Abs(text.TextLineRenderer.TextBounds.Width) * text.TransformModel.Scale.X;
            // The height is divided by 1.5 first: 60 becomes 40, and with width 300 the size is
            // sqrt(90000+1600), about 302.65, cut to 302.
            var textAbsHeight = System.Math.Abs(text.TextLineRenderer.TextBounds.Height) * text.TransformModel.Scale.Y / 1.5f;
            stripe.Size =
                new Evtero.Size(
                    (int)
                    System.Math.Sqrt(System.Math.Pow(textAbsWidth, 2) + System.Math.Pow(textAbsHeight, 2)),
                    stripe.Size.Height);

            // The size is already set by this point; for a near-zero width only the angle is
            // reset, avoiding a division by that width.
            if (System.Math.Abs(textAbsWidth) < 0.01)
            {
                stripe.TransformModel.Angle = 0f;
                return;
            }

            // The angle is atan(height/width) in degrees, negated; for example, 40/300 gives about
            // -7.6. Any ratio gives an angle between 0 and -90.
            stripe.TransformModel.Angle = -180f * (float)(System.Math.Atan((textAbsHeight / textAbsWidth)) / System.Math.PI);
        }
    }
}
