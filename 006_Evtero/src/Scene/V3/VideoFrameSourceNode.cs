/*
 * A video frame node that shows a frame picked by index from a VideoDecoderFrameSource rather than
 * a playing stream. Each Update fetches the frame numbered Frame, stores it as VideoFrame and
 * pushes its texture through a VideoFrameTextureSource, which is exposed as TextureSource.
 */
using Evtero.Components;
using Evtero.Graphics;
using Evtero.Models;
using Evtero.Video;

namespace Evtero.Scene.V3
{
	public class VideoFrameSourceNode : VideoFrameNode, ITextureSourceHolder
	{
		public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

		private readonly VideoFrameTextureSource _frameTextureSource;

		private VideoDecoderFrameSource _videoFrameSource;

		public int Frame;

		public override PropertyMap GetPropertyMap() { return PropertyMap; }

		protected static PropertyMap RegisterProperties(PropertyMap map)
		{
			map.Register<VideoFrameSourceNode, int>("Frame", (o, v) => o.Frame = v, o => o.Frame);
			return TextureRendererNode.RegisterProperties(map);
		}

		public VideoFrameSourceNode(Game game)
			: base(game)
		{
			_frameTextureSource = new VideoFrameTextureSource();
		}

		public VideoDecoderFrameSource VideoFrameSource
		{
			get { return _videoFrameSource; }
			set
			{
				// Reassigning the same source does nothing, and setting null keeps the previous
				// VideoDescription.
				if (!ReferenceEquals(_videoFrameSource, value))
				{
					_videoFrameSource = value;

					if (_videoFrameSource != null)
					{
						VideoDescription = _videoFrameSource.Description;
					}
				}
			}
		}

		public override void Update(GameTime time, TransformModel transformModel, AbstractModel[] customModels)
		{
			base.Update(time, transformModel, customModels);

			// With no source, VideoFrame becomes null, and texture listeners receive a null
			// texture.
			VideoFrame = _videoFrameSource != null ? _videoFrameSource.GetFrame(Frame) : null;

			_frameTextureSource.SetFrame(VideoFrame);
		}


		public ITextureSource TextureSource
		{
			get { return _frameTextureSource; }
		}
	}
}
