/*
 * Starts and stops wild animations on single icons: each reel and icon position has a parent scene
 * object whose children "icon_N" carry state machines driven by string events. Start resets the
 * child to "default" and then sends the animation event, Stop sends only "default", and
 * AnimationDuration reads the duration of the matching state's enter action. All three build the
 * child id and the state name from the same index plus one, so they address the same state.
 */
using System;
using Evtero.Actions.Interval;
using Evtero.Events;
using Evtero.Fsm;
using Evtero.Scene.V2;
using ReelsEngine.Components;
using Evtero.Entities;

namespace ReelsEngine
{
    public class AdvancedWildActivator : IReelAnimationActivator
    {
        #region Fields


        SceneObject[][] _wilds;

        /// <summary>
        /// Sentinel animation number that selects the "cycle" state instead of the name
        /// convention's result; as a public static it is shared by every instance.
        /// </summary>
        public static int CycleAnimation = Int32.MaxValue;

        #endregion

        public AdvancedWildActivator(SceneObject[][] wilds, IReelAnimationNameConvention nameConvention)
        {
            _wilds = wilds;
            _nameConvention = nameConvention;
        }

        public AdvancedWildActivator(SceneObject[][] wilds)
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
            if (parameters.ReelNumber < _wilds.Length)
            {
                // An icon index of 0 starts nothing here.
                if (parameters.IconIndex > 0)
                {
                    string animationName;

                    int iconIndex = parameters.IconIndex;

                    animationName = parameters.AnimationNumber == CycleAnimation ? "cycle" : _nameConvention.GetStartStateName(parameters.AnimationNumber);

                    // Child ids are one above the icon index: IconIndex 2 with AnimationNumber 1
                    // under WildNameConvention finds "icon_3" and sends "wild1_3".
                    iconIndex++;
                    SceneObject icon = _wilds[parameters.ReelNumber][parameters.IconPosition].FindById<SceneObject>("icon_" + iconIndex);
                    if (icon == null)
                        return;
                    icon.StateMachine.SendEvent(new ParamEvent<string>("default"));
                    icon.StateMachine.SendEvent(new ParamEvent<string>(animationName + "_" + iconIndex));
                }
            }
        }

        public void Stop(IReelActivatorParameters parameters)
        {
            var index = parameters.IconIndex;

            if (parameters.ReelNumber < _wilds.Length)
            {
                if (index > 0)
                {
                    index++;
                    SceneObject icon = _wilds[parameters.ReelNumber][parameters.IconPosition].FindById<SceneObject>("icon_" + index);
                    // Without a matching child, the parent object itself is sent "default".
                    if (icon == null)
                        icon = _wilds[parameters.ReelNumber][parameters.IconPosition];
                    icon.StateMachine.SendEvent(new ParamEvent<string>("default"));
                }
            }
        }

        void SetVisible(int reelIndex, int iconPosition, bool visible)
        {
            Entity e = this.Engine.GetStopedEntity(reelIndex, iconPosition);
            if (e != null)
                Engine.SetVisible(e, visible);
        }

        public int AnimationDuration(IReelActivatorParameters parameters)
        {
            string animationName = parameters.AnimationNumber == CycleAnimation ? "cycle" : _nameConvention.GetStartStateName(parameters.AnimationNumber);
            var index = parameters.IconIndex;

            // Unlike Start and Stop, icon index 0 is not rejected here, so "icon_1" is looked up
            // in that case.
            if (parameters.ReelNumber < _wilds.Length)
            {
                index++;
                SceneObject icon = _wilds[parameters.ReelNumber][parameters.IconPosition].FindById<SceneObject>("icon_" + index);
                if (icon != null)
                {
                    BaseState startState = icon.StateMachine.FindStateById<BaseState>(animationName + "_" + index);
                    // A missing state gives 0, as do an unknown reel and a missing child.
                    return startState != null ? startState.EnterAction.DurationInMilliseconds : 0;
                }
            }

            return 0;
        }

        #endregion
    }
}
