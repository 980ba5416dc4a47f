/*
 * Plays video from a caller-supplied stream held in Stream, with audio decoded in sync and routed
 * to the submix voice chosen by VoiceCategory. Initialization builds an audio-synced decoder and
 * frame source, applies the volume (zero while paused), and sets VideoDescription so the base
 * configures its effect and source rectangle. Each Update pulls a frame unless CanUpdate is false,
 * and raises LastFrameReached on the final frame. The graphics device's ready event triggers an
 * extra frame fetch. Dispose disposes the stream and unsubscribes.
 */
namespace Evtero.Scene.V2
{
	using System;
	using System.IO;
	using Evtero.Audio;
	using Evtero.Media;
	using Evtero.Models;
	using Evtero.Scene.V2;
	using Evtero.Utils;
	using Evtero.Video;

	public class VideoStreamingSceneObject : VideoFrameSceneObject
	{
		public readonly Reference<Stream> Stream;

		public event Action LastFrameReached;
		public event Action<bool> PausedChanged;

		public VideoStreamingSceneObject(Game game) : base(game)
		{
			_volume = 1f;
			// This goes through the property so the matching submix voice is fetched before
			// OnInitialize hands it to the decoder.
			this.VoiceCategory = VoiceCategory.Video;
			this.Stream = new Reference<Stream>();
			this.GraphicsDevice.GraphicsContextualReady += GraphicsDevice_GraphicsContextualReady;
		}

		private VoiceCategory _voiceCategory;

		public VoiceCategory VoiceCategory 
		{
			get
			{
				return _voiceCategory;
			}
			set
			{
				if (_voiceCategory != value)
				{
					_voiceCategory = value;
					_submixVoice = Game.AudioSupport.SubmixVoiceManager.GetVoice(_voiceCategory);
				}
			}
		}

		private float _volume;

		public float Volume
		{
			get 
			{
				return _volume;
			}
			set 
			{
				_volume = value;
				// The volume is stored even with no frame source and applied when one is created;
				// while paused, the output stays muted.
				if (_frameSource != null)
				{
					_frameSource.SetVolume(_paused ? 0.0f : _volume);
				}
			}
		}

		private bool _paused;

		public bool Paused
		{
			get 
			{
				return _paused;
			}
			set
			{
				if (_paused != value)
				{
					if (_frameSource != null)
					{
						// The incoming value is used before it is stored. Pausing sets the volume
						// to 0, and unpausing restores the saved volume.
						_frameSource.SetVolume(value ? 0.0f : _volume);
					}
					_paused = value;
					if (PausedChanged != null)
						PausedChanged(_paused);
				}
			}
		}

		private SubmixVoice _submixVoice;

		private AudioSyncedVideoDecoderFrameSource _frameSource;

		private void GraphicsDevice_GraphicsContextualReady () 
		{
			// The ready event refetches the frame only while the root reports it is in game and a
			// frame source exists.
			if (Root.InGame())
			{
				if (_frameSource != null)
				{
					VideoFrame = _frameSource.GetFrame();
				}
			}
		}

		public bool IsDecoderInitialized
		{
			get
			{
				// VideoDescription is set only after a decoder was created in OnInitialize, so a
				// non-null description marks success.
				return VideoDescription != null;
			}
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();
			// Both are cleared first, so a missing stream or failed decoder leaves nothing to
			// draw, because DrawSelf skips a null frame.
			VideoFrame = null;
			_frameSource = null;
			if (Stream.Value != null)
			{
				IVideoDecoderProvider provider = Game.MediaProviders.GetProvider<IVideoDecoderProvider>();
				var videoDecoder = provider.GetAudioSyncedVideoDecoder(Stream.Value, _submixVoice);
				if (videoDecoder != null)
				{
					_frameSource = new AudioSyncedVideoDecoderFrameSource(GraphicsDevice, videoDecoder);
					// The volume stored before initialization is applied here, muted if Paused was
					// already set.
					_frameSource.SetVolume(_paused ? 0.0f : _volume);
					VideoDescription = videoDecoder.Description;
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

		/// <summary>
		/// Subclasses can override this to add their own conditions for pulling frames.
		/// </summary>
		protected virtual bool CanUpdate
		{
			get 
			{
				return !_paused;
			}
		}

		public override void Update(GameTime time, TransformModel transformModel, ColorCorrectionModel colorModel, AbstractModel[] customModels)
		{
			base.Update(time, transformModel, colorModel, customModels);
			if (_frameSource != null)
			{
				if (CanUpdate)
				{
					VideoFrame = _frameSource.GetFrame();
					if (VideoFrame != null)
					if (VideoFrame.FrameNumber == VideoDescription.TotalFrames - 1)
					{
						if (LastFrameReached != null)
							LastFrameReached();
					}
				}
			}
		}

		protected override void Dispose (bool disposing)
		{
			if (disposing)
			{
				// The object disposes the Reference it created, so callers must not reuse the
				// stream after disposal.
				Stream.Dispose();
				GraphicsDevice.GraphicsContextualReady -= GraphicsDevice_GraphicsContextualReady;
			}
			base.Dispose(disposing);
		}
	}
}
