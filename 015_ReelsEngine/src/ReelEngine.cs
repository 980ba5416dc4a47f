/*
 * Runs slot reels on an entity-component engine: each visible reel cell is an entity, and a set of
 * systems moves, brakes, places and draws them. Initialize builds the engine, config, systems and
 * entities. Configure then wires system events to this class, registers the systems and assigns
 * the first icons, so Initialize must come first. Public commands turn millisecond times and
 * per-second velocities into frame units for the command system. System notifications come back
 * through events, and per-reel bitmasks turn them into per-reel and all-reels events. Update
 * drives the engine each frame.
 */
using System;
using System.Collections.Generic;
using ReelsEngine.Components;
using ReelsEngine.ReelsSceneObjects;
using ReelsEngine.Systems;
using Evtero;
using Evtero.Actions.Interval;
using Evtero.Entities;
using Evtero.Utils;

namespace ReelsEngine
{
    public class ReelEngine : IUpdateable, IEntityCacheProvider, IDisposable
    {
        private readonly FrameCounter _fpsCounter;

        public event Action<int> ReelStoped;
        public event Action SlotsStoped;
        public event Action<int> ReelAccelerating;
        public event Action<int> ReelAccelerated;
        public event Action SlotsAccelerated;
        public event Action<Entity> EntityAccelerated;
        public event Action<Entity> EntityStoped;
        public event Action<int> ReelDirectionChange;
        public event Action<int> ReelStarting;

        protected UpdateRenderSystem renderSystem;
        protected CommandSystem commandSystem;
        protected AfterBrakingSystem afterBrakingSystem;
        protected AnimationSystem animationSystem;
        protected BrakingSystem brakingSystem;
        protected AcceleratingSystem accelerationSystem;
        protected MovementSystem movementSystemSystem;
        protected PortalSystem portalSystem;
        protected SymbolPlacementSystem placmentSystem;
        protected BrakingCalculationSystem brakingCalculationSystem;
        protected EntityCacheMappingSystem entityCacheMappingSystem;

        private bool active;
        private int updateOrder;
        private Evtero.Entities.Engine _engine;
        private IIconEnumerator _iconEnumerator;
        private IIconModel _iconModel;
        private IReelsConfig _config;
        private InternalReelsConfig _internalConfig;
        private readonly Game _game;
        private IReelsIconsObject _iconRenderObject;
        private IReelsIconsObject _animIconRenderObject;
        /// <summary>
        /// Bit per reel that has been started and not yet reported stopped; GetStopedEntity and
        /// SlotsStoped depend on it.
        /// </summary>
        private int reelStopMask;
        /// <summary>
        /// Bit per reel that has been started and not yet reported accelerated; reaching zero
        /// raises SlotsAccelerated.
        /// </summary>
        private int reelAccelerateMask;
        /// <summary>
        /// Used as a counter of direction-change notifications, not as a bitmask.
        /// </summary>
        private int directionChangeMask;
        private readonly IEntityCache _entityCache;

        /// <summary>
        /// Guards Configure so wiring, registration and event subscription happen only once.
        /// </summary>
        private bool _configured;

        public ReelEngine(Game game, IReelsIconsObject iconRenderObject, IReelsIconsObject animIconRenderObject, IIconModel iconModel, IReelsConfig config, IIconEnumerator iconEnumerator)
        {
            _game = game;
            _fpsCounter = new FrameCounter(10);
            _iconRenderObject = iconRenderObject;
            _animIconRenderObject = animIconRenderObject;
            _iconModel = iconModel;
            _config = config;
            _iconEnumerator = iconEnumerator;
            // Sized by reel count; it ends up holding one entity per reel and screen line.
            _entityCache = new DefaultEntityCache(config.ReelCount);
        }

        protected virtual Evtero.Entities.Engine CreateEngine(Game game, int componentCount)
        {
            return new Evtero.Entities.Engine(game, componentCount);
        }

