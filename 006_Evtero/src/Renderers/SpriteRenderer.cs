/*
 * Draws one sprite-sheet frame inside a Size box as a single quad, without moving position.
 * Alignment pulls the origin back by the spare space, and stretching scales the transform. Because
 * the transform is scaled, the origin is divided by the same factor so the alignment offsets still
 * come out in box units.
 */
using System.Diagnostics;
using Evtero.Dev;
using Evtero.Graphics;
using Evtero.Graphics.Batching;

namespace Evtero.Renderers
{
	public class SpriteRenderer : AbstractSpriteRenderer
	{
		public StretchMode StretchMode;
		public StretchDirection StretchDirection;

		public override void Draw(Vector2D position, Vector2D origin,
			Matrix2D transform, Color color, IQuadBatch quadBatch)
		{
			if (SpriteFrameSheet == null)
				return;
			var frame = SpriteFrameSheet.FrameArray[Frame];

			switch (StretchMode)
			{
				// None keeps the frame at its own size. For example, box 100, frame 60 and Center
				// give origin.X -= 20, and a frame larger than the box moves the origin the other
				// way.
				case StretchMode.None:
					switch (VerticalAlignment)
					{
						case VAlignment.Center:
							origin.Y -= (Size.Height - frame.Height) >> 1;
							break;
						case VAlignment.Bottom:
							origin.Y -= Size.Height - frame.Height;
							break;
					}
					switch (HorizontalAlignment)
					{
						case HAlignment.Center:
							origin.X -= (Size.Width - frame.Width) >> 1;
							break;
						case HAlignment.Right:
							origin.X -= Size.Width - frame.Width;
							break;
					}
					break;
				case StretchMode.Fit:
				case StretchMode.Pan:
					// Fit takes the smaller axis ratio and Pan the larger. A box of 100×50 over a
					// 50×50 frame gives xs 2 and ys 1, so Fit is 1 and Pan is 2.
					float xs = Size.Width*frame.InverseWidth;
					float ys = Size.Height*frame.InverseHeight;
					float s = StretchMode == StretchMode.Fit
						? xs < ys ? xs : ys
						: xs > ys ? xs : ys;
					// DownOnly clamps the scale to at most 1 and UpOnly to at least 1; other
					// directions keep it.
					switch (StretchDirection)
					{
						case StretchDirection.DownOnly:
							if (s > 1)
								s = 1;
							break;
						case StretchDirection.UpOnly:
							if (s < 1)
								s = 1;
							break;
					}
					switch (HorizontalAlignment)
					{
						case HAlignment.Center:
							// The spare space uses the scaled frame size truncated to int. With s
							// 2, a 50-wide frame in a 100 box leaves 0 for Center.
							origin.X -= (Size.Width - (int) (frame.Width*s)) >> 1;
							break;
						case HAlignment.Right:
							origin.X -= Size.Width - (int) (frame.Width*s);
							break;
					}
					switch (VerticalAlignment)
					{
						case VAlignment.Center:
							origin.Y -= (Size.Height - (int) (frame.Height*s)) >> 1;
							break;
						case VAlignment.Bottom:
							origin.Y -= Size.Height - (int) (frame.Height*s);
							break;
					}
					// Dividing by s pairs with scaling the transform by s: an origin of 20 with s
					// 2 becomes 10.
					float inverseS = 1f/s;
					origin.X *= inverseS;
					origin.Y *= inverseS;
					Matrix2D.Scale(ref transform, s, s);
					break;
				case StretchMode.Fill:
					// Fill scales each axis on its own, so the frame is stretched out of
					// proportion to the box. Direction clamping is also applied per axis.
					float xs2 = Size.Width*frame.InverseWidth;
					float ys2 = Size.Height*frame.InverseHeight;
					switch (StretchDirection)
					{
						case StretchDirection.DownOnly:
							if (xs2 > 1)
								xs2 = 1;
							if (ys2 > 1)
								ys2 = 1;
							break;
						case StretchDirection.UpOnly:
							if (xs2 < 1)
								xs2 = 1;
							if (ys2 < 1)
								ys2 = 1;
							break;
					}
					switch (HorizontalAlignment)
					{
						case HAlignment.Center:
							origin.X -= (Size.Width - (int) (frame.Width*xs2)) >> 1;
							break;
						case HAlignment.Right:
							origin.X -= Size.Width - (int) (frame.Width*xs2);
							break;
					}
					switch (VerticalAlignment)
					{
						case VAlignment.Center:
							origin.Y -= (Size.Height - (int) (frame.Height*ys2)) >> 1;
							break;
						case VAlignment.Bottom:
							origin.Y -= Size.Height - (int) (frame.Height*ys2);
							break;
					}
					// The per-axis division matches the per-axis scale applied to the transform.
					origin.X = origin.X / xs2;
					origin.Y = origin.Y / ys2;
					Matrix2D.Scale(ref transform, xs2, ys2);
					break;
			}

			// One quad is reserved for the sprite.
			quadBatch.BeginBatch(SpriteFrameSheet.Texture, 1);
			quadBatch.AddSprite(frame, position, origin, transform, color);
		}

		[Conditional("DEBUG")]
		static void CheckTransform(Vector2D position, Vector2D origin,
			Matrix2D transform, Size bounds, RenderSupport renderSupport)
		{
			if (DebugOptions.MarkTransformedSprites && !transform.Equals(Matrix2D.Identity))
			{
				TextureManager textureManager = renderSupport.TextureManager;
				Texture2D t = textureManager.GetResource(new TextureDescription
				{
					Color = new Color(255, 0, 255, 16),
					Size = new Size(1, 1),
					Premultiplied = true
				});
				var r = new RectangleF(position.X, position.Y, bounds.Width, bounds.Height);
				IQuadBatch quadBatch = renderSupport.QuadBatch;
				quadBatch.BeginBatch(t, 1);
				quadBatch.AddTexture(t, r, Rectangle.Empty, origin, transform, Color.White);
			}
		}
	}
}
