/*
 * Closes a popup automatically once a one-shot GameTimer elapses, choosing the close result from
 * sharing conditions. The shorter overload passes 3000 as the duration. When condition is false
 * nothing is started and null is returned; otherwise the running timer is returned to the caller.
 */
using System;
using System.Threading;
using Communicator.Core;
using Evtero;
using SF.Common.UI;
using SF.Common.SocialNetwork;
using BRITEVEX.Shared.Common.Model;

namespace SOLMETOR.Core.Extensions
{
    public static class PopupExtension
    {
        public static GameTimer StartAutoClose<T>(this Popup<T> popup, bool needToCloseIf, Func<bool, T> possiblyComplete, IShareablePopup shareablePopup, GameSession gameSession, ISocialNetwork socialNetwork, CancellationToken cancellationToken)
        {
            return StartAutoClose(popup, 3000, needToCloseIf, possiblyComplete, shareablePopup, gameSession, socialNetwork, cancellationToken);
        }

        public static GameTimer StartAutoClose<T>(this Popup<T> popup, int duration, bool condition, Func<bool, T> closeResultFunc, IShareablePopup content, GameSession gameSession, ISocialNetwork socialNetwork, CancellationToken token)
        {
            if (condition)
            {
                var timer = new GameTimer((float)duration, GameTimer.TimerMode.OneTime);
                timer.Elapsed += async () =>
                {
                    // Confirm needs sharing selected (or no content passed), a Facebook login and
                    // the PublishActions permission. Because && short-circuits, the permission is
                    // only queried when the first two hold.
                    var confirm = (content?.IsSharingSelected ?? true) && gameSession.LoginMode == LoginMode.Facebook && await socialNetwork.HasPermission(SocialNetworkPermission.PublishActions);
                    if (!token.IsCancellationRequested)
                        popup.DoClose(closeResultFunc(confirm));
                };
                timer.Start();
                return timer;
            }

            return null;
        }
    }
}
