/*
 * Reads the sound setting: Execute returns the current SoundsEnabled value and changes nothing.
 */
using SF.Common;
using BRITEVEX.Shared.Settings;

namespace SOLMETOR.Areas.Settings
{
	public class GetSoundCommand : CommandBase
	{
		private readonly GamerSettings _gamerSettings;

		public GetSoundCommand(GamerSettings gamerSettings)
		{
			_gamerSettings = gamerSettings;
		}

		public bool Execute()
		{
			return _gamerSettings.SoundsEnabled.Value;
		}
	}
}
