/*
 * Creates and owns every Android service the engine uses: the GL view and its thread environments,
 * file system, touch, hardware keyboard and soft input, audio, video decoding, sensors and
 * vibration. It also installs the view as the activity's content. The graphics device and image
 * provider cannot be built until the view reports a ready GL context. They are created in
 * OnContextReady, which then invokes the initialize callback, and they are null before that.
 * Dispose releases the owned components, disposes the graphics device through the view, and
 * finally removes the view from its parent and disposes it.
 */
using System;
using System.Diagnostics;
using Android.Content;
using Android.Hardware;
using Android.OS;
using Evtero.Audio;
using Evtero.Device;
using Evtero.Graphics;
using Evtero.Input;
using Evtero.Internal.OpenGL;
using Evtero.Media;
using Evtero.Platform;
using Evtero.Platform.Android.Device;
using Evtero.Platform.Android.Input;
using Evtero.Storage;
using Evtero.Images;
using Evtero.Utils;

namespace Evtero.Platform.Android
{
    public sealed class Platform : Disposable, IPlatform
    {
        private readonly AndroidPlatformOptions _platformOptions;
        private readonly IThreadEnvironment _mainThreadEnvironment;
        private readonly AndroidView _gameView;
        private readonly IProgramFactory _programFactory;
        private readonly AndroidActivity _activity;
        private readonly IFileSystem _fileSystem;
        private readonly AbstractTouchPanel _touchPanel;
        private readonly AbstractSoftInput _softInput;
        private readonly Keyboard _keyboard;
        private readonly IAudioDevice _audioDevice;
        private readonly AbstractInclenometr _inclenometr;
        private readonly AndroidAccelerometr _accelerometer;
        private readonly IVideoDecoderProvider _videoDecoderProvider;
        private readonly IVibrationDevice _vibrationDevice;

        /// <summary>
        /// Optional; when it is null, no callback is made.
        /// </summary>
        private readonly Action _initializeCallback;

        /// <summary>
        /// Both stay null until OnContextReady has run.
        /// </summary>
        private IGraphicsDevice _device;
        private IImageProvider _imageProvider;

        public Platform(AndroidActivity activity, AndroidPlatformOptions options, Action initializeCallBack)
        {
            _platformOptions = options;
            _initializeCallback = initializeCallBack;

            _activity = activity;

            _mainThreadEnvironment = new MainThreadEnvironment();

            _programFactory = new OpenGlProgramFactory(new ShaderSourceProvider());

            _gameView = new AndroidView(_mainThreadEnvironment, _activity, options);
            // Graphics setup is deferred to the ContextReady handler, because the device is built
            // from the view once its context exists.
            _gameView.ContextReady += OnContextReady;

            _fileSystem = new Evtero.Platform.Android.FileSystem(_activity);

            // Touch events are marshalled to the game thread that the view provides, not to the
            // main thread.
            _touchPanel = new AndroidTouchPanel(_gameView.GameThreadEnvironment);

            _softInput = new SoftInput(_activity, _gameView);

            _keyboard = new Keyboard(_gameView);

            _audioDevice = new AndroidAudioDevice(_activity);

            _videoDecoderProvider = new AndroidVideoDecoderProvider(5*1024);

            // One SensorManager is shared by both sensor wrappers. Each of them still registers
            // its own accelerometer listener.
            var sensorManager = (SensorManager)activity.GetSystemService(Context.SensorService);
            _inclenometr = new Evtero.Platform.Android.Device.AndroidInclenometr(sensorManager, _gameView);
            _accelerometer = new Evtero.Platform.Android.Device.AndroidAccelerometr(sensorManager);
            _vibrationDevice = new AndroidVibrationDevice(activity);

            // The view is attached last, after every component that subscribes to its events has
            // been created.
            _activity.SetContentView(_gameView);
        }

