using Evtero.Utils;

namespace Evtero.Graphics
{
	/// <summary>
	/// One frame of a <see cref="TextureSheet"/>: a region of a texture.
	/// </summary>
	public struct TextureFrame
	{
		public Texture2D Texture;
		public Rectangle SourceRectangle;
	}

	/// <summary>
	/// Frames that may each lie on a different texture. The sheet holds a reference on every
	/// frame's texture until it is disposed.
	/// </summary>
	public class TextureSheet : DisposableResource
	{
		public readonly TextureFrame[] FrameArray;

		public TextureSheet(TextureFrame[] frameArray)
		{
			FrameArray = frameArray;
			for (int i = 0; i < frameArray.Length; i++)
				frameArray[i].Texture.AddReference();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				for (int i = 0; i < FrameArray.Length; i++)
					FrameArray[i].Texture.Release();
			base.Dispose(disposing);
		}
	}
}
