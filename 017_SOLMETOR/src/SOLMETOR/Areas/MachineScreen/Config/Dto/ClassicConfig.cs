/*
 * The JSON root of a classic machine config: shared static settings, separate spin settings for
 * regular, free and gift spins, and the anticipation parameters, each under its own key.
 */
using BRITEVEX.Machines.Slots.Config.Dto;
using Evtero.Json;

// ReSharper disable InconsistentNaming

namespace SOLMETOR.Areas.MachineScreen.Config.Dto
{
	class ClassicConfig
	{
		[JsonMember("staticConfig")] public StaticConfig staticConfig { get; set; }
		[JsonMember("regularSpin")] public SpinConfig regularSpin { get; set; }
		[JsonMember("freeSpin")] public SpinConfig freeSpin { get; set; }
		[JsonMember("giftSpin")] public SpinConfig giftSpin { get; set; }
		[JsonMember("anticipationParameters")] public ClassicAnticipationParameters anticipationParameters { get; set; }
	}
}
