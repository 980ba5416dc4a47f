/*
 * Computes where content of extent bounds starts inside a box of extent size; Left, Top and any
 * other value leave that axis at zero.
 */
namespace Evtero.Renderers
{
	public static class Alignment
	{
		public static Vector2D CalculateOffset(HAlignment hAlignment, VAlignment vAlignment, SizeF size, SizeF bounds)
		{
			var offset = Vector2D.Zero;
			switch (hAlignment)
			{
				case HAlignment.Center:
					// Example: box width 100 and content width 40 give 30.
					offset.X = (size.Width - bounds.Width) * 0.5f;
					break;
				case HAlignment.Right:
					offset.X = size.Width - bounds.Width;
					break;
			}
			switch (vAlignment)
			{
				case VAlignment.Center:
					offset.Y = (size.Height - bounds.Height) * 0.5f;
					break;
				case VAlignment.Bottom:
					offset.Y = size.Height - bounds.Height;
					break;
			}
			return offset;
		}
	}
}
