using System;
using System.Threading;
using System.Threading.Tasks;
using Evtero.Components;
using Evtero.Events;
using Evtero.Scene.V2;

namespace SF.Common.Utils
{
    public static class SceneStateExtensions
    {
        /// <summary>
        /// Completes when the enter animation of the named state of the object's state machine has
        /// played to its end; at once when there is no such state or animation.
        /// </summary>
        public static Task WaitForAnimationComplete(this SceneObject sceneObject, string stateId, CancellationToken token = default(CancellationToken))
        {
            var action = sceneObject.StateMachine?.FindStateById(stateId)?.EnterAction;
            if (action == null || action.IsDone)
            {
                return Task.CompletedTask;
            }
            var done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            Action onDone = () => done.TrySetResult(true);
            action.Done += onDone;
            var registration = token.Register(() => done.TrySetCanceled());
            return done.Task.ContinueWith(t =>
            {
                action.Done -= onDone;
                registration.Dispose();
                return t;
            }, TaskScheduler.Default).Unwrap();
        }

        /// <summary>
        /// Completes when the object's state machine posts the named event.
        /// </summary>
        public static Task WaitForObjectEvent(this SceneObject sceneObject, string eventName, CancellationToken token = default(CancellationToken))
        {
            var stateMachine = sceneObject.StateMachine;
            if (stateMachine == null)
            {
                return Task.CompletedTask;
            }
            var posted = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            Action<Event> onPosted = e =>
            {
                var named = e as ParamEvent<string>;
                if (named != null && named.Param == eventName)
                {
                    posted.TrySetResult(true);
                }
            };
            stateMachine.EventPosted += onPosted;
            var registration = token.Register(() => posted.TrySetCanceled());
            return posted.Task.ContinueWith(t =>
            {
                stateMachine.EventPosted -= onPosted;
                registration.Dispose();
                return t;
            }, TaskScheduler.Default).Unwrap();
        }

        /// <summary>
        /// Takes the object off its parent, keeping it initialized, so it can be added elsewhere.
        /// </summary>
        public static T ExtractedFromParent<T>(this T sceneObject) where T : SceneObject
        {
            sceneObject.Parent?.RemoveChild(sceneObject, ComponentRemoveMode.Remove);
            return sceneObject;
        }
    }
}
