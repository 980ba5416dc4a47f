/*
 * Adapts the spin DTOs to the ReelsEngine config interfaces. Most values pass straight through.
 * SpinSpeed is scaled by frame rate and height resolution, and BlinkIterations is kept at 1 or
 * more.
 */
using ReelsEngine.BaseGame.Config;
using SF.Common.Logging;
using XLog;

namespace BRITEVEX.Machines.Slots.Config
{
	public class SpinConfig : ISpinConfig
	{
		private readonly Dto.SpinConfig _config;
		private readonly int _fps;
		private readonly int _heightResolution;

		public SpinConfig(Dto.SpinConfig config, int fps, int heightResolution)
		{
			_config = config;
			_fps = fps;
			_heightResolution = heightResolution;
		}

		public int[][] SpinedReels { get { return _config.reels; } }

		public int SpinSpeed
		{
			get
			{
				// Integer math multiplies before dividing, so it truncates once. For spinSpeed 10,
				// fps 60 and height 1280, the result is 10*60*1280/640 = 1200. A negative result,
				// for example from an overflowing product, is logged but still returned.
				var speed = _config.spinSpeed * _fps * _heightResolution / 640;
				if (speed < 0) {
					Log.Error("Negative spin speed! Config.SpinSpeed = {0}, FPS = {1}, HeightResolution = {2}", _config.spinSpeed, _fps, _heightResolution);
				}
				return speed;
			}
		}

		public bool UseAnticipation { get { return _config.UseAntisipation; } }

		public int[] Directions { get { return _config.directions; } }
		/// <summary>
		/// These four read spinDuration, so a config without that section throws
		/// NullReferenceException here.
		/// </summary>
		public int AccelerationDuration { get { return _config.spinDuration.accelerationDuration; } }
		public int SpinStartDelay { get { return _config.spinDuration.spinStartDelay; } }
		public int SpinStopDelay { get { return _config.spinDuration.spinStopDelay; } }
		public int ContinueDuration { get { return _config.spinDuration.continueDuration; } }

		/// <summary>
		/// A fixed value that does not come from the config.
		/// </summary>
		public int NoWinDelay { get { return 1000; } }
		public int BlinkDuration { get { return _config.winsBlinksDuration; } }
		/// <summary>
		/// One less than the configured count, but at least 1: 3 gives 2, and 0 or 1 gives 1.
		/// </summary>
		public int BlinkIterations { get { return System.Math.Max(_config.winsBlinks - 1, 1); } }

		public int[] SymbolReels { get { return _config.superSymbolsReels; } }

	    private static readonly Logger Log = LogManager.Default.GetLogger("GameConfig");
	}

	public class StaticConfig : IStaticConfig
	{
		private readonly Dto.StaticConfig _config;

		public StaticConfig(Dto.StaticConfig config)
		{
			_config = config;
		}

		public int[][] SpinedReels { get { return _config.reels; } }
		public int[] ReelsHeight { get { return _config.reelsHeight; } }
	}
}
