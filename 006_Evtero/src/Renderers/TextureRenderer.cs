/*
 * Draws a texture, or its SourceFrame rectangle, inside a Size box as one quad. Alignment moves
 * the origin; stretching scales the transform and divides the origin by the same factor.
 * SourceOffset and SourceDimension read and write the position and extent parts of SourceFrame.
 */
using Evtero.Graphics;
using Evtero.Graphics.Batching;

namespace Evtero.Renderers
{
	public class TextureRenderer
	{
		public Texture2D Texture;
		public VAlignment VerticalAlignment;
		public HAlignment HorizontalAlignment;
		public StretchMode StretchMode;
		public StretchDirection StretchDirection;
		public Size Size;
		public Rectangle SourceFrame;

		public Vector2D SourceOffset
		{
			get
			{
				return new Vector2D(SourceFrame.X, SourceFrame.Y);
			}
			set
			{
				// The cast truncates toward zero, so 3.7 becomes 3.
				SourceFrame.X = (int) value.X;
				SourceFrame.Y = (int) value.Y;
			}
		}

		public Size SourceDimension
		{
			get
			{
				return new Size(SourceFrame.Width, SourceFrame.Height);
			}
			set
			{
				SourceFrame.Width = value.Width;
				SourceFrame.Height = value.Height;
			}
		}

		public void Draw(Vector2D position, Vector2D origin,
			Matrix2D transform, Color color, IQuadBatch quadBatch)
		{
			if (Texture == null)
				return;
			Rectangle f = SourceFrame;
			// When SourceFrame reports IsZero, the whole texture is used as the frame.
			if (f.IsZero)
			{
				f.X = 0;
				f.Y = 0;
				f.Width = Texture.Width;
				f.Height = Texture.Height;
			}

			switch (StretchMode)
			{
				case StretchMode.None:
					switch (VerticalAlignment)
					{
						case VAlignment.Center:
							// The spare space is Size minus the frame, halved by the shift for
							// Center. For example, box 64 and frame 32 give origin.Y -= 16. A
							// frame larger than the box gives negative spare space.
							origin.Y -= (Size.Height - f.Height) >> 1;
							break;
						case VAlignment.Bottom:
							origin.Y -= Size.Height - f.Height;
							break;
					}
					switch (HorizontalAlignment)
					{
						case HAlignment.Center:
							origin.X -= (Size.Width - f.Width) >> 1;
							break;
						case HAlignment.Right:
							origin.X -= Size.Width - f.Width;
							break;
					}
					break;
				case StretchMode.Fit:
				case StretchMode.Pan:
					// The float casts avoid integer division, so 100 / 64 gives 1.5625 rather than
					// 1.
					float xs = (float)Size.Width / (float)f.Width;
					float ys = (float)Size.Height / (float)f.Height;
					// Fit takes the smaller ratio so the whole frame fits, and Pan the larger so
					// the box is covered. Direction then clamps the result at 1.
					float s = StretchMode == StretchMode.Fit
						? xs < ys ? xs : ys
						: xs > ys ? xs : ys;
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
							origin.X -= (Size.Width - (int) (f.Width*s)) >> 1;
							break;
						case HAlignment.Right:
							origin.X -= Size.Width - (int) (f.Width*s);
							break;
					}
					switch (VerticalAlignment)
					{
						case VAlignment.Center:
							origin.Y -= (Size.Height - (int) (f.Height*s)) >> 1;
							break;
						case VAlignment.Bottom:
							origin.Y -= Size.Height - (int) (f.Height*s);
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
					// Fill scales each axis independently. For example, a 100×50 box over a 50×50
					// frame gives 2 and 1.
					float xs2 = (float)Size.Width / (float)f.Width;
					float ys2 = (float)Size.Height / (float)f.Height;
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
							origin.X -= (Size.Width - (int) (f.Width*xs2)) >> 1;
							break;
						case HAlignment.Right:
							origin.X -= Size.Width - (int) (f.Width*xs2);
							break;
					}
					switch (VerticalAlignment)
					{
						case VAlignment.Center:
							origin.Y -= (Size.Height - (int) (f.Height*ys2)) >> 1;
							break;
						case VAlignment.Bottom:
							origin.Y -= Size.Height - (int) (f.Height*ys2);
							break;
					}
					origin.X = origin.X / xs2;
					origin.Y = origin.Y / ys2;
					Matrix2D.Scale(ref transform, xs2, ys2);
					break;
			}

			quadBatch.BeginBatch(Texture, 1);
			// The destination is the frame size at position, the scaled transform stretches it to
			// the box, and f selects the source texels.
			quadBatch.AddTexture(Texture, 
				new RectangleF
				{
					X = position.X,
					Y = position.Y,
					Width = f.Width,
					Height = f.Height
				},
				f, origin, transform, color);
		}
	}
}
