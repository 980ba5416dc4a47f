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
				// A null frame is passed on as is; FrameTexture is read without a null check, so
				// handlers rely on frame being non-null.
				TextureReady(frame.FrameTexture);
			}
		}
	}
}
