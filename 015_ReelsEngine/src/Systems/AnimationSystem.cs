/*
 * Runs named icon animations. An animation is found by name in the scene object that the icon
 * model returns for an entity's reel and drawable index. The action is added to the action set of
 * every ProcessAnimation entity and recorded on the requesting entity as its DrawAnimation. Update
 * steps every action in those sets and, once an action is done, removes it and clears
 * DrawAnimation from each symbol that points to that same action instance. StopAnimation and
 * StopAllAnimations undo this before completion, and actions are always compared by reference.
 */
using System;
using System.Collections.Generic;
using Evtero;
using Evtero.Entities;
using Evtero.Actions.Interval;
using ReelsEngine.Components;
using Evtero.Utils;
using Evtero.Scene.V2;

namespace ReelsEngine.Systems
{
    public class AnimationSystem : AbstractSystem
    {
        #region Fields

        private readonly Index _drawIndex;
        private readonly Index _reelIndex;

        /// <summary>
        /// DrawAnimation holds the single action a symbol is showing; ProcessAnimation holds a
        /// SetArray of actions that Update steps.
        /// </summary>
        private readonly Index _drawAnimationIndex;
        private readonly Index _processAnimationIndex;

        private readonly IArrayHolder<Entity> _processAnimationEntities;
        private readonly IArrayHolder<Entity> _drawAnimationSymbols;

        private readonly IIconModel _iconModel;

        #endregion

        #region Properties

        public IIconModel IconModel
        {
            get { return _iconModel; }
        }

        #endregion

        #region Construction

        public AnimationSystem(Engine engine, IIconModel iconModel)
            :base(engine)
        {
            _iconModel = iconModel;

            this._drawIndex = engine.GetComponentIndex(ComponentNames.DrawableIndex);
            this._reelIndex = engine.GetComponentIndex(ComponentNames.ReelIndex);
            this._drawAnimationIndex = engine.GetComponentIndex(ComponentNames.DrawAnimation);
            this._processAnimationIndex = engine.GetComponentIndex(ComponentNames.ProcessAnimation);

            var filter = engine.GetFilterByIndex(_processAnimationIndex);
            this._processAnimationEntities = engine.GetEntities(filter);

            var drawAnimationFilter = engine.GetFilterByIndex(_drawAnimationIndex);
            this._drawAnimationSymbols = engine.GetEntities(drawAnimationFilter);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Virtual so a subclass can pick the scene object differently; the result may be null,
        /// which both start and stop treat as failure.
        /// </summary>
        protected virtual SceneObject GetSceneIcon(int reelIndex, int drawIndex)
        {
            return _iconModel.Icon(reelIndex, drawIndex, true);
        }

        /// <summary>
        /// Returns false and changes nothing when there is no scene object or no action under that
        /// name, so callers can tell an unknown animation from a started one.
        /// </summary>
        public virtual bool StartAnimation(Entity entity, string animation)
        {
            var drawIndex = entity.Get<int>(_drawIndex);
            var reelIndex = entity.Get<int>(_reelIndex);
            var sceneObject = GetSceneIcon(reelIndex, drawIndex);
            AbstractIntervalAction action;
            if (sceneObject == null || !sceneObject.Actions.TryGetValue(animation, out action))
                return false;

            var processAnimationEntities = _processAnimationEntities.Array;
            StartAnimations(sceneObject, processAnimationEntities, action);
            entity.AddComponent(ComponentNames.DrawAnimation, action);

            return true;
        }

        /// <summary>
        /// Begin runs only when Add reports the action as newly added, so an action already in a
        /// set is not restarted. With two process entities that both accept it, Begin runs twice.
        /// </summary>
        protected virtual void StartAnimations(SceneObject sceneIcon, Entity[] entities, AbstractIntervalAction action)
        {
            foreach (var entity in entities)
            {
                if (entity.Get<SetArray<AbstractIntervalAction>>(_processAnimationIndex).Add(action))
                {
                    action.Begin();
                }
            }
        }

        /// <summary>
        /// Every displayed action is ended and its DrawAnimation removed; actions that sit only in
        /// process sets are cleared without End being called.
        /// </summary>
        public virtual void StopAllAnimations()
        {
            foreach (var entity in _drawAnimationSymbols.Array)
            {
                entity.Get<AbstractIntervalAction>(_drawAnimationIndex).End();
                entity.RemoveComponent(ComponentNames.DrawAnimation);
            }

            foreach (var entity in _processAnimationEntities.Array)
            {
                entity.Get<SetArray<AbstractIntervalAction>>(_processAnimationIndex).Clear();
            }
        }

        /// <summary>
        /// Mirrors StartAnimation: the same lookup and the same false result. DrawAnimation is
        /// removed from this entity only, even if other symbols share the action.
        /// </summary>
        public virtual bool StopAnimation(Entity entity, string animation)
        {
            var drawIndex = entity.Get<int>(_drawIndex);
            var reelIndex = entity.Get<int>(_reelIndex);
            var sceneObject = GetSceneIcon(reelIndex, drawIndex);
            AbstractIntervalAction action;
            if (sceneObject == null || !sceneObject.Actions.TryGetValue(animation, out action))
                return false;

            var processAnimationEntities = _processAnimationEntities.Array;
            StopAnimations(sceneObject, processAnimationEntities, action);
            entity.RemoveComponent(ComponentNames.DrawAnimation);

            return true;
        }

        /// <summary>
        /// End is called once per process entity, whether or not that entity's set held the action.
        /// </summary>
        protected virtual void StopAnimations(SceneObject sceneIcon, Entity[] entities, AbstractIntervalAction action)
        {
            foreach (var entity in entities)
            {
                entity.Get<SetArray<AbstractIntervalAction>>(_processAnimationIndex).Remove(action);
                action.End();
            }
        }

        /// <summary>
        /// Each action advances by the Milliseconds value of the elapsed time, and finished actions
        /// are dropped here rather than by their owners.
        /// </summary>
        public override void Update(GameTime time)
        {
            foreach (var entity in _processAnimationEntities.Array)
            {
                var drawAnimations = entity.Get<SetArray<AbstractIntervalAction>>(_processAnimationIndex);
                for (int i = 0; i < drawAnimations.Array.Length; i++)
                {
                    var action = drawAnimations.Array[i];

                    action.Step(time.ElapsedTime.Milliseconds);

                    if (action.IsDone)
                    {
                        drawAnimations.Remove(action);

                        var drawAnimationSymbols = _drawAnimationSymbols.Array;
                        // A linear scan over all displayed symbols clears DrawAnimation on each
                        // one that shows the finished action, so StartAnimation's record does not
                        // outlive the action.
                        for (int j = 0; j < drawAnimationSymbols.Length; j++)
                        {
                            if (drawAnimationSymbols[j].Get<AbstractIntervalAction>(_drawAnimationIndex) == action)
                            {
                                drawAnimationSymbols[j].RemoveComponent(ComponentNames.DrawAnimation);
                            }
                        }
                    }
                }
            }
        }

        #endregion
    }
}