        public virtual void Initialize()
        {
            // The entity engine must exist and be initialized before the config, systems and
            // entities are built against it.
            _engine = CreateEngine(_game, 22);
            _engine.Initialize();
            _internalConfig = CreateInternalConfig(_config);
            CreateSystems();
            // Must follow CreateSystems, since it hands the placement and cache-mapping systems to
            // the enumerator; before that those fields are still null.
            InitializeIconEnumerator();
            InitializeEntities();
            InitializeAnimationEntity();
        }

        public virtual void Configure()
        {
            if (_configured)
            {
                return;
            }

            ConfigureSystems();
            RegisterSystems();
            ConfigureEntities();
            _configured = true;
        }

        protected virtual InternalReelsConfig CreateInternalConfig(IReelsConfig config)
        {
            return new InternalReelsConfig(_config);
        }

        protected virtual void InitializeIconEnumerator()
        {
            // Only an enumerator implementing the matching interface receives a system; others are
            // left as they are.
            var symbolPlacementSystemAware = _iconEnumerator as ISymbolPlacementSystemAware; 
            if (symbolPlacementSystemAware != null)
            {
                symbolPlacementSystemAware.SymbolPlacementSystem = placmentSystem;
            }

            var cacheMappingSystemAware = _iconEnumerator as IEntityCacheSystemAware; 
            if (cacheMappingSystemAware != null)
            {
                cacheMappingSystemAware.EntityCacheMappingSystem = entityCacheMappingSystem;
            }
        }

        public InternalReelsConfig InternalConfig
        {
            get { return _internalConfig; }
        }

        public IReelsIconsObject IconRenderObject
        {
            get { return _iconRenderObject; }
        }

        public IReelsIconsObject AnimationIconRenderObject
        {
            get { return _animIconRenderObject; }
        }

        public IIconEnumerator IconEnumerator
        {
            get { return _iconEnumerator; }
        }

        public IReelsConfig ReelConfig
        {
            get { return _config; }
        }

        public IIconModel IconModel
        {
            get
            {
                return _iconModel;
            }
        }

        public Evtero.Entities.Engine EntitiesEngine
        {
            get { return _engine; }
            set { _engine = value; }
        }

        public IEntityCache EntityCache
        {
            get { return _entityCache; }
        }

        public virtual void Start(int reelIndex, Vector2D velocity, float time)
        {
            // Both bits are set so the reel holds back SlotsStoped and SlotsAccelerated until its
            // own stop and acceleration events arrive.
            reelStopMask |= 1 << reelIndex;
            reelAccelerateMask |= 1 << reelIndex;
            // Milliseconds become a frame count: at 50 FPS and time scale 1 a frame is 20 ms, so
            // 500 ms becomes 25 frames.
            commandSystem.Start(reelIndex, CalculateVelocityInFrames(velocity), time / FrameLength);
            OnReelStarting(reelIndex);
        }

        public virtual void ChangeVelocity(int reelIndex, Vector2D velocity, float time = 0)
        {
            commandSystem.ChangeVelocity(reelIndex, CalculateVelocityInFrames(velocity), time / FrameLength);
        }

        public virtual void Stop(int reelIndex, IEnumerable<int> winTapes)
        {
            // The win tapes reach the enumerator before the stop command, so the stopping reel can
            // find its landing icons.
            IconEnumerator.SetWinTapes(reelIndex, winTapes);
            commandSystem.Stop(reelIndex);
        }

        public virtual void StartEntity(int reel, int line, Vector2D velocity, float time)
        {
            // Only the stop bit is set, so this reel holds back SlotsStoped but not
            // SlotsAccelerated.
            reelStopMask |= 1 << reel;
            var velocityInFrames = CalculateVelocityInFrames(velocity);
            commandSystem.StartEntity(reel, line, velocityInFrames, time);
        }

        protected float FrameLength
        {
            get
            {
                // Milliseconds per frame, scaled by the game's time scale: FPS 50 at scale 1 gives
                // 20 ms.
                return _engine.Game.TimeScale * 1000f / InternalConfig.FPS;
            }
        }

