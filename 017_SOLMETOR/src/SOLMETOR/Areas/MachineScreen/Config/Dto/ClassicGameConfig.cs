/*
 * Builds the runtime game config from a deserialized ClassicConfig and a screen height. The static
 * config's spinFramerate is passed, together with that height, into the anticipation config and
 * into each of the three spin configs. For that reason staticConfig must be present before any of
 * them is built.
 */
using SOLMETOR.Areas.MachineScreen;
using ReelsEngine.BaseGame.Config;
using Evtero.Json;

// ReSharper disable InconsistentNaming
namespace SOLMETOR.Areas.MachineScreen.Config.Dto
{
	class ClassicGameConfig : IGameConfig
	{
		public IStaticConfig StaticConfig { get; private set; }
		public IAnticipationConfig AnticipationConfig { get; private set; }
		public ISpinConfig RegularSpinConfig { get; private set; }
		public ISpinConfig FreeSpinConfig { get; private set; }
		public ISpinConfig GiftSpinConfig { get; private set; }

		public ClassicGameConfig(ClassicConfig config, int heightResolution)
		{
			StaticConfig = new BRITEVEX.Machines.Slots.Config.StaticConfig(config.staticConfig);
			// Frame rate and height scale the anticipated spin speed, as shown in
			// ClassicAnticipationConfig.
			AnticipationConfig = new ClassicAnticipationConfig(config.anticipationParameters, config.staticConfig.spinFramerate, heightResolution);
			RegularSpinConfig = new BRITEVEX.Machines.Slots.Config.SpinConfig(config.regularSpin, config.staticConfig.spinFramerate, heightResolution);
			FreeSpinConfig = new BRITEVEX.Machines.Slots.Config.SpinConfig(config.freeSpin, config.staticConfig.spinFramerate, heightResolution);
			GiftSpinConfig = new BRITEVEX.Machines.Slots.Config.SpinConfig(config.giftSpin, config.staticConfig.spinFramerate, heightResolution);
		}
	}
}
