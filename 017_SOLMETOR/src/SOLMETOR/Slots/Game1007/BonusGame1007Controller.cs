/*
 * Runs one session of the three-reel bonus game against the bonus API. It loads and shows the
 * bonus scene, restores reels already played from the start response, and turns bottom-panel spin
 * and stop clicks into spin requests and reel stops on Bonus1007UI. Each spin requests a result
 * from the server while the reel rotates, holds the rotation for a minimum time, and stops the
 * reel at the stop click or a maximum time. When the UI reports the final stop, the win is shown,
 * added to the session balance and passed to Complete. A non-final stop reports a finished spin to
 * the bottom panel.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BRITEVEX.Shared.API.Model.GameNRE;
using SOLMETOR.Slots.Core;
using Evtero;
using Evtero.Content;
using Evtero.Fsm;
using Evtero.Scene.V2;
using SF.Common.Resources;
using SF.Common.Screen;
using SF.Common.Utils;
using BRITEVEX.Machines;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Utils;

namespace SOLMETOR.Slots.Game1007
{
    public class BonusGame1007Controller : BonusGameControllerBase
    {
        private readonly IGameContentProvider _gameContentProvider;
        private readonly ScreenSettings _screenSettings;
        private readonly BonusGameExecutableApi _api;
        private readonly MachinesEventAggregator _eventAggregator;
        private readonly GameSession _gameSession;

        private ResourceHierarchyHolder _cm;
        private Bonus1007UI _bonus1007UI;
        private IDisposable _bonusSpinSubscription;
        private IDisposable _bonusStopSubscription;
        /// <summary>
        /// Identifier from the start response, sent with every choose request.
        /// </summary>
        private long _bonusUniqueId;
        private CancellationTokenSource _spinCancellation;
        private Task _waitTimerTask;
        private CommonResponse _response;
        /// <summary>
        /// False while the start popup plays; a spin click during that time only skips the popup.
        /// </summary>
        private bool _isBonusStarted;
        private const int SpinMaxDelay = 3000;
        private const int SpinMinDelay = 1500;

        public BonusGame1007Controller(
            CommandFactory commandFactory,
            IGameContentProvider gameContentProvider,
            ScreenSettings screenSettings,
            BonusGameExecutableApi api,
            MachinesEventAggregator eventAggregator,
            GameSession gameSession,
            RootEventAggregator rootEventAggregator) : base(commandFactory, rootEventAggregator)
        {
            _gameContentProvider = gameContentProvider;
            _screenSettings = screenSettings;
            _api = api;
            _eventAggregator = eventAggregator;
            _gameSession = gameSession;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            _cm = _gameContentProvider.GameContentManagers(GameId);
            // The @ in the scene file name is replaced by the screen's aspect string, so each
            // screen ratio loads its own layout.
            var bonusRootSceneObject = ((IContentManager)_cm.Map["bonus"])
                .Load<SceneObject>("sceneBonus@.object".Replace("@", _screenSettings.ScreenRatio.AsAspectString()));
            bonusRootSceneObject.Initialize();
            _bonus1007UI = new Bonus1007UI(bonusRootSceneObject);
            // The weak subscriptions pass the controller in as h, so the aggregators hold it only
            // weakly; the returned tokens are disposed in OnDispose.
            _bonusSpinSubscription = _eventAggregator.BonusSpinClicked.WeakSubscribe(this, async (h, d) => await h.ProcessSpinStartClicked());
            _bonusStopSubscription = _eventAggregator.BonusStopClicked.WeakSubscribe(this, (h, d) => h.ProcessSpinStopClicked());
        }

        private void ProcessSpinStopClicked()
        {
            _spinCancellation.Cancel();
        }

        private async Task ProcessSpinStartClicked()
        {
            if (!_isBonusStarted)
            {
                // The first click during the popup skips it and reports a false response to the
                // panel without spinning.
                _isBonusStarted = true;
                SkipAnimation(null, null);
                _eventAggregator.BonusResponseRecieved.OnNext(false);
                return;
            }
            _bonus1007UI.SpinPressed();

            _spinCancellation = new CancellationTokenSource();

            // Two delays run alongside the request. The 3000 ms delay ends early when the stop
            // click cancels its token, and the 1500 ms delay cannot be cancelled. The reel
            // therefore spins at least 1.5 s, and otherwise until the later of the response and
            // either 3 s or the stop click.
            _waitTimerTask = GameTimer.Wait(SpinMaxDelay, Canvas.FramePulse, _spinCancellation.Token);
            var minDelayTask = GameTimer.Wait(SpinMinDelay, Canvas.FramePulse);
            _response = await _api.Choose(GameId, _bonusUniqueId, IsRestored, 0, null, ViewContext, StopToken);


            // On a failed request the bottom panel gets false and the reel stops where it is,
            // since CompleteSpin is never called.
            if (await HandleException(_response))
            {
                _bonus1007UI.StopSpin();
                _eventAggregator.BonusResponseRecieved.OnNext(false);
                return;
            }

            await minDelayTask;
            _eventAggregator.BonusResponseRecieved.OnNext(true);
            try
            {
                await _waitTimerTask;
            }
            catch (TaskCanceledException) { }
            CallAnimation(_response);
        }

        private void CallAnimation(CommonResponse response)
        {
            // Only the last icon is passed, since earlier reels keep their values in the UI; a
            // CLOSED bonus state makes this the final stop.
            _bonus1007UI.CompleteSpin(response.icons.Last(), response.bonusState == "CLOSED");
        }

        protected override async void OnStart()
        {
            base.OnStart();
            var start = await _api.Start(GameId, IsRestored, 0, ViewContext, StopToken);

            // On a failed start the scene is never added to the canvas and no UI handlers are
            // attached.
            if (await HandleException(start))
                return;

            _bonusUniqueId = start.bonusUniqueId;
            _bonus1007UI.Stopped += ProcessStopped;
            _bonus1007UI.Finish += ProcessFinish;
            Canvas.AddChild(_bonus1007UI.SceneObject);
            Restore(start);
            _bonus1007UI.SceneObject.IsTouchable = true;
            _bonus1007UI.SceneObject.TouchEvent += SkipAnimation;
            // Cleared before the popup so an early spin click skips it, and set again once the
            // popup has hidden.
            _isBonusStarted = false;
            _eventAggregator.EnableBonusBottomPanel.OnNext(Unit.Nothing);
            await _bonus1007UI.SceneObject.WaitForAnimationComplete("show_start_popup");
            await _bonus1007UI.SceneObject.WaitForAnimationComplete("hide_start_popup");
            _isBonusStarted = true;
            // Replays one reel transition per restored reel so the display reaches the reel to be
            // played next.
            await PlayRestoreAnimation(start);
        }

        private void Restore(CommonResponse start)
        {
            _bonus1007UI.RestoreState(start.icons);
        }

        private async void ProcessFinish()
        {
            _eventAggregator.DisableBonusBottomPanel.OnNext(Unit.Nothing);
            _eventAggregator.EnableBottomPanel.OnNext(Unit.Nothing);
            _eventAggregator.DisableBottomPanel.OnNext(Unit.Nothing);
            // The balance is credited and Complete is called only after the win animation has
            // finished.
            await _bonus1007UI.ShowWinData(_response);
            _gameSession.Balance += _response.totalWin;
            Complete(_response.totalWin);
        }

        private void ProcessStopped()
        {
            _eventAggregator.BonusSpinComplete.OnNext(true);
        }

        private async Task PlayRestoreAnimation(CommonResponse start)
        {
            if (start.icons != null && start.icons.Length > 0)
            {
                for (int i = 0; i < start.icons.Length; i++)
                    await _bonus1007UI.PlaySwitchAnimation(i);
            }
        }

        private void SkipAnimation(SceneObject s, Evtero.Events.AbstractTouchEvent e)
        {
            // Unsubscribes itself so the popup is skipped only once; the first spin click also
            // calls this method directly.
            _bonus1007UI.SceneObject.TouchEvent -= SkipAnimation;
            ((AbstractState)_bonus1007UI.SceneObject.StateMachine).FindStateById("show_start_popup").EnterAction.End();
        }

        protected override void OnStop()
        {
            // Undoes each subscription made in OnStart before removing the scene; OnDispose later
            // releases the scene, the click subscriptions and the content managers.
            _bonus1007UI.SceneObject.TouchEvent -= SkipAnimation;
            _bonus1007UI.Stopped -= ProcessStopped;
            _bonus1007UI.Finish -= ProcessFinish;
            Canvas.RemoveChild(_bonus1007UI.SceneObject);
            base.OnStop();
        }

        protected override void OnDispose()
        {
            _bonus1007UI.SceneObject.Dispose();
            _bonusSpinSubscription.Dispose();
            _bonusStopSubscription.Dispose();
            _cm.Dispose();
            base.OnDispose();
        }

    }
}
