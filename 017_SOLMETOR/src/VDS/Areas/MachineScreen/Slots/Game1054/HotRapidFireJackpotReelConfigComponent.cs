/*
 * Applies the base reel configuration and then sets the classic reel config's sine scale and
 * offset values to zero.
 */
namespace VDS.Areas.MachineScreen.Slots.Game1054
{
	using SOLMETOR.Areas.Machine.Reels;
	using SOLMETOR.Slots.Game1003;

	/// <summary>
	/// HotRapidFire jackpot specific reel config
	/// </summary>
	internal class HotRapidFireJackpotReelConfigComponent : RapidFireReelConfigComponent
	{
		#region Methods

		/// <see cref="RapidFireReelConfigComponent.OnInitialize"/>
		protected override void OnInitialize()
		{
			base.OnInitialize();
			base.OnInitialize();

		    // The cast throws InvalidCastException if the environment's reel config is not a
		    // ClassicReelsConfig.
		    var config = ((ClassicReelsConfig) GameEnvironment.ReelConfig);
            config.SinScaleX = 0f;
            config.SinScaleY = 0f;
            config.SinOffset = 0f;
		}

		#endregion
	}
}
