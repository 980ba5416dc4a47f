/*
 * After the classic setup, changes the shared reel config's sine scales and sets its sine offset
 * to minus one symbol height.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Reels;

namespace SOLMETOR.Slots.Game1004
{
	class HeistReelConfigComponent : ClassicReelConfigComponent
	{
		protected override void OnInitialize()
		{
			base.OnInitialize();
			var config = (ClassicReelsConfig)GameEnvironment.ReelConfig;
			config.SinScaleX = 0.1f;
			config.SinScaleY = 0.2f;
			config.SinOffset = -config.SymbolSize.Y;
		}
	}
}
