using System;
using Evtero.Graphics;
using Evtero.Video;

namespace Evtero.Scene.V3
{
	public class VideoFrameTextureSource : ITextureSource
	{
		public event Action<Texture2D> TextureReady;

		public void SetFrame(VideoFrame frame)
		{
			if (TextureReady != null)
			{
				// A null frame is passed on as a null texture, so handlers may receive null.
				TextureReady(frame != null ? frame.FrameTexture : null);
			}
		}
	}
}
