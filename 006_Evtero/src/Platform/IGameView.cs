/*
 * Declares screen-orientation flags and a game-view contract. The contract exposes frame and
 * display-mode events, run, pause and exit control, and write-only display settings.
 */
using System;

namespace Evtero.Platform
{
  [Flags]
  public enum ScreenOrientation
  {
    Unsupported = 0,

    PortraitUp = 1,
    PortraitDown = 1 << 1,
    PortraitSensor = PortraitUp | PortraitDown,

    /// <summary>
    /// Bit 2 (value 4) is skipped, so LandscapeRight is 8 and All is 1 | 2 | 8 | 16 = 27.
    /// </summary>
    LandscapeRight = 1 << 3,
    LandscapeLeft = 1 << 4,
    LandscapeSensor = LandscapeRight | LandscapeLeft,

    All = PortraitSensor | LandscapeSensor
  }

  public interface IGameView : IDisposable
  {
    event Action<DisplayMode> DisplayModeChange;
    event Action RenderFrame;
    
    IThreadEnvironment GameThreadEnvironment { get; }
    IThreadEnvironment LoadingThreadEnvironment { get; }

    void Run();
    void RunOneFrame();
    void Pause();
    void Resume();
    void Exit();

    ScreenOrientation SupportedOrientation { set; }
    bool KeepScreenOn { set; }
    bool Fullscreen { set; }

    float ViewRefreshRate { get; }
    uint RefreshRateDivider { get; }
    DisplayMode CurrentDisplayMode { get; }
  }
}
