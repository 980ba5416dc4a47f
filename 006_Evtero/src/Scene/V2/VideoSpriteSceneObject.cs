/*
 * Plays a named video asset. Initialization opens the asset's stream, asks the game's
 * IVideoDecoderProvider for a decoder, wraps the decoder in a VideoDecoderFrameSource and assigns
 * it to the inherited VideoFrameSource. If the name is empty, the stream is null or the decoder is
 * null, the chain stops without a frame source. Deinitialization disposes the source it created.
 */
namespace Evtero.Scene.V2
{
	using System;
	using Evtero.Components;
	using Evtero.Content;
	using Evtero.Media;
	using Evtero.Scene.V2;
	using Evtero.Video;
	using Evtero.Utils;

	public class VideoSpriteSceneObject : VideoFrameSourceSceneObject
	{
		public readonly IContentManager ContentManager;

		public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

		public override PropertyMap GetPropertyMap()
		{
			return PropertyMap;
		}

		protected static PropertyMap RegisterProperties(PropertyMap map)
		{
			map.Register<VideoSpriteSceneObject, string>(
				name: "VideoName",
				setter: (o, v) => o.VideoName = v,
				getter: (o) => o.VideoName
			);
			return VideoFrameSourceSceneObject.RegisterProperties(map);
		}

		public VideoSpriteSceneObject(Game game, IContentManager manager) : base(game)
		{
			ContentManager = manager;
		}

		public string VideoName;

		/// <summary>
		/// This field keeps the source this class created so it can be disposed here.
		/// VideoFrameSource itself is the inherited slot the base reads.
		/// </summary>
		private VideoDecoderFrameSource _videoFrameSource;

		protected override void OnInitialize()
		{
			base.OnInitialize();
			if (!String.IsNullOrEmpty(VideoName))
			{
				var stream = ContentManager.OpenStream(VideoName);
				if (stream != null)
				{
					IVideoDecoderProvider provider = Game.MediaProviders.GetProvider<IVideoDecoderProvider>();
					var videoDecoder = provider.GetVideoDecoder(stream);
					if (videoDecoder != null)
					{
						_videoFrameSource = new VideoDecoderFrameSource(GraphicsDevice, videoDecoder);
						this.VideoFrameSource = _videoFrameSource;
					}
				}
			}
		}

		protected override void OnDeinitialize()
		{
			// The frame source is disposed before base deinitialization runs.
			if (_videoFrameSource != null)
			{
				_videoFrameSource.Dispose();
			}
			base.OnDeinitialize();
		}
	}
}
