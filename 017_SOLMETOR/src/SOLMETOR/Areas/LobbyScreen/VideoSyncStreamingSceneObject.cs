/*
 * Plays a decoded video by letting an animator on the frame pulse choose which decoded frame to
 * show. OnInitialize builds a frame source and a VideoDescription from the stream held in Stream,
 * then starts playback. StartPlay animates a frame index from 0 to the last frame over the clip's
 * duration and raises LastFrameReached at the end. OnDeinitialize releases the frame source, and
 * Dispose releases the animator and the stream.
 */
using System;
using System.IO;
using Evtero;
using SF.Common.Utils;
using Evtero.Scene.V2;
using Evtero.Video;
using Evtero.Utils;
using Evtero.Media;

namespace SOLMETOR.Areas.LobbyScreen
{
	public class VideoSyncStreamingSceneObject : VideoFrameSceneObject
	{
	    private readonly Game _game;
		private VideoDecoderFrameSource _frameSource;
		public readonly Reference<Stream> Stream;
		private Animator _animator;

		public event Action LastFrameReached;

		public VideoSyncStreamingSceneObject (Game game) : base(game)
		{
		    _game = game;
		    Stream = new Reference<Stream>();
		}

		protected override void OnInitialize ()
		{
			base.OnInitialize();
			VideoFrame = null;
			_frameSource = null;
			if(Stream.Value != null)
			{
				var videoDecoder = Game.MediaProviders.GetProvider<IVideoDecoderProvider>().GetVideoDecoder(Stream.Value);
				if(videoDecoder != null) 
				{
					_frameSource = new VideoDecoderFrameSource(GraphicsDevice, videoDecoder);
					VideoDescription = videoDecoder.Description;
				}
				StartPlay();
			}
		}

		public void StartPlay()
		{
			// A restart disposes the previous animator, so only one animator drives VideoFrame at
			// a time.
			if(_animator != null)
			{
				_animator.Dispose();
			}
			// The duration, in milliseconds, covers the gaps between frames. For example, 301
			// frames at 30 fps give 1000 * 300 / 30 = 10000 ms.
			float playbackDuration = (1000 * (VideoDescription.TotalFrames - 1)) / VideoDescription.FrameRate;
			_animator = new Animator(this.FramePulse);
			_animator.LinearInterpolationWithDone (playbackDuration, 0f, VideoDescription.TotalFrames - 1, f =>
			{
				// The interpolated value is truncated to an integer frame index before the frame
				// is fetched.
				VideoFrame = _frameSource.GetFrame((int)f);
			}, null, () =>
			{
				if(LastFrameReached != null)
				{
					LastFrameReached ();
				}
			});

		}

		protected override void OnDeinitialize()
		{
			base.OnDeinitialize();
			if(_frameSource != null)
			{
				_frameSource.Dispose ();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_animator != null) 
				{
					_animator.Dispose ();
				}
				Stream.Dispose();
			}
			base.Dispose (disposing);
		}

	}
}