        private void OnContextReady()
        {
            // Unsubscribing first makes this body run at most once, even if the view raises
            // ContextReady again.
            _gameView.ContextReady -= OnContextReady;

            var capabilities = ProcessCapabilities(_platformOptions.UseCapabilities);
            _device = new OpenGlGraphicsDeviceExt(_gameView, capabilities);

            var conversionTable = new ImageConversionTable();
            // Sets the output formats the image provider converts these formats into: Argb4444 to
            // Rgba4444 and Argb1555 to Rgba5551.
            conversionTable.SetInOutFormat(SurfaceFormat.Argb4444, SurfaceFormat.Rgba4444);
            conversionTable.SetInOutFormat(SurfaceFormat.Argb1555, SurfaceFormat.Rgba5551);

            // Bgra8888 images are converted to Rgba8888 only when the device cannot use Bgra8888
            // directly.
            if (!_device.CheckFormatSupport(SurfaceFormat.Bgra8888))
            {
                conversionTable.SetInOutFormat(SurfaceFormat.Bgra8888, SurfaceFormat.Rgba8888);
            }

            _imageProvider = new AndroidImageProvider(conversionTable);

            if (_initializeCallback != null)
            {
                _initializeCallback();
            }
        }

        private GraphicsDeviceCapabilities ProcessCapabilities(GraphicsDeviceCapabilities capabilities)
        {
            // Texture filtering is always removed, whatever the options request.
            capabilities &= ~GraphicsDeviceCapabilities.CanUseTextureFiltering;

            var m = Build.Manufacturer;
            var model = Build.Model;

            // The manufacturer and model are compared case-insensitively, so only that exact
            // device pair loses non-power-of-two textures.
            if (string.Compare("motorola", m, StringComparison.OrdinalIgnoreCase) == 0 &&
                string.Compare("Nexus 6", model, StringComparison.OrdinalIgnoreCase) == 0)
            {
                // CanUseNonPowerOf2Textures work incorrect for this device in conjunction with Fbo
                capabilities &= ~GraphicsDeviceCapabilities.CanUseNonPowerOf2Textures;
            }

            return capabilities;
        }

        public AndroidView AndroidView
        {
            get { return _gameView; }
        }

        /// <summary>
        /// Returns the image provider, which is null before the context is ready, or the video
        /// decoder provider. Any other type yields null.
        /// </summary>
        public object GetMediaProvider(Type type)
        {
            if (type == typeof(IImageProvider))
            {
                return _imageProvider;
            }

            if (type == typeof(IVideoDecoderProvider))
            {
                return _videoDecoderProvider;
            }

            return null;
        }

        public PlatformOptions Options
        {
            get { return _platformOptions;}
        }

        public AndroidActivity Activity
        {
            get { return _activity; }
        }

        public IGameView GameView
        {
            get { return _gameView; }
        }

        public IProgramFactory ProgramFactory
        {
            get { return _programFactory; }
        }

        /// <summary>
        /// Null until the GL context is ready.
        /// </summary>
        public IGraphicsDevice GraphicsDevice
        {
            get { return _device; }
        }

        public IFileSystem FileSystem
        {
            get { return _fileSystem; }
        }

        public IThreadEnvironment MainThreadEnvironment
        {
            get { return _mainThreadEnvironment; }
        }

        public IThreadEnvironment GameThreadEnvironment
        {
            get { return _gameView.GameThreadEnvironment; }
        }

        public IThreadEnvironment LoadingThreadEnvironment
        {
            get { return _gameView.LoadingThreadEnvironment; }
        }

        public ITouchPanel TouchPanel
        {
            get { return _touchPanel; }
        }

        public IKeyboard Keyboard
        {
            get { return _keyboard; }
        }

        public ISoftInput SoftInput
        {
            get { return _softInput; }
        }

        public IAudioDevice AudioDevice
        {
            get { return _audioDevice; }
        }

        public IVibrationDevice VibrationDevice
        {
            get { return _vibrationDevice; }
        }

        public IInclenometr Inclenometr 
        {
            get { return _inclenometr; }
        }

        public IAccelerometer Accelerometer 
        {
            get { return _accelerometer; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _audioDevice.Dispose();
                // The graphics device is handed to the view to be disposed on its render thread.
                _gameView.DisposeInRenderThread(_device);
                _fileSystem.Dispose();
                _touchPanel.Dispose();
                _keyboard.Dispose();
                _softInput.Dispose();
                _inclenometr.Dispose();
                _accelerometer.Dispose();
              
                // The view is removed from its parent and disposed last, after all components that
                // reference it.
                var gameView = _gameView;
                var viewParent = (global::Android.Views.ViewGroup)_gameView.Parent;
                viewParent.RemoveView(gameView);
                gameView.Dispose();
            }
        }
    }
}
