using Evtero.Graphics;
using Evtero.Graphics.Batching;

namespace Evtero.Renderers
{
	/// <summary>
	/// Fills Size with copies of the frame's source region. Offset shifts the pattern, so changing
	/// it scrolls the tiles; tiles crossing the edges are cut.
	/// </summary>
	public class TileRenderer : AbstractSpriteRenderer
	{
		public Vector2D Offset;

		public override void Draw(Vector2D position, Vector2D origin,
			Matrix2D transform, Color color, IQuadBatch quadBatch)
		{
			if (SpriteFrameSheet == null)
				return;
			var frame = SpriteFrameSheet.FrameArray[Frame];
			int width = frame.SourceWidth;
			int height = frame.SourceHeight;
			if (width <= 0 || height <= 0 || Size.Width <= 0 || Size.Height <= 0)
				return;

			float startX = -(Offset.X % width);
			if (startX > 0)
				startX -= width;
			float startY = -(Offset.Y % height);
			if (startY > 0)
				startY -= height;

			int columns = (int)((Size.Width - startX + width - 1) / width);
			int rows = (int)((Size.Height - startY + height - 1) / height);
			quadBatch.BeginBatch(SpriteFrameSheet.Texture, columns * rows);

			float du = (frame.U2 - frame.U1) / width;
			float dv = (frame.V2 - frame.V1) / height;
			var destRect = new RectangleF(position.X, position.Y, 0, 0);
			for (int row = 0; row < rows; row++)
			{
				float y = startY + row * height;
				float y1 = y < 0 ? 0 : y;
				float y2 = y + height > Size.Height ? Size.Height : y + height;
				for (int column = 0; column < columns; column++)
				{
					float x = startX + column * width;
					float x1 = x < 0 ? 0 : x;
					float x2 = x + width > Size.Width ? Size.Width : x + width;
					destRect.Width = x2 - x1;
					destRect.Height = y2 - y1;
					quadBatch.AddQuad(destRect,
						frame.U1 + (x1 - x) * du, frame.V1 + (y1 - y) * dv,
						frame.U1 + (x2 - x) * du, frame.V1 + (y2 - y) * dv,
						new Vector2D(origin.X - x1, origin.Y - y1), transform, color);
				}
			}
		}
	}
}