        protected Vector2D CalculateVelocityInFrames(Vector2D velocity)
        {
            var frameLength = FrameLength;
            // Treats velocity as units per second: 600 per second with 20 ms frames gives 12 per
            // frame.
            return new Vector2D(velocity.X / 1000f * frameLength, velocity.Y / 1000f * frameLength);
        }

        public virtual void StopEntity(int reel, int line, int winIndex)
        {
            // The single landing icon is stored before the stop command, as in Stop.
            IconEnumerator.SetWinIndex(reel, line, winIndex);
            commandSystem.StopEntity(reel, line);
        }

        public virtual void SetVisible(Entity entity, bool isVisible)
        {
            commandSystem.SetVisible(entity, isVisible);
        }

        public virtual void StartAnimation(Entity entity, string animation)
        {
            commandSystem.StartAnimation(entity, animation);
        }

        public virtual void StopAnimation(Entity entity, string animation)
        {
            commandSystem.StopAnimation(entity, animation);
        }

        public virtual void StopAllAnimations()
        {
            commandSystem.StopAllAnimations();
        }

        public virtual Entity GetStopedEntity(int reelIndex, int lineIndex)
        {
            // A cell is returned only when its reel is not marked as moving and both indices are
            // below the grid size; otherwise null.
            if ((reelStopMask & (1 << reelIndex)) == 0 && reelIndex < InternalConfig.ReelCount && lineIndex < InternalConfig.LineCount)
            {
                return _entityCache[reelIndex, lineIndex];
            }

            return null;
        }

        public int GetStopedIconIndex(int reelIndex, int lineIndex)
        {
            var entity = GetStopedEntity(reelIndex, lineIndex);
            if (entity != null)
            {
                var componentIndex = EntitiesEngine.GetComponentIndex(ComponentNames.DrawableIndex);
                return entity.Get<int>(componentIndex);
            }

            // -1 covers a reel still moving and a cell outside the grid.
            return -1;
        }

        protected virtual void OnReelStoped(int reel)
        {
            // Clearing the reel's bit; SlotsStoped fires each time the last moving reel reports
            // stopped.
            reelStopMask &= ~(1 << reel);
            if (ReelStoped != null)
            {
                ReelStoped(reel);
            }

            if (reelStopMask == 0 && SlotsStoped != null)
            {
                SlotsStoped();
            }
        }

        protected void OnReelDirectionChange(int reel)
        {
            // Every notification counts, whatever its reel. The event fires on every LineCount-th
            // call, e.g. the third with 3 lines, carries that last call's reel, and the count
            // restarts from zero.
            directionChangeMask++;
            if (directionChangeMask == _internalConfig.LineCount)
            {
                directionChangeMask = 0;
                if (ReelDirectionChange != null)
                {
                    ReelDirectionChange(reel);
                }
            }
        }

        protected virtual void OnReelAccelerating(int reel)
        {
            if (ReelAccelerating == null)
            {
                return;
            }

            ReelAccelerating(reel);
        }

        protected virtual void OnReelAccelerated(int reel)
        {
            // Same pattern as stopping: SlotsAccelerated fires once no started reel is still
            // accelerating.
            reelAccelerateMask &= ~(1 << reel);
            if (ReelAccelerated != null)
            {
                ReelAccelerated(reel);
            }

            if (reelAccelerateMask == 0 && SlotsAccelerated != null)
            {
                SlotsAccelerated();
            }
        }

        protected virtual void OnEntityAccelerated(Entity entity)
        {
            if (EntityAccelerated != null)
            {
                EntityAccelerated(entity);
            }
        }

        protected virtual void OnEntityStoped(Entity entity)
        {
            if (EntityStoped != null)
            {
                EntityStoped(entity);
            }
        }

        protected virtual void OnReelStarting(int reel)
        {
            if (ReelStarting != null)
            {
                ReelStarting(reel);
            }
        }

        /// <summary>
        /// Orders entities by ascending EnumerationIndex component.
        /// </summary>
        private class EntityEnumerationComparer : IComparer<Entity>
        {
            private readonly Index _enumerationIndex;

