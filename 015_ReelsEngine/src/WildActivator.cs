/*
 * Plays whole-reel wild animations with one scene object per reel, driven by string events on its
 * state machine, and names states through an IReelAnimationNameConvention, by default
 * WildNameConvention. Start resets the object to "default" and sends the animation name, Stop
 * sends the convention's stop name, and AnimationDuration reads the duration of that state's enter
 * action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evtero.Scene.V2;
using Evtero.Fsm;
using Evtero.Actions.Interval;
using Evtero.Events;

namespace ReelsEngine
{
    public class WildNameConvention : IReelAnimationNameConvention
    {
        #region IReelAnimationNameConvention implementation

        /// <summary>
        /// Animation number 2 gives "wild2".
        /// </summary>
        public string GetStartStateName(int animationNum)
        {
            return string.Format("wild{0}", animationNum);
        }

        public string GetStopStateName()
        {
            return "default";
        }

        #endregion
    }

    public class WildActivator : IReelAnimationActivator
    {
        #region Fields

        /// <summary>
        /// One scene object per reel, indexed by reel number; reel numbers at or beyond Count are
        /// ignored by every method.
        /// </summary>
        IList<SceneObject> _wilds;

        /// <summary>
        /// Sentinel animation number that selects the "cycle" state; as a public static it is
        /// shared by all instances.
        /// </summary>
        public static int CycleAnimation = Int32.MaxValue;
        #endregion

        public WildActivator(IList<SceneObject> wilds, IReelAnimationNameConvention nameConvention)
        {
            _wilds = wilds;
            _nameConvention = nameConvention;
        }

        public WildActivator(IList<SceneObject> wilds)
            : this(wilds, new WildNameConvention())
        {
        }

        #region IReelAnimationActivator implementation

        IReelAnimationNameConvention _nameConvention;

        public ReelEngine Engine
        {
            get;
            set;
        }

        public void Start(IReelActivatorParameters parameters)
        {
            if (parameters.ReelNumber < _wilds.Count)
            {
                // The object is sent "default" before the animation event.
                _wilds[parameters.ReelNumber].StateMachine.SendEvent(new ParamEvent<string>("default"));

                string animationName = parameters.AnimationNumber == CycleAnimation ? "cycle" : _nameConvention.GetStartStateName(parameters.AnimationNumber);
                _wilds[parameters.ReelNumber].StateMachine.SendEvent(new ParamEvent<string>(animationName));
            }
        }

        public void Stop(IReelActivatorParameters parameters)
        {
            if (parameters.ReelNumber < _wilds.Count)
            {
                _wilds[parameters.ReelNumber].StateMachine.SendEvent(new ParamEvent<string>(_nameConvention.GetStopStateName()));
            }
            
        }

        public int AnimationDuration(IReelActivatorParameters parameters)
        {
            string animationName = parameters.AnimationNumber == CycleAnimation ? "cycle" : _nameConvention.GetStartStateName(parameters.AnimationNumber);

            if (parameters.ReelNumber < _wilds.Count)
            {
                // A state with no enter action gives 0, as does a reel number out of range.
                var startAction = _wilds[parameters.ReelNumber].StateMachine.FindStateById<BaseState>(animationName).EnterAction;
                return startAction != null ? startAction.DurationInMilliseconds : 0;
            }

            return 0;
        }

        #endregion
    }
}
