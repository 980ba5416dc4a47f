/*
 * Plays a named state on a scene object's state machine and waits until that state's enter action
 * finishes. Begin sends the name as an event, finds the state with that id, hooks the handler,
 * then starts the base wait. The handler ends the wait through the inherited Skip flag.
 */
using System;
using Evtero;
using Evtero.Actions;
using Evtero.Actions.Interval;
using Evtero.Events;
using Evtero.Fsm;
using Evtero.Scene.V2;
using ReelsEngine.BaseGame;

namespace SOLMETOR.Core.ActionPlan
{
    public class AnimationAction : WaitAction
    {
        private readonly SceneObject _sceneObject;
        private readonly string _animationName;
        private AbstractState _state;

        public AnimationAction(SceneObject sceneObject, string animationName)
        {
            this._sceneObject = sceneObject;
            this._animationName = animationName;
        }

        public override void Begin()
        {
            this._sceneObject.StateMachine.SendEvent(new ParamEvent<string>(this._animationName));
            this._state = this._sceneObject.StateMachine.FindStateById(this._animationName);
            this._state.EnterAction.Done += new Action(this.OnEnterActionDone);
            base.Begin();
        }

        private void OnEnterActionDone()
        {
            // Unhooked so that a later entry into the same state leaves this action alone.
            this._state.EnterAction.Done -= new Action(this.OnEnterActionDone);
            this.Skip = true;
        }
    }
}
