/*
 * Gathers the platform services in one disposable contract: graphics, audio, input, storage,
 * vibration, sensors, options and three separate thread environments.
 */
using System;
using Evtero.Audio;
using Evtero.Device;
using Evtero.Graphics;
using Evtero.Input;
using Evtero.Storage;

namespace Evtero.Platform
{
  public interface IPlatform : IDisposable
  {
    PlatformOptions Options { get; }

    IGraphicsDevice GraphicsDevice { get; }
    IProgramFactory ProgramFactory { get; }

    IGameView GameView { get; }

    IAudioDevice AudioDevice { get; }

    ITouchPanel TouchPanel { get; }
    IKeyboard Keyboard { get; }
    ISoftInput SoftInput { get; }

    IThreadEnvironment MainThreadEnvironment { get; }
    IThreadEnvironment GameThreadEnvironment { get; }
    IThreadEnvironment LoadingThreadEnvironment { get; }

    IFileSystem FileSystem { get; }
    IVibrationDevice VibrationDevice { get; }

    IInclenometr Inclenometr { get; }
    IAccelerometer Accelerometer { get; }

    /// <summary>
    /// Returns object for a requested Type, so callers have to cast the result to the type they
    /// asked for.
    /// </summary>
    object GetMediaProvider(Type type);
  }
}
