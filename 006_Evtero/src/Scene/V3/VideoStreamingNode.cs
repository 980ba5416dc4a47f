/*
 * Plays video from Stream through an audio-synced decoder obtained from the game's video decoder
 * provider, and routes its audio into the submix voice chosen by VoiceCategory. OnInitialize
 * builds the frame source from Stream and OnDeinitialize disposes it, so Stream must be set before
 * initialization. Each Update pulls the current frame unless paused, and pausing both stops these
 * frame pulls and sets the decoder's volume to zero.
 */
using System;
using System.IO;
using Evtero.Audio;
using Evtero.Media;
using Evtero.Models;
using Evtero.Utils;
using Evtero.Video;

namespace Evtero.Scene.V3
{
	public class VideoStreamingNode : VideoFrameNode
	{
		private VoiceCategory _voiceCategory;

		private SubmixVoice _submixVoice;

		private AudioSyncedVideoDecoderFrameSource _frameSource;

		private float _volume;

		private bool _paused;

		public readonly Reference<Stream> Stream;

		public event Action LastFrameReached;

		public event Action<bool> PausedChanged;

		public VideoStreamingNode(Game game)
			: base(game)
		{
			_volume = 1;
			VoiceCategory = VoiceCategory.Video;
			Stream = new Reference<Stream>();

			// The node subscribes here and unsubscribes only in Dispose(true), so it must be
			// disposed to detach from the graphics device.
			GraphicsDevice.GraphicsContextualReady += GraphicsDevice_GraphicsContextualReady;
		}

		public VoiceCategory VoiceCategory
		{
			get { return _voiceCategory; }
			set
			{
				// The submix voice is looked up only when the category actually changes, and it is
				// used by the decoder created at the next initialization.
				if (_voiceCategory != value)
				{
					_voiceCategory = value;
					_submixVoice = Game.AudioSupport.SubmixVoiceManager.GetVoice(_voiceCategory);
				}
			}
		}

		public float Volume
		{
			get { return _volume; }
			set
			{
				_volume = value;
				if (_frameSource != null)
				{
					// Volume is remembered even while paused; the decoder gets zero until the node
					// is unpaused.
					_frameSource.SetVolume(_paused ? 0 : _volume);
				}
			}
		}

		public bool Paused
		{
			get { return _paused; }
			set
			{
				if (_paused != value)
				{
					if (_frameSource != null)
					{
						_frameSource.SetVolume(value ? 0 : _volume);
					}
					_paused = value;
					if (PausedChanged != null)
					{
						PausedChanged(_paused);
					}
				}
			}
		}

		public bool IsDecoderInitialized
		{
			get { return VideoDescription != null; }
		}

		protected virtual bool CanUpdate
		{
			get { return !_paused; }
		}

		private void GraphicsDevice_GraphicsContextualReady()
		{
			// When the graphics context becomes ready, the current frame is refetched, but only if
			// the tree is in the game and a decoder exists.
			if (Root.InGame() && _frameSource != null)
			{
				VideoFrame = _frameSource.GetFrame();
			}
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();

			VideoFrame = null;
			_frameSource = null;

			if (Stream.Value != null)
			{
				var provider = Game.MediaProviders.GetProvider<IVideoDecoderProvider>();

				var decoder = provider.GetAudioSyncedVideoDecoder(Stream.Value, _submixVoice);

				if (decoder != null)
				{
					_frameSource = new AudioSyncedVideoDecoderFrameSource(GraphicsDevice, decoder);
					_frameSource.SetVolume(_paused ? 0 : _volume);

					VideoDescription = decoder.Description;
				}
			}
		}

		protected override void OnDeinitialize()
		{
			base.OnDeinitialize();

			if (_frameSource != null)
			{
				_frameSource.Dispose();
				_frameSource = null;
			}
		}

		public override void Update(GameTime time, TransformModel transformModel, AbstractModel[] customModels)
		{
			base.Update(time, transformModel, customModels);

			if (_frameSource != null && CanUpdate)
			{
				VideoFrame = _frameSource.GetFrame();
				if (VideoFrame != null && VideoFrame.FrameNumber == VideoDescription.TotalFrames - 1u && LastFrameReached != null)
				{
					LastFrameReached();
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				Stream.Dispose();
				GraphicsDevice.GraphicsContextualReady -= GraphicsDevice_GraphicsContextualReady;
			}

			base.Dispose(disposing);
		}
	}
}
