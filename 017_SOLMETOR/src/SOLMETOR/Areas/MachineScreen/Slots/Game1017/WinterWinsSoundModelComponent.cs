using System.Collections.Generic;
using System.Linq;
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Reels;
using Evtero.Scene.V2;
using ReelsEngine;
using ReelsEngine.BaseGame.ReelNetAPI;
using BRITEVEX.Machines.Networking.Model;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1017
{
    class WinterWinsSoundModelComponent : ReelSoundModelComponent
	{
		protected override IReelSoundModel GetSoundModelInstance(SoundPlayerSceneObject[] reelStop, SoundPlayerSceneObject spinSound, SoundPlayerSceneObject[] win, SoundPlayerSceneObject[] anticipatorsSound, SoundPlayerSceneObject soundWrap, SoundPlayerSceneObject bonus)
		{
			return new WinterWinsSoundModel(reelStop, spinSound, win, anticipatorsSound, soundWrap, bonus, _reelStateProvider, CreateWinSoundConfig());
		}
	}

	class WinterWinsSoundModel : SOLMETORReelSoundModel
	{
		/// <summary>
		/// Set on each spin response and kept until the next one.
		/// </summary>
		private bool _scatterPayExists;

		public WinterWinsSoundModel(SoundPlayerSceneObject[] stopReel, SoundPlayerSceneObject startSpin, SoundPlayerSceneObject[] winSounds, IList<SoundPlayerSceneObject> anticipators, SoundPlayerSceneObject speedUp, SoundPlayerSceneObject bonusSound, IReelStateProvider reelStateProvider, IWinSoundConfig winSoundConfig) : base(stopReel, startSpin, winSounds, anticipators, speedUp, bonusSound, reelStateProvider, winSoundConfig)
		{
		}

		protected override void ReelStateProviderOnSpinResponse(SpinResponseEx spinResponseEx, SpinResponseEx responseEx)
		{
			var scatterLine = spinResponseEx.WinLines.FirstOrDefault(winLine => winLine.LineIndex == 0);

			// Set before the base handler runs, so anything the base does with this response
			// already sees the current spin's value.
			_scatterPayExists = scatterLine != null;

			base.ReelStateProviderOnSpinResponse(spinResponseEx, responseEx);
		}

		public override SoundPlayerSceneObject GetWinSound()
		{
			if (_scatterPayExists)
			{
				// Null means no general win sound for a spin that has a scatter pay.
				return null;
			}

			return base.GetWinSound();
		}
	}
}
