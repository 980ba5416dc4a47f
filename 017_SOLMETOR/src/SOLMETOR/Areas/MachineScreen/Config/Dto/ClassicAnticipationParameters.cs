// ReSharper disable InconsistentNaming
using Evtero.Json;

namespace SOLMETOR.Areas.MachineScreen.Config.Dto
{
	/// <summary>
	/// Gives the JSON shape of the anticipation block. Several property names differ from their
	/// keys, so the JsonMember keys, not the property names, must match the config data.
	/// </summary>
	public class ClassicAnticipationParameters
	{
		/// <summary>
		/// Its length sets how many entries ClassicAnticipationConfig expects in
		/// anticipationMinIconsForWin before it falls back to repeating the first value.
		/// </summary>
		[JsonMember("anticipationIcons")] public int[] icons { get; set; }
		[JsonMember("anticipationReels")] public int[][] reels { get; set; }
		[JsonMember("spinSpeed")] public int spinSpeed { get; set; }
		[JsonMember("anticipationCombinations")] public int[][] anticipationCombinations { get; set; }
		[JsonMember("anticipationSoundIndexByAppear")] public bool anticipationSoundIndexByAppear { get; set; }
		[JsonMember("anticipationMinIconsForWin")] public int[] anticipationMinIconsForWin { get; set; }
		[JsonMember("continueDurationAnticipating")] public int continueDurationAnticipating { get; set; }
		[JsonMember("continueDurationNotAnticipating")] public int continueDurationNotAnticipating { get; set; }
		[JsonMember("additionalAnticipationIcons")] public int[][] additionalIcons { get; set; }
		[JsonMember("startIconsCount")] public int[] startIconsCount { get; set; }
		[JsonMember("startAccelerateIconsCount")] public int[] startAccelerateIconsCount { get; set; }
		/// <summary>
		/// The key is iconsTypes, with a plural "icons", while the property is iconTypes.
		/// </summary>
		[JsonMember("iconsTypes")] public int[] iconTypes { get; set; }
		[JsonMember("reelsSpeeds")] public int[] reelsSpeeds { get; set; }
		[JsonMember("reelsDelays")] public int[] reelsDelays { get; set; }
	}
}
