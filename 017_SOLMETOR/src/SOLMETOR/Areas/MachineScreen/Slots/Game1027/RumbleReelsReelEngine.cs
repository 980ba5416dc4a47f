/*
 * Extends the classic reel engine for this game by swapping in rumble-specific braking and
 * after-braking systems, adding a pre-spin shaking system, and giving every entity present at
 * configuration an extra icon-info component. A bit mask records which reels were asked to shake.
 * The shaking system reports each reel as it finishes, and the engine raises ShakeComplete once no
 * reel is left in the mask. Rumble status changes from the braking system are re-raised unchanged
 * for listeners such as the spin animation component.
 */
using System;
using System.Collections.Generic;
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Reels;
using Evtero;
using Evtero.Entities;
using Evtero.Utils;
using ReelsEngine;
using ReelsEngine.BaseGame.StateMachine;
using ReelsEngine.Components;
using ReelsEngine.ReelsSceneObjects;
using BRITEVEX.Machines.Networking.Model;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1027
{
    internal class RumbleReelsReelEngine : ClassicReelEngine
    {    
        /// <summary>
        /// Component names registered on the entity engine: RumbleIconInfo is put on every entity,
        /// while RumbleShakingComponent is attached only while an entity is shaking.
        /// </summary>
        public static readonly string RumbleIconInfo = "RumbleIconInfo";
        public static readonly string RumbleShakingComponent = "RumbleShakingComponent";

        public event Action<int, int> RumbleReelStatusChange;
        public event Action ShakeComplete;
    
        /// <summary>
        /// Holds one bit per reel whose pre-spin shake is still running; only reels 0 to 31 each
        /// get a distinct bit.
        /// </summary>
        private int _preSpinShakeReelStopMask;
        private RumbleReelsShakingSystem _preSpinShakingSystem;

        public RumbleReelsReelEngine(Game game, IReelsIconsObject iconRenderObject, IReelsIconsObject animIconRenderObject, ClassicIconModel iconModel, IReelsConfig config, IIconEnumerator iconEnumerator, GameStateMachine<SpinResponseEx> gameStateMachine) : base(game, iconRenderObject, animIconRenderObject, iconModel, config, iconEnumerator, gameStateMachine)
        {
            _preSpinShakeReelStopMask = 0;
        }

        #region Overrides

        protected override void CreateSystems()
        {
            base.CreateSystems();
            // Each rumble system overwrites the instance that base.CreateSystems just assigned, so
            // the base call has to stay first.
            afterBrakingSystem = new RumbleReelsAfterBrakingSystem(EntitiesEngine, InternalConfig, IconEnumerator, EntityCache);
            brakingCalculationSystem = new RumbleReelsBrakingCalculationSystem(EntitiesEngine, InternalConfig, IconEnumerator);
            brakingSystem = new RumbleReelsBrakingSystem(EntitiesEngine, InternalConfig);
            _preSpinShakingSystem = new RumbleReelsShakingSystem(EntitiesEngine, InternalConfig);
        }

        protected override void ConfigureSystems()
        {
            base.ConfigureSystems();
            if(brakingSystem is RumbleReelsBrakingSystem rumbleReelsBrakingSystem)
                rumbleReelsBrakingSystem.RumbleReelStatusChange += OnRumbleReelStatusChange;

            // This uses _preSpinShakingSystem, so CreateSystems must already have run.
            _preSpinShakingSystem.ShakeComplete += OnShakeComplete;
            _preSpinShakingSystem.UpdateOrder = 3000;
        }

        protected override void RegisterSystems()
        {
            base.RegisterSystems();
            _preSpinShakingSystem.Register();
        }
        
        protected override void ConfigureEntities()
        {
            base.ConfigureEntities();
            foreach (var entity in EntitiesEngine.GetAllEntities().Array)
            {
                // Every entity starts with the point (-1,-1); the braking system's
                // UpdateRumbleIconsInfo is the one fed rumble icon data later.
                entity.AddComponent(RumbleIconInfo, new Point(-1,-1));
            }
        }
    
        protected override Engine CreateEngine(Game game, int componentCount)
        {
            // The two extra component slots match the two component names declared above.
            return base.CreateEngine(game, componentCount + 2);
        }

        #endregion

        public void StartPreSpinShake(int reel, Vector2D velocity)
        {
            _preSpinShakeReelStopMask |= 1 << reel;
            _preSpinShakingSystem.StartShake(reel, CalculateVelocityInFrames(velocity));
        }

        private void OnShakeComplete(int reel)
        {
            // For example, shaking reels 0 and 2 gives mask 0b101. Reel 0 finishing leaves 0b100
            // and raises no event; reel 2 finishing clears it to 0 and ShakeComplete fires.
            _preSpinShakeReelStopMask &= ~(1 << reel);
            if(_preSpinShakeReelStopMask == 0)
                ShakeComplete?.Invoke();
        }

        private void OnRumbleReelStatusChange(int reel, int status)
        {
            RumbleReelStatusChange?.Invoke(reel, status);
        }
        
        public void UpdateRumbleIconsInfo(List<List<int>> viewReels)
        {
            // Each reel's visible icon list is passed with its reel index, and a null list is
            // passed on as reel -1 with null. Nothing is passed if brakingSystem is not the rumble
            // braking system.
            if(viewReels != null)for (int i = 0; i < viewReels.Count; i++)
            {
                (brakingSystem as RumbleReelsBrakingSystem)?.UpdateRumbleIconsInfo(i,viewReels[i]);
            }        
            else (brakingSystem as RumbleReelsBrakingSystem)?.UpdateRumbleIconsInfo(-1,null);
        }
    }
}
