/*
 * Builds the classic reel engine but swaps its render system for WinterWinsUpdateRenderSystem. The
 * new system gets the engine's entities, internal config, icon model and both icon render objects.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Reels;
using Evtero;
using ReelsEngine;
using ReelsEngine.BaseGame;
using ReelsEngine.BaseGame.StateMachine;
using ReelsEngine.ReelsSceneObjects;
using BRITEVEX.Machines.Networking.Model;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1017
{
    class WinterWinsReelEngine : ClassicReelEngine
    {
        public WinterWinsReelEngine(Game game, IReelsIconsObject iconRenderObject, IReelsIconsObject animIconRenderObject,
            ClassicIconModel iconModel, IReelsConfig config, IIconEnumerator iconEnumerator,
            GameStateMachine<SpinResponseEx> gameStateMachine) : base(game, iconRenderObject, animIconRenderObject, iconModel, config, iconEnumerator, gameStateMachine)
        {
        }

        protected override void CreateSystems()
        {
            // The assignment comes after the base call, so this render system is the one left in
            // renderSystem whatever the base put there. The cast requires the icon model to be a
            // ClassicIconModel.
            base.CreateSystems();

            renderSystem = new WinterWinsUpdateRenderSystem(base.EntitiesEngine, base.InternalConfig, (ClassicIconModel)(base.IconModel),
                base.IconRenderObject, base.AnimationIconRenderObject);
        }
    }
}
