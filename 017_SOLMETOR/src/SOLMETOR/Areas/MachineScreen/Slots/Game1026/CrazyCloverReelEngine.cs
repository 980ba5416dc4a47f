/*
 * Reel engine for this game that differs from ClassicReelEngine only by a public StartStopReel
 * hook; every constructor argument goes straight to the base.
 */
using Evtero;
using ReelsEngine;
using ReelsEngine.ReelsSceneObjects;

using R = SOLMETOR.Areas.Machine.Reels;
using RBGSM = ReelsEngine.BaseGame.StateMachine;
using BRITEVEX.Machines.Networking.Model;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1026
{
    class CrazyCloverReelEngine: R.ClassicReelEngine
    {
        public CrazyCloverReelEngine(Game game, IReelsIconsObject iconRenderObject, IReelsIconsObject animIconRenderObject, R.ClassicIconModel iconModel, IReelsConfig config, IIconEnumerator iconEnumerator, RBGSM.GameStateMachine<SpinResponseEx> gameStateMachine) : base(game, iconRenderObject, animIconRenderObject, iconModel, config, iconEnumerator, gameStateMachine)
        {}

        /// <summary>
        /// Lets outside code trigger the base acceleration handling for reel i; it only forwards
        /// the index to OnReelAccelerated.
        /// </summary>
        public void StartStopReel(int i)
        {        
            OnReelAccelerated(i);
        }
    }
}
