/*
 * Shows the two big-win celebration popups for a slot. Each method builds its popup from the UI
 * factory and animates the displayed win from zero up to the amount. It then awaits the view
 * context until the popup closes and disposes the animator and popup. The bonanza variant has a
 * share checkbox whose state is read from and written back to share settings, and it can close
 * itself during autospins or freespins unless the player touches the checkbox. The big-win variant
 * has no button wiring here: it ends on a touch caught by a touch hook, after a 5000 timeout, or
 * on caller cancellation, fading out through HidePopup.
 */
namespace SOLMETOR.Areas.MegaWin
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using SOLMETOR.Core.Extensions;

    using global::Core;

    using Ext.Popups.BigWin;
    using Ext.Popups.BonanzaWin;

    using Evtero;
    using Evtero.Ext;
    using Evtero.Utils;

    using SF.Common;
    using SF.Common.SocialNetwork;
    using SF.Common.UI;
    using SF.Common.UI.ViewContext;
    using SF.Common.Utils;

    using BRITEVEX.Machines.Slots.Components.Infra;
    using BRITEVEX.Machines.UI.Popups.MegaWin;
    using BRITEVEX.Shared;
    using BRITEVEX.Shared.Common.Model;
    using BRITEVEX.Shared.Login;
    using BRITEVEX.Shared.Settings;

    using Evtero.Scene.V2;

    /// <summary>
    /// Both Execute methods check the caller token once on entry. If it is already cancelled they
    /// return an empty OperationResult without creating any UI.
    /// </summary>
    public class ShowWinPopupCommand : CommandBase
    {
        private readonly UIFactory _uiFactory;

        private readonly Navigator _navigator;

        private readonly NavigationStack _navigationStack;

        private readonly Game _game;

        private readonly AppEventAggregator _appEventAggregator;

        private readonly ShareSettings _shareSettings;

        private readonly GameSession _gameSession;

        private readonly ISocialNetwork _socialNetwork;

        public ShowWinPopupCommand(
            UIFactory uiFactory,
            Navigator navigator,
            NavigationStack navigationStack,
            Game game,
            AppEventAggregator appEventAggregator,
            ShareSettings shareSettings,
            GameSession gameSession,
            ISocialNetwork socialNetwork)
        {
            _uiFactory = uiFactory;
            _navigator = navigator;
            _navigationStack = navigationStack;
            _game = game;
            _appEventAggregator = appEventAggregator;
            _shareSettings = shareSettings;
            _gameSession = gameSession;
            _socialNetwork = socialNetwork;
        }

        /// <summary>
        /// Returns whatever result the popup closes with through viewContext.Show. canUseAutoClose
        /// can only turn auto-close off; turning it on also needs the slot to be in autospins or
        /// freespins.
        /// </summary>
        public async Task<OperationResult<MegaWinResult>> ExecuteBonanzaWin(IViewContext viewContext, CancellationToken cancellationToken, double amount, SlotStateProvider slotState, bool canUseAutoClose = true)
        {
            if (!cancellationToken.IsCancellationRequested)
            {
                var content = _uiFactory.CreateAndInitialize<BonanzaWin>();
                var popup = new PopupContract<MegaWinResult>(content);
                // The content button and the popup accept each get their own delegate from
                // OkCommand, so either path ends in the same save, hide, then close sequence.
                content.OkCommand = OkCommand(content, popup, cancellationToken);
                popup.OnAccept = OkCommand(content, popup, cancellationToken);

                var animator = new Animator(content.FramePulse);
                content.ShowPopup();
                // The animation is started but not awaited, so the counter keeps running while the
                // share state loads and the popup is shown. Each step writes the value as
                // comma-separated text.
                animator.LinearInterpolation(
                    duration: 2500,
                    from: 0,
                    to: amount,
                    onValueChange: (v) => { content.DataModel.Win = v.ToCommaSeparatedString(); },
                    interpolationFunction: MathHelper.LinearInterpolation);

                // The checkbox starts from the stored preference; OkCommand writes the final state
                // back.
                content.IsSharingSelected = await _shareSettings.ShouldBeShareCheckboxSelected();

                // Linked to the caller token, so cancelling the command also stops auto-close.
                // Clicking the share checkbox cancels only this source, which turns auto-close off
                // for the rest of the popup so the timer cannot override the player's choice.
                var autoCloseTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
                content.ShareCheckBox.Clicked += () => { autoCloseTokenSource.Cancel(); };

                // Auto-close maps its boolean to Shared when true and Continued when false. The
                // null-conditional Stop below allows for StartAutoClose returning no timer.
                var autoCloseTimer = popup.StartAutoClose(
                    canUseAutoClose && (slotState.IsAutospins || slotState.IsFreespins),
                    b => b
                             ? MegaWinResult.Shared
                             : MegaWinResult.Continued,
                    content, _gameSession, _socialNetwork, autoCloseTokenSource.Token);

                var result = await viewContext.Show(
                    popup, cancellationToken);

                // Cancels auto-close once the popup has closed by any path, so the timer cannot
                // act on a closed popup.
                autoCloseTokenSource.Cancel();
                autoCloseTimer?.Stop();

                animator.Dispose();
                popup.Dispose();
                return result;
            }
            return new OperationResult<MegaWinResult>();
        }

        /// <summary>
        /// The lambda is async but is returned as an Action, so callers cannot await it. Only
        /// cancellation during HidePopup is caught inside it.
        /// </summary>
        private System.Action OkCommand(BonanzaWin content, PopupContract<MegaWinResult> popup, CancellationToken cancellationToken)
        {
            return async () =>
            {
                    // The choice is read and saved before hiding, so the result matches the
                    // checkbox at the moment of accepting.
                    var selectRes = content.IsSharingSelected ? MegaWinResult.Shared : MegaWinResult.Continued;
                    _shareSettings.SetSharingEnabled(content.IsSharingSelected);
                // A cancelled hide animation is swallowed so that DoClose still runs and the
                // awaiting Show receives the result.
                try
                {
                    await content.HidePopup(cancellationToken);
                }
                catch (OperationCanceledException)
                {
                }
                popup.DoClose(selectRes);
            };
        }

        /// <summary>
        /// There is no auto-close flag or share option here: a touch, the timeout or the caller
        /// token ends the popup.
        /// </summary>
        public async Task<OperationResult<MegaWinResult>> ExecuteBigWin(IViewContext viewContext, CancellationToken cancellationToken, double amount)
        {
            if (!cancellationToken.IsCancellationRequested)
            {
                var content = _uiFactory.CreateAndInitialize<BigWin>();
                var popup = new PopupContract<MegaWinResult>(content);

                var animator = new Animator(content.FramePulse);

                // A local source, separate from the caller token, lets the touch hook and the
                // timeout end the popup without cancelling the caller. The linked token fires on
                // either source.
                var tokenSource = new CancellationTokenSource();
                var linkedTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, tokenSource.Token);

                var touchHook = new TouchHook(
                    "Info",
                    _navigator,
                    _navigationStack,
                    _game.Platform.GameThreadEnvironment);

                // A touch that the hook reports as Canceled closes the popup by cancelling the
                // local source.
                touchHook.Canceled += () => tokenSource.Cancel();

                touchHook.Add(true);

                content.ShowPopup();

                animator.LinearInterpolation(
                    duration: 3500,
                    from: 0,
                    to: amount,
                    onValueChange: (v) => { content.DataModel.Win = v.ToCommaSeparatedString(); },
                    interpolationFunction: MathHelper.LinearInterpolation);
                
                // Caps display time: the local source cancels after 5000 even if nobody touches
                // the screen, which ends Show through the linked token.
                tokenSource.CancelAfter(5000);

                // Show returns when the linked token cancels, and the behavior runs HidePopup as
                // the fade-out.
                var result =
                    await
                    viewContext.Show(
                        popup, 
                        linkedTokenSource.Token, 
                        new GenericShowingBehaviorWithFadeOutTask()
                            {
                                FadeOutTask = () => content.HidePopup()
                            });

                // The touch hook is disposed after Show so touches stop being intercepted once the
                // popup is gone.
                touchHook.Dispose();
                animator.Dispose();
                popup.Dispose();
                return result;
            }
            return new OperationResult<MegaWinResult>();
        }
    }
}
