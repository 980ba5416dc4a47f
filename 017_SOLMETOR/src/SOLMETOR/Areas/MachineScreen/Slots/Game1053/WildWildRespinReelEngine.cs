/*
 * Long-icon classic reel engine that adds StartStopReel. The action plan builder uses it to treat
 * the locked reel as accelerated without starting it.
 */
using SOLMETOR.Areas.Machine.Reels;
using SOLMETOR.Areas.MachineScreen.Slots.Core.ClassicLongIcons;
using Evtero;
using ReelsEngine;
using ReelsEngine.BaseGame.StateMachine;
using ReelsEngine.ReelsSceneObjects;
using BRITEVEX.Machines.Networking.Model;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1053
{
    internal class WildWildRespinReelEngine : LongClassicReelEngine
    {
        public WildWildRespinReelEngine(Game game, IReelsIconsObject iconRenderObject, IReelsIconsObject animIconRenderObject, 
                                        ClassicIconModel iconModel, IReelsConfig config, IIconEnumerator iconEnumerator, 
                                        GameStateMachine<SpinResponseEx> gameStateMachine) 
            : base(game, iconRenderObject, animIconRenderObject, iconModel, config, iconEnumerator, gameStateMachine) { }

        /// <summary>
        /// Calls only OnReelAccelerated for reel i and skips Start, so the reel gets no velocity
        /// from this call.
        /// </summary>
        public void StartStopReel(int i)
        {
            OnReelAccelerated(i);
        }
    }
}
