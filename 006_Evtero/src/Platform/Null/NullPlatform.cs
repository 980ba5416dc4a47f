using System;
using Evtero.Audio;
using Evtero.Audio.NullAudio;
using Evtero.Device;
using Evtero.Device.NullDevice;
using Evtero.Graphics;
using Evtero.Graphics.NullGraphics;
using Evtero.Input;
using Evtero.Media;
using Evtero.Storage;

namespace Evtero.Platform.Null
{
	/// <summary>
	/// Platform with no screen, sound, sensors or input hardware, over the engine's null devices.
	/// Its thread environments belong to the thread that creates it and runs the frames.
	/// </summary>
	public class NullPlatform : IPlatform
	{
		private readonly NullGameView _gameView;
		private readonly IGraphicsDevice _graphicsDevice;
		private readonly NullAudioDevice _audioDevice;
		private readonly NullFileSystem _fileSystem;
		private readonly NullTouchPanel _touchPanel = new NullTouchPanel ();
		private readonly NullKeyboard _keyboard = new NullKeyboard ();
		private readonly NullSoftInput _softInput = new NullSoftInput ();
		private readonly NullInclenometr _inclenometr;
		private readonly IVideoDecoderProvider _videoDecoderProvider = new DefaultVideoDecoderProvider (5 * 1024);
		private readonly IImageProvider _imageProvider = new NullImageProvider ();

		public NullPlatform (PlatformOptions options, string root, DisplayMode displayMode)
		{
			Options = options;
			_gameView = new NullGameView (displayMode) { RefreshRateDivider = options.RefreshRateDivider };
			_graphicsDevice = new NullGraphicsDevice (_gameView);
			ProgramFactory = new NullProgramFactory ();
			_audioDevice = new NullAudioDevice ();
			_fileSystem = new NullFileSystem (root);
			_inclenometr = new NullInclenometr (_gameView);
			VibrationDevice = new NullVibrationDevice ();
			Accelerometer = new NullAccelerometer ();
		}

		public PlatformOptions Options { get; private set; }
		public IGraphicsDevice GraphicsDevice { get { return _graphicsDevice; } }
		public IProgramFactory ProgramFactory { get; private set; }
		public IGameView GameView { get { return _gameView; } }
		public IAudioDevice AudioDevice { get { return _audioDevice; } }
		public ITouchPanel TouchPanel { get { return _touchPanel; } }
		public IKeyboard Keyboard { get { return _keyboard; } }
		public ISoftInput SoftInput { get { return _softInput; } }
		public IThreadEnvironment MainThreadEnvironment { get { return _gameView.GameThreadEnvironment; } }
		public IThreadEnvironment GameThreadEnvironment { get { return _gameView.GameThreadEnvironment; } }
		public IThreadEnvironment LoadingThreadEnvironment { get { return _gameView.LoadingThreadEnvironment; } }
		public IFileSystem FileSystem { get { return _fileSystem; } }
		public IVibrationDevice VibrationDevice { get; private set; }
		public IInclenometr Inclenometr { get { return _inclenometr; } }
		public IAccelerometer Accelerometer { get; private set; }

		/// <summary>
		/// The engine's own video and image decoders, as callers ask the platform for them (a PNG
		/// taken at its size only); for the other media the engine's default providers are used.
		/// </summary>
		public object GetMediaProvider (Type type)
		{
			if (type == typeof (IVideoDecoderProvider))
				return _videoDecoderProvider;
			if (type == typeof (IImageProvider))
				return _imageProvider;
			return null;
		}

		public void Dispose ()
		{
			_touchPanel.Dispose ();
			_keyboard.Dispose ();
			_softInput.Dispose ();
			_inclenometr.Dispose ();
			_audioDevice.Dispose ();
			_graphicsDevice.Dispose ();
			_fileSystem.Dispose ();
			_gameView.Dispose ();
		}
	}
}
