/*
 * After the base initialization, sets the shared reel config's sine parameters; the cast to
 * ClassicReelsConfig throws if another config type is set.
 */
using Evtero.Scene.V2;
using BRITEVEX.Machines;
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Reels;

namespace SOLMETOR.Slots.Game1003
{
    class RapidFireReelConfigComponent : ClassicReelConfigComponent
    {
        protected override void OnInitialize()
        {
            base.OnInitialize();

            ClassicReelsConfig cfg = (ClassicReelsConfig)GameEnvironment.ReelConfig;
            cfg.SinScaleX = 0.1f;
            cfg.SinScaleY = 0.2f;
            cfg.SinOffset = 0;
        }
    }
}
