/*
 * Defers outside commands to the engine's update. Each command wraps a call on the animation,
 * braking, accelerating or render system into an Action and queues it, and Update runs the queue
 * in first-in, first-out order. The target systems are assigned through the properties and read
 * only when an action runs. So a system must be set before the Update that runs the command, not
 * before the command is issued.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Evtero;
using Evtero.Entities;
using Evtero.Scene.V2;
using XLog;

namespace ReelsEngine.Systems
{
    public class CommandSystem : AbstractSystem, IAnimationSystemAware, IBrakingSystemAware, IAcceleratingSystemAware, IUpdateRenderSystemAware
    {
        #region Service Data
        private static readonly Logger Log = LogManager.Default.GetLogger("CommandSystem");

        #endregion

        #region Fields

        /// <summary>
        /// Holds pending routines in call order; it is drained fully in each Update.
        /// </summary>
        private readonly Queue<Action> _routineQueue;

        private AnimationSystem _animationSystem;
        private BrakingSystem _brakingSystem;
        private AcceleratingSystem _acceleratingSystem;
        private UpdateRenderSystem _updateRenderSystem;

        #endregion

        #region Properties

        public AnimationSystem AnimationSystem
        {
            set { _animationSystem = value; }
            get { return _animationSystem; }
        }

        public BrakingSystem BrakingSystem
        {
            set { _brakingSystem = value; }
            get { return _brakingSystem; }
        }

        public AcceleratingSystem AcceleratingSystem
        {
            set { _acceleratingSystem = value; }
            get { return _acceleratingSystem; }
        }

        public UpdateRenderSystem UpdateRenderSystem
        {
            set { _updateRenderSystem = value; }
            get { return _updateRenderSystem; }
        }

        #endregion

        #region Construction

        public CommandSystem(Engine engine)
            : base(engine)
        {
            _routineQueue = new Queue<Action>();
        }

        #endregion

        protected void Enqueue(Action action)
        {
            _routineQueue.Enqueue(action);
        }

        #region Commands to systems

        //Accelerating
        public void Start(int reel, Vector2D velocity, float time)
        {
            // The arguments are captured at call time, while _acceleratingSystem is read only when
            // the action runs.
            Action action = () => _acceleratingSystem.StartReel(reel, velocity, time);
            Enqueue(action);
        }

        public void StartEntity(int reel, int line, Vector2D velocity, float time)
        {
            Action action = () => _acceleratingSystem.StartEntity(reel, line, velocity, time);
            Enqueue(action);
        }

        public void ChangeVelocity(int reel, Vector2D velocity, float time)
        {
            Action action = () => _acceleratingSystem.AccelerateReel(reel, velocity, time);
            Enqueue(action);
        }

        //Braking
        public void Stop(int reel)
        {
            Action action = () => _brakingSystem.StopReel(reel);
            Enqueue(action);
        }

        public void StopEntity(int reel, int line)
        {
            Action action = () => _brakingSystem.StopEntity(reel, line);
            Enqueue(action);
        }

        //Render
        public void SetVisible(Entity entity, bool isVisible)
        {
            // A null entity is not checked here, unlike the animation commands.
            Enqueue(() => _updateRenderSystem.SetVisible(entity, isVisible));
        }

        //Animations
        public void StartAnimation(Entity entity, string animation)
        {
            // A null entity is rejected when the command is issued: it breaks into an attached
            // debugger, logs an error and queues nothing.
            if (entity == null)
            {
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
                Log.Error("StartAnimation: entity is null!");
                return;
            }

            Action action = () => _animationSystem.StartAnimation(entity, animation);
            Enqueue(action);
        }

        public void StopAnimation(Entity entity, string animation)
        {
            // Same null guard as StartAnimation.
            if (entity == null)
            {
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
                Log.Error("StopAnimation: entity is null!");
                return;
            }

            Action action = () => _animationSystem.StopAnimation(entity, animation);
            Enqueue(action);
        }

        public void StopAllAnimations()
        {
            Action action = () => _animationSystem.StopAllAnimations();
            Enqueue(action);
        }

        /// <summary>
        /// Lets callers run any routine in the same ordered slot as the built-in commands.
        /// </summary>
        public void Execute(Action routine)
        {
            Enqueue(routine);
        }

        #endregion

        #region Update

        public override void Update(GameTime time)
        {
            // Count is checked on every pass, so routines queued by a running routine run in the
            // same Update. Dequeue happens before the call, so a routine that throws is already
            // removed and the rest stay queued.
            while (_routineQueue.Count > 0)
            {
                _routineQueue.Dequeue()();
            }
        }
        #endregion
    }
}
