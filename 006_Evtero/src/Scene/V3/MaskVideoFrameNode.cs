/*
 * Drives a mask model's texture from a decoded video. During initialization the named content is
 * opened as a stream and handed to the game's video decoder provider. The resulting decoder is
 * wrapped in a frame source tied to the graphics device. Each Update asks that source for the
 * frame numbered Frame and, when one comes back, uses its texture as the mask. Deinitialization
 * disposes the frame source, so the node must be initialized again before frames can be fetched.
 */
using Evtero.Components;
using Evtero.Content;
using Evtero.Models;
using Evtero.Utils;
using Evtero.Media;
using Evtero.Video;

namespace Evtero.Scene.V3
{
	public class MaskVideoFrameNode : MaskModelNode
	{
		/// <summary>
		/// Created only when the name is non-empty, the stream opens and the provider returns a
		/// decoder. Otherwise Update skips the mask step.
		/// </summary>
		private VideoDecoderFrameSource _videoFrameSource;
		public readonly IContentManager ContentManager;
		public string VideoName;
		public int Frame;

		/// <summary>
		/// Gives read-only access so outside code can query the same source this node pulls frames
		/// from.
		/// </summary>
		public VideoDecoderFrameSource VideoFrameSource
		{
			get
			{
				return _videoFrameSource;
			}
		}

		public override PropertyMap GetPropertyMap()
		{
			return PropertyMap;
		}

		public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

		protected static PropertyMap RegisterProperties(PropertyMap map)
		{
			map.Register<MaskVideoFrameNode, int>("Frame", delegate(MaskVideoFrameNode o, int v)
			{
				o.Frame = v;
			}, (MaskVideoFrameNode o) => o.Frame, 0);
			map.Register<MaskVideoFrameNode, string>("VideoName", delegate(MaskVideoFrameNode o, string v)
			{
				o.VideoName = v;
			}, (MaskVideoFrameNode o) => o.VideoName);
			return MaskModelNode.RegisterProperties(map);
		}

		public MaskVideoFrameNode(Game game, IContentManager manager, int capacity = 0) : base(game, capacity)
		{
			ContentManager = manager;
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();
			if (!string.IsNullOrEmpty(VideoName))
			{
				System.IO.Stream stream = ContentManager.OpenStream(VideoName);
				if (stream != null)
				{
					// The provider comes from the game's media provider registry and is used here
					// without a null check.
					IVideoDecoderProvider provider = Game.MediaProviders.GetProvider<IVideoDecoderProvider>();
					IVideoDecoder videoDecoder = provider.GetVideoDecoder(stream);
					if (videoDecoder != null)
					{
						_videoFrameSource = new VideoDecoderFrameSource(GraphicsDevice, videoDecoder);
					}
				}
			}
		}

		protected override void OnDeinitialize()
		{
			base.OnDeinitialize();
			if (_videoFrameSource != null)
			{
				_videoFrameSource.Dispose();
			}
		}

		public override void Update(GameTime time, TransformModel transformModel, AbstractModel[] customModels)
		{
			base.Update(time, transformModel, customModels);
			if (_videoFrameSource != null)
			{
				// The texture is set in Update rather than Draw, after the base update has run.
				// When no frame is returned for this index, the previous mask texture stays in
				// place.
				VideoFrame frame = _videoFrameSource.GetFrame(Frame);
				if (frame != null)
				{
					MaskModel.MaskTexture = frame.FrameTexture;
				}
			}
		}
	}
}
