/*
 * Draws a nine-patch frame stretched to Size as a three-by-three grid of quads. The corner parts
 * keep their source size unless the box is too small, and the middle row and column take up the
 * rest. Alignment is applied by moving the origin. All nine quads share the same position and
 * transform, and each one is placed by shifting its own origin left and up by the parts before it
 * in its row and column.
 */
using Evtero.Graphics;
using Evtero.Graphics.Batching;

namespace Evtero.Renderers
{
	public class NinePatchRenderer : AbstractSpriteRenderer
	{
		public override void Draw(Vector2D position, Vector2D origin,
			Matrix2D transform, Color color, IQuadBatch quadBatch)
		{
			if (SpriteFrameSheet == null)
				return;
			// The cast requires the sheet's frame at Frame to be a NinePatchFrame; any other frame
			// type throws InvalidCastException.
			var frame = (NinePatchFrame)SpriteFrameSheet.FrameArray[Frame];

			switch (VerticalAlignment)
			{
				case VAlignment.Top:
					origin.Y = 0;
					break;
				case VAlignment.Center:
					// The shift halves with integer truncation, so a height of 7 gives 3.
					origin.Y = Size.Height>>1;
					break;
				case VAlignment.Bottom:
					origin.Y = Size.Height;
					break;
			}
			switch (HorizontalAlignment)
			{
				case HAlignment.Left:
					origin.X = 0;
					break;
				case HAlignment.Center:
					origin.X = Size.Width>>1;
					break;
				case HAlignment.Right:
					origin.X = Size.Width;
					break;
			}

			// The drawable width is Size minus the frame's Width plus its SourceWidth. For
			// example, Size 100, Width 40 and SourceWidth 36 give 96. A width or height of zero or
			// less draws nothing.
			int wDimension = Size.Width - frame.Width + frame.SourceWidth;
			if (wDimension <= 0)
				return;
			int hDimension = Size.Height - frame.Height + frame.SourceHeight;
			if (hDimension <= 0)
				return;

			// Subtracting the frame offset shifts the whole grid by that offset.
			origin.X -= frame.Offset.X;
			origin.Y -= frame.Offset.Y;

			float lw = frame.LeftPartWidth;
			float rw = frame.RightPartWidth;
			float th = frame.TopPartHeight;
			float bh = frame.BottomPartHeight;
			float lw_shrink = 0f;
			float th_shrink = 0f;
			// If the side parts don't fit, both shrink by the same ratio and the middle gets zero:
			// width 30 with parts 20 and 20 gives scale 0.75, so the parts become 15 and 15.
			// Otherwise the middle takes the leftover, for example 96 - 20 - 20 = 56. Heights
			// follow the same rule.
			if (lw + rw > wDimension)
			{
				float scale = wDimension/(lw + rw);
				lw *= scale;
				rw *= scale;
			}
			else
			{
				lw_shrink = wDimension - lw - rw;
			}
			if (th + bh > hDimension)
			{
				float scale = hDimension/(th + bh);
				th *= scale;
				bh *= scale;
			}
			else
			{
				th_shrink = hDimension - th - bh;
			}

			var rect = new RectangleF(position.X, position.Y, lw, th);
			var o = origin;
				
			// Nine quads are reserved. Nu1..Nu4 and Nv1..Nv4 are the column and row edges in
			// texture space.
			quadBatch.BeginBatch(SpriteFrameSheet.Texture, 9);
			quadBatch.AddQuad(rect, frame.Nu1, frame.Nv1, frame.Nu2, frame.Nv2, o, transform, color);
				
			// rect keeps X and Y at position and only its size changes, so each row reuses the
			// height set for its first quad.
			rect.Width = lw_shrink;
			o.X = origin.X - lw;
			quadBatch.AddQuad(rect, frame.Nu2, frame.Nv1, frame.Nu3, frame.Nv2, o, transform, color);
				
			rect.Width = rw;
			o.X = origin.X - lw - lw_shrink;
			quadBatch.AddQuad(rect, frame.Nu3, frame.Nv1, frame.Nu4, frame.Nv2, o, transform, color);
				
			rect.Width = lw;
			rect.Height = th_shrink;
			o.X = origin.X;
			o.Y = origin.Y - th;
			quadBatch.AddQuad(rect, frame.Nu1, frame.Nv2, frame.Nu2, frame.Nv3, o, transform, color);
				
			rect.Width = lw_shrink;
			o.X = origin.X - lw;
			quadBatch.AddQuad(rect, frame.Nu2, frame.Nv2, frame.Nu3, frame.Nv3, o, transform, color);
				
			rect.Width = rw;
			o.X = origin.X - lw - lw_shrink;
			quadBatch.AddQuad(rect, frame.Nu3, frame.Nv2, frame.Nu4, frame.Nv3, o, transform, color);
				
			rect.Width = lw;
			rect.Height = bh;
			o.X = origin.X;
			o.Y = origin.Y - th - th_shrink;
			quadBatch.AddQuad(rect, frame.Nu1, frame.Nv3, frame.Nu2, frame.Nv4, o, transform, color);
				
			rect.Width = lw_shrink;
			o.X = origin.X - lw;
			quadBatch.AddQuad(rect, frame.Nu2, frame.Nv3, frame.Nu3, frame.Nv4, o, transform, color);
				
			rect.Width = rw;
			o.X = origin.X - lw - lw_shrink;
			quadBatch.AddQuad(rect, frame.Nu3, frame.Nv3, frame.Nu4, frame.Nv4, o, transform, color);
		}
	}
}
