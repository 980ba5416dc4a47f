/*
 * Shows notification scene objects on a canvas and removes them when their animation ends. Execute
 * adds a notification supplied by the caller to the tooltip controller's canvas. It plays either
 * the object's own animation or the "show" animation of its "Mode" child, then removes it in a
 * finally block. ExecuteMachineLocked creates its own notification, plays "next_machine_locked"
 * and uses _isShown so that runs do not overlap.
 */
using System.Threading;
using Evtero.Components;
using Evtero.Scene.V2;
using SF.Common;
using SF.Common.Utils;
using BRITEVEX.Shared;
using UI.Common;

namespace SOLMETOR.Areas.Share
{
    public class ShowNotificationCommand : CommandBase
    {
        /// <summary>
        /// True while a machine-locked notification is playing, so a second call during that time
        /// returns without showing anything.
        /// </summary>
        private bool _isShown = false;

        private readonly UIFactory _uiFactory;

        public ShowNotificationCommand(UIFactory uiFactory)
        {
            _uiFactory = uiFactory;
        }

        protected static XLog.Logger Log = XLog.LogManager.Default.GetLogger("ShowNotificationCommand");

        public async System.Threading.Tasks.Task Execute(SOLMETOR.LobbyScreen.TooltipNotificationController tooltipNotificationController, SceneObject notification,
            CancellationToken cancellationToken)
        {
            // The linked token cancels when either the controller stops or the caller cancels.
            // Only the INotificationSceneObject path passes it on to the animation.
            var ct = CancellationTokenSource.CreateLinkedTokenSource(tooltipNotificationController.StopToken, cancellationToken);
            if (ct.IsCancellationRequested)
            {
                ct.Dispose();
                return;
            }
            try
            {
                tooltipNotificationController.Canvas.AddChild(notification);
                var animatedNotification = notification as INotificationSceneObject;
                if (null != animatedNotification)
                {
                    await animatedNotification.PlayAnimation(ct.Token);
                }
                else
                {
                    await notification.FindById<SceneObject>("Mode").WaitForAnimationComplete("show");
                }
            }
            catch (System.Exception ex)
            {
                // Exceptions, cancellation included, are logged and swallowed, so a caller
                // awaiting Execute never sees a failure.
                Log.Fatal("Exception while showing notification", ex);
            }
            finally
            {
                // This only removes the object without disposing it, because the caller supplied
                // it.
                tooltipNotificationController.Canvas.RemoveChild(notification);
            }
            ct.Dispose();
        }

        public async void ExecuteMachineLocked(SceneObject canvas, CancellationToken cancellationToken)
        {
            if (cancellationToken.IsCancellationRequested || _isShown)
                return;

            _isShown = true;

            var notification = _uiFactory.CreateAndInitialize<Notification>();

            canvas.AddChild(notification);

            await notification.FindById<SceneObject>("Mode").WaitForAnimationComplete("next_machine_locked");

            // The flag is cleared before the cancellation check, so later calls are allowed even
            // after a cancelled run.
            _isShown = false;
            if (cancellationToken.IsCancellationRequested)
                return;

            // This notification was created here, so it is disposed as it is removed.
            canvas.RemoveChild(notification, ComponentRemoveMode.Dispose);
        }
    }
}
