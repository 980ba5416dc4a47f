/*
 * Wraps the deserialized classic anticipation parameters behind the engine's anticipation
 * interfaces and mostly passes the arrays through unchanged. Two values are derived. The
 * anticipated spin speed is scaled by frame rate and by screen height relative to 640. The
 * per-icon minimum icon counts are expanded when the config gives a different number of entries
 * than there are icons.
 */
using System.Linq;
using ReelsEngine.BaseGame.Config;
using SOLMETOR.Areas.MachineScreen.Config;

using SOLMETOR.Areas.MachineScreen.Config.Dto;

namespace SOLMETOR.Areas.MachineScreen.Config.Dto
{
	public class ClassicAnticipationConfig : IClassicAnticipationConfig, IAnticipationConfig
	{
		readonly ClassicAnticipationParameters _config;
		readonly int _fps;
		readonly int _heightResolution;
		readonly int[] _minIconsForWin;
		readonly int[] _reelsDelays;

		public ClassicAnticipationConfig(ClassicAnticipationParameters config, int fps, int heightResolution)
		{
			_config = config;
			_fps = fps;
			_heightResolution = heightResolution;

			// When the lengths match, the array is used as it is. Otherwise its first value is
			// repeated once per icon, so icons [3,7,9] with minimums [2] give [2,2,2].
			_minIconsForWin = _config.icons.Length == _config.anticipationMinIconsForWin.Length
				? _config.anticipationMinIconsForWin : Enumerable.Repeat(_config.anticipationMinIconsForWin[0], _config.icons.Length).ToArray();
		}

		/// <summary>
		/// Integer arithmetic runs left to right: spinSpeed 10, fps 60 and height 1280 give
		/// 10*60*1280/640 = 1200, and the division truncates.
		/// </summary>
		public int AnticipatedSpinSpeed { get { return _config.spinSpeed * _fps * _heightResolution / 640; } }
		public int AcceleratedDuration { get { return 20; } }
		public int[][] AnticipationReels { get { return _config.reels; } }
		public int[][] AnticipationCombinations { get { return _config.anticipationCombinations; } }
		public bool AnticipationSoundIndexByAppear { get { return _config.anticipationSoundIndexByAppear; } }
		public int[] AnticipationIcons { get { return _config.icons; } }
		public int[][] AdditionalAnticipationIcons { get { return _config.additionalIcons; } }
		public int[] MinIconsForWin { get { return _minIconsForWin; } }
		public int ContinueDurationAnticipating { get { return _config.continueDurationAnticipating; } }
		public int ContinueDurationNotAnticipating { get { return _config.continueDurationNotAnticipating; } }
		public int[] StartIconsCount { get { return _config.startIconsCount; } }
		public int[] StartAccelerateIconsCount { get { return _config.startAccelerateIconsCount; } }
		public int[] IconTypes { get { return _config.iconTypes; } }
		public int[] ReelsSpeeds { get { return _config.reelsSpeeds; } }
		public int[] ReelsDelays { get { return _config.reelsDelays; } }
	}
}