            public EntityEnumerationComparer(Index enumerationIndex)
            {
                _enumerationIndex = enumerationIndex;
            }

            public int Compare(Entity x, Entity y)
            {
                var xValue = x.Get<uint>(_enumerationIndex);
                var yValue = y.Get<uint>(_enumerationIndex);
                if (xValue > yValue)
                {
                    return 1;
                }
                else if (xValue < yValue)
                {
                    return -1;
                }

                return 0;
            }
        }

        protected virtual void InitializeEntities()
        {
            var rc = InternalConfig.ReelCount;
            for (var reel = 0; reel < rc; ++reel)
            {
                var lc = InternalConfig.LineCount;
                // Lines are walked bottom-up: with 3 lines, loop value 2 gives actualLine 0 and
                // enumeration index 2, so the top cell has the highest index.
                for (var line = lc - 1; line >= 0; --line)
                {
                    var entity = new Entity(_engine);
                    var actualLine = ReelConfig.LineCount - line - 1;
                    // Screen line sets the position; the loop value becomes the enumeration index.
                    entity.AddComponent(ComponentNames.Position, CalculateEntityPosition(reel, actualLine));
                    entity.AddComponent(ComponentNames.EnumerationIndex, (uint)line);
                    entity.AddComponent(ComponentNames.ReelIndex, reel);
                    entity.AddComponent(ComponentNames.LineIndex, actualLine);
                    entity.AddComponent(ComponentNames.DrawableIndex, 0);
                    entity.AddComponent(ComponentNames.Visible, true);
                    entity.Register();
                    // The cache is keyed by reel and screen line, not by enumeration index.
                    _entityCache[reel, actualLine] = entity;
                }
            }
        }

        protected virtual void ConfigureEntities()
        {
            var enumerationIndex = _engine.GetComponentIndex(ComponentNames.EnumerationIndex);
            var rc = _config.ReelCount;
            for (int reel = 0; reel < rc; ++reel)
            {
                var lc = _config.LineCount;
                for (var line = 0; line < lc; ++line)
                {
                    // Every screen line's enumeration index is reported as its stop position
                    // before any icon is requested.
                    uint enumId = _entityCache[reel, line].Get<uint>(enumerationIndex);
                    _iconEnumerator.SetMappedWinIndex(reel, line, enumId);
                }
            }
            entityCacheMappingSystem.ClearReferences();
            
            var index = _engine.GetComponentIndex(ComponentNames.DrawableIndex);

            var comparer = new EntityEnumerationComparer(enumerationIndex);
            var render = _internalConfig.ReelCount;
            for (int reel = 0; reel < render; ++reel)
            {
                var entities = _entityCache[reel];
                // Each reel's entities are sorted so GetNext is asked in ascending enumeration
                // order.
                Array.Sort(entities, comparer);
                foreach (var entity in entities)
                {
                    var enumId = entity.Get<uint>(enumerationIndex);
                    entity.Set(index, _iconEnumerator.GetNext(reel, enumId));
                }
            }
        }

        protected virtual void InitializeAnimationEntity()
        {
            var entity = new Entity(_engine);
            // A single entity holding a set of interval actions under the ProcessAnimation
            // component.
            entity.AddComponent(ComponentNames.ProcessAnimation, new SetArray<AbstractIntervalAction>());
            entity.Register();
        }

        protected virtual Vector2D CalculateEntityPosition(int reelIndex, int line)
        {
            return new Vector2D(
                (float) Math.Ceiling(reelIndex*InternalConfig.SymbolSize.X + InternalConfig.Offset.X),
                line*InternalConfig.SymbolSize.Y);
        }

