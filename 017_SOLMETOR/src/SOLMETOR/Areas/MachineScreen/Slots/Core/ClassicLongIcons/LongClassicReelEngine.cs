/*
 * Classic reel engine that swaps in long-icon braking and after-braking systems after the base has
 * created its systems.
 */
using SOLMETOR.Areas.Machine.Reels;
using ReelsEngine;
using ReelsEngine.BaseGame.ReelNetAPI;
using ReelsEngine.BaseGame.StateMachine;
using ReelsEngine.ReelsSceneObjects;
using Evtero;
using Evtero.Entities;
using BRITEVEX.Machines.Networking.Model;

namespace SOLMETOR.Areas.MachineScreen.Slots.Core.ClassicLongIcons {
    internal class LongClassicReelEngine : ClassicReelEngine {
        public LongClassicReelEngine(Game game, IReelsIconsObject iconRenderObject, IReelsIconsObject animIconRenderObject, ClassicIconModel iconModel, IReelsConfig config, IIconEnumerator iconEnumerator, GameStateMachine<SpinResponseEx> gameStateMachine) :
            base(game, iconRenderObject, animIconRenderObject, iconModel, config, iconEnumerator, gameStateMachine) {
        }

        protected override void CreateSystems() {
            // The base runs first, so the systems assigned below replace the ones it set. The
            // braking swap needs an enumerator that implements the long-icon interface; otherwise
            // the base braking system stays in place.
            base.CreateSystems();
            var longIconsEnumerator = this.IconEnumerator as ILongClassicIconsEnumerator;
            if (longIconsEnumerator != null) {
                this.brakingSystem = new LongClassicBrakingSystem(EntitiesEngine, InternalConfig, longIconsEnumerator);
            }
            this.afterBrakingSystem = new LongClassicAfterBrakingSystem(EntitiesEngine, InternalConfig, IconEnumerator, EntityCache);
        }

        protected override Engine CreateEngine(Game game, int componentCount) {
            // Requests room for one more component than the base was asked for.
            return base.CreateEngine(game, componentCount + 1);
        }
    }
}
