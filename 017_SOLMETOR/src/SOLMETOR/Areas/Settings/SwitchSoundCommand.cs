/*
 * Toggles sound. Execute flips the stored SoundsEnabled flag, then sets the master volume from the
 * new value: 1 when sound is now on, 0 when off.
 */
using Evtero;
using SF.Common;
using BRITEVEX.Shared.Settings;

namespace SOLMETOR.Areas.Settings
{
	public class SwitchSoundCommand : CommandBase
	{
		private readonly GamerSettings _gamerSettings;
		private readonly global::Evtero.Game _game;

		public SwitchSoundCommand(GamerSettings gamerSettings, global::Evtero.Game game)
		{
			_gamerSettings = gamerSettings;
			_game = game;
		}

		public void Execute()
		{
			_gamerSettings.SoundsEnabled.Value = !_gamerSettings.SoundsEnabled.Value;
			// Reads the flag after the write, so the volume follows the new state.
			_game.Platform.AudioDevice.MasteringVoice.Volume = _gamerSettings.SoundsEnabled.Value ? 1f : 0f;
		}
	}
}
