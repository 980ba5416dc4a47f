/*
 * After the classic reel config is initialized, sets both sine scale factors of the
 * ClassicReelsConfig to 0. The explicit cast throws if GameEnvironment.ReelConfig is any other
 * type.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Reels;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1037
{
    class CaldevikMachineReelConfigComponent : ClassicReelConfigComponent
    {
        protected override void OnInitialize()
        {
            base.OnInitialize();
            ClassicReelsConfig reelsConfig = (ClassicReelsConfig)GameEnvironment.ReelConfig;
            reelsConfig.SinScaleX = 0;
            reelsConfig.SinScaleY = 0;
        }
    }
}