        protected virtual void CreateSystems()
        {
            // Several systems receive the same internal config, icon enumerator and entity cache
            // instances.
            animationSystem = new AnimationSystem(_engine, _iconModel);
            brakingSystem = new BrakingSystem(_engine, _internalConfig);
            accelerationSystem = new AcceleratingSystem(_engine, _internalConfig);
            movementSystemSystem = new MovementSystem(_engine);
            portalSystem = new PortalSystem(_engine, _internalConfig);
            placmentSystem = new SymbolPlacementSystem(_engine, _iconEnumerator, _internalConfig);
            renderSystem = new UpdateRenderSystem(_engine, _internalConfig, _iconModel, _iconRenderObject, _animIconRenderObject);
            commandSystem = new CommandSystem(_engine);
            brakingCalculationSystem = new BrakingCalculationSystem(_engine, _internalConfig, _iconEnumerator);
            afterBrakingSystem = new AfterBrakingSystem(_engine, _internalConfig, _iconEnumerator, _entityCache);
            entityCacheMappingSystem = new EntityCacheMappingSystem(_engine, _entityCache);
        }

        protected virtual void ConfigureSystems()
        {
            commandSystem.AnimationSystem = animationSystem;
            commandSystem.BrakingSystem = brakingSystem;
            commandSystem.AcceleratingSystem = accelerationSystem;
            commandSystem.UpdateRenderSystem = renderSystem;
            // These subscriptions route system notifications to the On handlers, which update the
            // masks before raising public events.
            afterBrakingSystem.ReelStoped += OnReelStoped;
            afterBrakingSystem.EntityStoped += OnEntityStoped;
            accelerationSystem.ReelAccelerating += OnReelAccelerating;
            accelerationSystem.ReelAccelerated += OnReelAccelerated;
            accelerationSystem.EntityAccelerated += OnEntityAccelerated;
            brakingSystem.DirectionChange += OnReelDirectionChange;

            // UpdateOrder ranks the systems: commands at 100, then acceleration, braking
            // calculation, braking, after-braking, movement, portal, placement, render and cache
            // mapping in steps of 100, with animation at 10000.
            commandSystem.UpdateOrder = 100;
            accelerationSystem.UpdateOrder = 200;
            brakingCalculationSystem.UpdateOrder = 300;
            brakingSystem.UpdateOrder = 400;
            afterBrakingSystem.UpdateOrder = 500;
            movementSystemSystem.UpdateOrder = 600;
            portalSystem.UpdateOrder = 700;
            placmentSystem.UpdateOrder = 800;
            renderSystem.UpdateOrder = 900;
            entityCacheMappingSystem.UpdateOrder = 1000;
            animationSystem.UpdateOrder = 10000;
        }

        protected virtual void RegisterSystems()
        {
            accelerationSystem.Register();
            brakingCalculationSystem.Register();
            brakingSystem.Register();
            afterBrakingSystem.Register();
            movementSystemSystem.Register();
            portalSystem.Register();
            placmentSystem.Register();
            renderSystem.Register();
            commandSystem.Register();
            animationSystem.Register();
            entityCacheMappingSystem.Register();
        }

        #region IUpdateable implimentation

        public event Action<IUpdateable> UpdateOrderChanged;
        public event Action<IUpdateable> ActiveChanged;

        public bool Active
        {
            get
            {
                return active;
            }
            set
            {
                // ActiveChanged fires only when the value actually changes; UpdateOrder below
                // follows the same rule.
                if (active != value)
                {
                    active = value;

                    if (ActiveChanged != null)
                    {
                        ActiveChanged(this);
                    }
                }
            }
        }

        public int UpdateOrder
        {
            get
            {
                return updateOrder;
            }
            set
            {
                if (updateOrder != value)
                {
                    updateOrder = value;

                    if (UpdateOrderChanged != null)
                    {
                        UpdateOrderChanged(this);
                    }
                }
            }
        }

        public void Update(GameTime time)
        {
            // Before Initialize there is no entity engine, so only the frame counter updates.
            if (_engine != null)
            {
                _engine.Update(time);
            }
            _fpsCounter.Update(time);
        }

        #endregion

        #region Implementation of IDisposable

        public void Dispose()
        {
            // Does nothing before Initialize, when no engine exists yet.
            if (_engine != null)
            {
                _engine.Dispose();
            }
        }

        #endregion
    }
}
