/*
 * Specialises the reel engine for the classic machine. It swaps in classic acceleration, braking,
 * render and after-braking systems and adds a shaking system. It also tags reel entities with
 * three extra components: Blur, set false on every entity at setup; Started, added when a reel
 * starts and removed when it stops; and Shaking, removed when a reel restarts. When the game state
 * machine enters ImmediatelyStop, every entity still marked Started is flagged AfterBraking.
 * Engines made through CreateEngine are tracked so that DisposeEngines can dispose them together
 * with the state machine and remove the ImmediatelyStop handler.
 */
#region Using Directives

using System.Collections.Generic;
using Evtero;
using Evtero.Entities;
using Evtero.Fsm;
using Evtero.Graphics;
using Evtero.Scene.V2;
using ReelsEngine;
using ReelsEngine.BaseGame.StateMachine;
using ReelsEngine.Components;
using ReelsEngine.ReelsSceneObjects;
using ReelsEngine.Systems;
using SF.Common.Utils;
using BRITEVEX.Machines.Networking.Model;

#endregion

namespace SOLMETOR.Areas.Machine.Reels
{
    public class ClassicReelEngine : ReelEngine
    {
        private readonly GameStateMachine<SpinResponseEx> _gameStateMachine;

        /// <summary>
        /// These component names are shared with the classic systems, which resolve their indexes
        /// from these strings.
        /// </summary>
        public static readonly string BlurComponentName = "Blur";
        public static readonly string ShakingComponentName = "Shaking";
        public static readonly string StartedComponentName = "Started";

        private ClassicShakingSystem _classicShakingSystem;

        public ClassicReelEngine(Game game, IReelsIconsObject iconRenderObject, IReelsIconsObject animIconRenderObject,
            ClassicIconModel iconModel, IReelsConfig config, IIconEnumerator iconEnumerator, GameStateMachine<SpinResponseEx> gameStateMachine)
            : base(game, iconRenderObject, animIconRenderObject, iconModel, config, iconEnumerator)
        {
            _gameStateMachine = gameStateMachine;
	        _gameStateMachine.ImmediatelyStop.Entered += OnImmediatelyStopEntered;
            _engineList = new List<Engine>();
        }

        public override void Start(int reelIndex, Vector2D velocity, float time)
        {
            base.Start(reelIndex, velocity, time);

            // Scans every entity that has a reel index and changes only those on the reel being
            // started. A running shake is dropped, and Started is set so an immediate stop can
            // find the entity.
            var reelIndexIndex = EntitiesEngine.GetComponentIndex(ReelsEngine.Components.ComponentNames.ReelIndex);
            var filter = EntitiesEngine.GetFilterByIndex(reelIndexIndex);
            var entities = EntitiesEngine.GetEntities(filter);

            foreach (var entity in entities.Array)
            {
                if (entity.Get<int>(reelIndexIndex) == reelIndex)
                {
                    entity.RemoveComponent(ShakingComponentName);
                    entity.AddComponent<bool>(StartedComponentName, true);					
                }
            }
        }

        protected override InternalReelsConfig CreateInternalConfig(IReelsConfig config)
        {
            return new ClassicInternalReelsConfig(config);
        }

        protected override void OnReelStoped(int reel)
        {
            base.OnReelStoped(reel);

            var reelIndexIndex = EntitiesEngine.GetComponentIndex(ReelsEngine.Components.ComponentNames.ReelIndex);
            var startedIndex = EntitiesEngine.GetComponentIndex(StartedComponentName);

            // The filter needs both ReelIndex and Started, so only entities marked by Start are
            // visited.
            var filter = EntitiesEngine.GetFilterByIndex(reelIndexIndex, startedIndex);
            var entities = EntitiesEngine.GetEntities(filter);

            foreach (var entity in entities.Array)
            {
                if (entity.Get<int>(reelIndexIndex) == reel)
                {
                    entity.RemoveComponent(StartedComponentName);
                }
            }
        }

		private void OnImmediatelyStopEntered()
		{
			// Flags every entity still marked Started, whatever its reel index.
			var startedIndex = EntitiesEngine.GetComponentIndex(StartedComponentName);

			var filter = EntitiesEngine.GetFilterByIndex(startedIndex);
			var entities = EntitiesEngine.GetEntities(filter);

			foreach (var entity in entities.Array)
			{
                entity.AddComponent(ComponentNames.AfterBraking, true);
			}
		}

		private readonly List<Engine> _engineList;

		protected override Engine CreateEngine(Game game, int componentCount)
		{
			// Asks the base for one more component slot than was requested.
			var engine = base.CreateEngine(game, componentCount + 1); 

			_engineList.Add(engine);

			return engine;
		}

        protected override void ConfigureEntities()
        {
            base.ConfigureEntities();

            var entities = EntitiesEngine.GetAllEntities();

            foreach (Entity entity in entities.Array)
            {
                // Blur starts false on every entity, so the render system draws sharp icons until
                // the flag is set.
                entity.AddComponent(BlurComponentName, false);
            }
        }

        protected override void ConfigureSystems()
        {
            base.ConfigureSystems();

            // _classicShakingSystem is assigned only in CreateSystems, so that method must have
            // run before this one and before RegisterSystems; otherwise the field is null.
            _classicShakingSystem.UpdateOrder = 2000;
        }

        protected override void RegisterSystems()
        {
            base.RegisterSystems();

            _classicShakingSystem.Register();
        }

        protected override void CreateSystems()
        {
            base.CreateSystems();

            // Overwrites the system fields that base.CreateSystems just set, replacing them with
            // the classic versions.
            accelerationSystem = new ClassicAccelerationSystem(EntitiesEngine, InternalConfig);
            brakingSystem = new ClassicBrakingSystem(EntitiesEngine, InternalConfig);
            renderSystem = new ClassicUpdateRenderSystem(EntitiesEngine, InternalConfig, (ClassicIconModel) IconModel,
                IconRenderObject, AnimationIconRenderObject);
            afterBrakingSystem = new ClassicAfterBrakingSystem(EntitiesEngine, InternalConfig, IconEnumerator, EntityCache);

            _classicShakingSystem = new ClassicShakingSystem(EntitiesEngine);
        }

		public virtual void DisposeEngines()
		{
			// Disposes every engine collected by CreateEngine; a second call would dispose the
			// same engines and state machine again.
			foreach (var engine in _engineList)
			{
				engine.Dispose();
			}

			_gameStateMachine.ImmediatelyStop.Entered -= OnImmediatelyStopEntered;
			_gameStateMachine.Dispose();
		}
	}
}
