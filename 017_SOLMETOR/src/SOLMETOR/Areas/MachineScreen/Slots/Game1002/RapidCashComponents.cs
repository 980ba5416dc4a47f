/*
 * Builds the Rapid Cash component set from the classic slot set, after the base configuration,
 * replacing its reel sound model and bonus-game start components with Rapid Cash versions.
 */
using SOLMETOR.Areas.Machine.Components;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1002
{
	class RapidCashComponents : ClassicSlotComponents
	{
		public RapidCashComponents(ComponentFactory controllerContext) : base(controllerContext)
		{
		}

		protected override void Configure()
		{
			base.Configure();
			Replace<ReelSoundModelComponent, RapidCashReelSoundModelComponent>();
			Replace<StartBonusGameComponent, RapidCashStartBonusGameComponent>();
		}

	}
}
