/*
 * Builds and feeds an on-screen debug overlay. The constructor fills a DebugLinesManager with
 * fixed status lines: frame rate, memory, version, screen, device id, elapsed time, in-flight HTTP
 * requests, sounds, GC counts and optional per-pass timings. It then hooks Update to the game's
 * frame pulse so the manager refreshes each frame. GetDebugLines hands the manager's visible lines
 * to the caller while ShowRunningLog is on. Lines added later through AddLine, RemoveLine or a
 * server-URL change go into the same manager list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Core.Http;
using Evtero;
using Evtero.Utils;
using SF.Common.DebugInfo;
using SF.Common.Logging;
using BRITEVEX.Arena.Dev.DebugInfoLines;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Settings;
using XLog;

namespace BRITEVEX.Arena.Dev
{
    public class DebugDisplay : IDebugDisplay
    {
        #region Static fields

        private static readonly Logger Log = LogManager.Default.GetLogger(nameof(DebugDisplay));
        /// <summary>
        /// Shared zero-capacity list returned while the overlay is hidden, so GetDebugLines
        /// allocates nothing per call.
        /// </summary>
        private static readonly List<LineWithColor> Empty = new List<LineWithColor>(0);

        #endregion

        #region Constants

        private const int MaxLinesCount = 15;
        #endregion

        #region Fields

        private readonly DebugLinesManager _debugLinesManager;
        private IThreadEnvironment _threadEnvironment;
        private Evtero.Game _game;
        private readonly AppSettings _appSettings;
        #endregion

        #region Constructors

        public DebugDisplay(Evtero.Game game, IDeviceInfo deviceInfo, AppSettings appSettings, HttpThrottler throttler)
        {
            _game = game;
            _appSettings = appSettings;
            _threadEnvironment = game.Platform.GameThreadEnvironment;
            var udidDebugLine = string.Format("UDID: {0}", deviceInfo.DeviceUniqueIdentifier);

            // The requests lambda reads the throttler each time the line is built and switches to
            // the warning color once more than one request is in flight, for example 2.
            _debugLinesManager = new DebugLinesManager(MaxLines)
            {
                DebugLines =
                {
                    new FpsDebugLine(100, game),
                    new MemoryDebugLine(90, deviceInfo),
                    new DebugLine(80, deviceInfo.GetFullVersion()),
                    new ScreenDebugLine(70, deviceInfo.ResourceFormat, game.GameView, game.GraphicsDevice),
                    new DebugLine(60, udidDebugLine),
                    new CustomDebugLine(39, (f, colors) =>
                        new LineWithColor("Time: " + game.TotalTime.ToString(@"m\:ss\.f"), colors.InfoColor), 1),

                    new CustomDebugLine(41, (f, colors) =>
                        new LineWithColor("Requests: " + throttler.RequestsOnAir, throttler.RequestsOnAir > 1 ? colors.WarningColor : colors.InfoColor), 1),

                    new CustomDebugLine(42, Sounds, 1),

                    new CustomDebugLine(40, (f, colors) => new LineWithColor($"GC: {GC.CollectionCount(2)}/{GC.CollectionCount(1)}", colors.InfoColor), 1)
                }
            };

            if (PerformanceCollector.PassTimings != null)
            {
                // Adds one timing line per entry in PerformanceCollector.PassTimings; with three
                // passes the lines get 20, 19 and 18 as first argument and 0, 1 and 2 as pass
                // index.
                _debugLinesManager.DebugLines.AddRange(Enumerable.Range(0, PerformanceCollector.PassTimings.Length)
                    .Select(idx => new PassesTimingsDebugLine(20 - idx, idx)));
            }

            // Adds the server line now if a URL is already set; the handler below covers later
            // changes.
            if (_appSettings.CurrentServerUrl.Value != null)
            {
                UpdateSettingsInfo();
            }

            appSettings.CurrentServerUrl.ValueChanged += currentServerUrl =>
            {
                UpdateSettingsInfo();
            };

            ShowRunningLog = true;
            game.FramePulse.FramePulsate += Update;

        }

        private void UpdateSettingsInfo()
        {
            try
            {
                var serverUrl = _appSettings.CurrentServerUrl.Value;
                if (serverUrl != null)
                {
                    // Takes the first match of either a path segment ending in yml (the dot is
                    // unescaped, so any character may stand before yml) or an equals sign plus the
                    // text up to the next ampersand; ...?env=stage&x=1 gives =stage, and
                    // .../cfg/prod.yml gives /prod.yml.
                    var match = Regex.Match(serverUrl, @"/[^/]*?.yml|\=([^&]+)");
                    string suffix;
                    if (match.Success)
                    {
                        // Removes the equals sign so the query form shows only its value, for
                        // example stage.
                        suffix = match.Value.Replace("=", "");

                        var isLocalDynConf = _appSettings.IsLocalDynamicConfig.Value;
                        // Compared to true, so only an explicit true appends LOCAL.
                        if (isLocalDynConf == true)
                        {
                            suffix += " LOCAL";
                        }
                    }
                    else
                    {
                        suffix = string.Empty;
                    }

                    // A URL that matches neither pattern still adds a line, with empty text.
                    _debugLinesManager.DebugLines.Add(new DebugLine(50, suffix));
                }
            }
            catch (Exception ex)
            {
                // Parse or add failures are logged as a warning, so neither the constructor nor
                // the change handler throws from here.
                Log.Warn(LogCategory.Infrastructure, "Unexpected error", ex);
            }
        }

        private LineWithColor Sounds(float f, DebugColors debugColors)
        {
            try
            {
                var activeSounds = 0;
                var playingSounds = 0;
                var soundAssets = 0;
                // The color turns critical once active plus playing sounds reach 8.
                return new LineWithColor(
                    $"Sounds - A: {activeSounds} | P: {playingSounds} | S: {soundAssets}",
                    activeSounds + playingSounds >= 8 ? debugColors.CriticalColor : debugColors.InfoColor);
            }
            catch
            {
                return new LineWithColor("Ooopsey", debugColors.CriticalColor);
            }
        }
        #endregion

        #region Properties

        public bool ShowRunningLog { get; set; }
        #endregion

        #region Methods

        void Update(float frameTime)
        {
            _debugLinesManager.Update(frameTime);
        }
        #endregion

        #region IDebugDisplay implementation

        public IReadOnlyList<LineWithColor> GetDebugLines()
        {
            return ShowRunningLog ? _debugLinesManager.VisibleLines : Empty;
        }

        public int MaxLines => MaxLinesCount;
        public void AddLine(DebugLine debugLine)
        {
            // The list change is marshalled through the game's thread environment rather than
            // applied on the calling thread.
            _threadEnvironment.MarshalAsync(() =>
            {
                _debugLinesManager.DebugLines.Add(debugLine);
            });
        }

        public void RemoveLine(DebugLine debugLine)
        {
            _threadEnvironment.MarshalAsync(() =>
            {
                _debugLinesManager.DebugLines.Remove(debugLine);
            });
        }
        #endregion
    }
}
