using System;
using System.IO;

using Evtero.Components;
using Evtero.Content;
using Evtero.Graphics;
using Evtero.Video;

using Evtero.Media;

namespace Evtero.Scene.V3
{
	/// <summary>
	/// Plays a named video file as a frame source. On initialize, it opens the content stream, gets
	/// a decoder from the game's video decoder provider, wraps the decoder in a
	/// VideoDecoderFrameSource and installs that as VideoFrameSource. Deinitialize disposes the
	/// source it created.
	/// </summary>
	public class VideoSpriteNode : VideoFrameSourceNode {
		public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());
		public override PropertyMap GetPropertyMap () { return PropertyMap; }
		protected static new PropertyMap RegisterProperties (PropertyMap map) {
            map.Register<VideoSpriteNode, string>("VideoName",
                (o,v)=>o.VideoName = v,
                o=>o.VideoName);

			return VideoFrameSourceNode.RegisterProperties(map);
		}

		public readonly IContentManager ContentManager;
        public string VideoName;

        private VideoDecoderFrameSource _videoFrameSource;

		public VideoSpriteNode (Game game, IContentManager manager)
			: base (game) { ContentManager = manager; }

		protected override void OnInitialize ()
		{
			base.OnInitialize ();
			if (!String.IsNullOrEmpty (VideoName)) {
				Stream stream = ContentManager.OpenStream (VideoName);

				// A missing stream or a null decoder leaves VideoFrameSource unchanged, and no
				// error is raised here.
				if (stream != null) {
					IVideoDecoderProvider provider = Game.MediaProviders.GetProvider<IVideoDecoderProvider>();
					IVideoDecoder decoder = provider.GetVideoDecoder (stream);

					if (decoder != null) {
						_videoFrameSource = new VideoDecoderFrameSource (GraphicsDevice, decoder);
						VideoFrameSource = _videoFrameSource;
					}
				}
			}
		}

		protected override void OnDeinitialize()
		{
			base.OnDeinitialize ();
			if (_videoFrameSource != null) {
				_videoFrameSource.Dispose ();
				// VideoFrameSource is cleared only if it still holds this node's source; one
				// assigned from elsewhere since then is kept.
				if (_videoFrameSource == VideoFrameSource) VideoFrameSource = null;
				_videoFrameSource = null;
			}
		}
    }
}
