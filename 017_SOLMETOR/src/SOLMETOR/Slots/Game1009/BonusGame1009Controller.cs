/*
 * Runs one bonus round. It loads the bonus scenes for the current screen aspect and asks the
 * server to start the bonus, then plays the triggered and intro animations. After that, spins
 * alternate: a start (bottom panel click, intro tap or the UI's Stopped event) is followed by a
 * server Choose on stop, until the UI raises Finish, which shows the win, adds it to the balance
 * and completes. Handlers share _bonusUniqueId from Start, the _choises counter, the latest
 * _response and the _isStart intro flag. OnInitialize builds the UI that OnStart wires and OnStop
 * unwires, and OnDispose releases subscriptions and content.
 */
using System;
using System.Threading.Tasks;
using SOLMETOR.Slots.Core;
using SF.Common.Controllers.Infra;
using SF.Common.Resources;
using SF.Common.Screen;
using SF.Common.Utils;
using BRITEVEX.Machines;
using BRITEVEX.Shared;
using BRITEVEX.Shared.API.Model.GameNRE;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Utils;
using Evtero;
using Evtero.Components;
using Evtero.Events;
using Evtero.Scene.V2;

namespace SOLMETOR.Slots.Game1009
{
    public class BonusGame1009Controller : BonusGameControllerBase
    {
        private readonly IGameContentProvider _gameContentProvider;
        private readonly ScreenSettings _screenSettings;
        private readonly BonusGameExecutableApi _api;
        private readonly MachinesEventAggregator _eventAggregator;
        private readonly GameSession _gameSession;

        private ResourceHierarchyHolder _cm;
        private Bonus1009UI _bonus1009UI;

        /// <summary>
        /// Kept so OnDispose can end both event-aggregator subscriptions.
        /// </summary>
        private IDisposable _bonusSpinSubscription;
        private IDisposable _bonusStopSubscription;

        /// <summary>
        /// Returned by Start and passed to every Choose call.
        /// </summary>
        private long _bonusUniqueId;
        /// <summary>
        /// Latest Choose result; ProcessFinish reads its totalWin for the win text, the balance and
        /// Complete.
        /// </summary>
        private CommonResponse _response;
        /// <summary>
        /// True from the end of OnStart until the first spin start, so only that call fades out and
        /// removes the intro.
        /// </summary>
        private bool _isStart;
        /// <summary>
        /// Index of the next choice sent to Choose, seeded by Restore; with two restored
        /// userChoices the next Choose sends 2 and the counter becomes 3.
        /// </summary>
        private int _choises;

        public BonusGame1009Controller(CommandFactory commandFactory, IGameContentProvider gameContentProvider,
            ScreenSettings screenSettings, BonusGameExecutableApi api, MachinesEventAggregator eventAggregator, GameSession gameSession,
            RootEventAggregator rootEventAggregator)
            : base(commandFactory, rootEventAggregator)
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
            var aspectStr = _screenSettings.ScreenRatio.AsAspectString();
            _cm = _gameContentProvider.GameContentManagers(GameId);

            // The aspect string fills the "@" placeholder so the scene variant matches the screen
            // ratio; the same pattern is used for the triggered, intro and win scenes.
            var sceneStr = "sceneBonus@.object".Replace("@", aspectStr);
            var sceneObject = _cm.Map["bonus"].Load<SceneObject>(sceneStr);
            sceneObject.Initialize();

            // The triggered, intro, win and background-sound scenes come from this content group,
            // while only the main scene comes from "bonus".
            var prCm = _cm.Map["common/popups"];

            var sceneTriggeredStr = "sceneBonusTriggered@.object".Replace("@", aspectStr);
            var sceneTriggeredObject = prCm.Load<SceneObject>(sceneTriggeredStr);
            sceneTriggeredObject.Initialize();

            var sceneIntroStr = "sceneIntro@.object".Replace("@", aspectStr);
            var sceneIntroObject = prCm.Load<SceneObject>(sceneIntroStr);
            sceneIntroObject.Initialize();

            var sceneWinStr = "sceneWin@.object".Replace("@", aspectStr);
            var sceneWinObject = prCm.Load<SceneObject>(sceneWinStr);
            sceneWinObject.Initialize();

            var sceneSoundBgObject = prCm.Load<SceneObject>("sceneBgSound.object");
            sceneSoundBgObject.Initialize();

            _bonus1009UI = new Bonus1009UI(sceneObject, sceneTriggeredObject, sceneIntroObject, sceneWinObject, sceneSoundBgObject);
            // A bottom-panel spin click takes the same start path as an intro tap and the UI's
            // Stopped event.
            _bonusSpinSubscription = _eventAggregator.BonusSpinClicked.WeakSubscribe(this, async (h, d) => { await ProcessSpinStartClicked(); });
            _bonusStopSubscription = _eventAggregator.BonusStopClicked.WeakSubscribe(this, (h, d) =>
            {
                ProcessSpinStopClicked();
            });
        }

        protected override async void OnStart()
        {
            base.OnStart();
            var start = await _api.Start(GameId, IsRestored, 0, ViewContext, StopToken);
            // When HandleException reports a failure, OnStart returns before any UI event is wired
            // or scene added.
            if (await HandleException(start))
                return;

            _bonusUniqueId = start.bonusUniqueId;
            
            _bonus1009UI.Stopped += ProcessStopped;
            _bonus1009UI.Finish += ProcessFinish;
            // Made touchable so a tap can cut the triggered animation short through SkipAnimation.
            _bonus1009UI.Triggered.IsTouchable = true;
            _bonus1009UI.Triggered.TouchEvent += SkipAnimation;
            Canvas.AddChild(_bonus1009UI.Sound);
            _bonus1009UI.Sound.StateMachine.SendEvent(new ParamEvent<string>("loop_bg"));
            Canvas.AddChild(_bonus1009UI.Triggered);

            // Both animations must finish before the triggered scene is removed and the main scene
            // shown.
            await _bonus1009UI.Triggered.WaitForAnimationComplete("play");
            await _bonus1009UI.Triggered.WaitForAnimationComplete("disappearance");
            Canvas.RemoveChild(_bonus1009UI.Triggered);

            Canvas.AddChild(_bonus1009UI.SceneObject);
            // Runs after the main scene is on the canvas and applies the server state, including
            // the choice count.
            Restore(start);

            Canvas.AddChild(_bonus1009UI.Intro);

            _bonus1009UI.Intro.IsTouchable = true;
            _bonus1009UI.Intro.StateMachine.SendEvent(new ParamEvent<string>("play"));

            // The intro tap handler is attached only after 500 ms, so a tap in that first half
            // second does not start a spin.
            await GameTimer.Wait(500, Canvas.FramePulse);
            _bonus1009UI.Intro.TouchEvent += SkipIntroAnimation;
            _eventAggregator.EnableBonusBottomPanel.OnNext(Unit.Nothing);

            _isStart = true;
        }

        private async void SkipIntroAnimation(SceneObject arg1, AbstractTouchEvent arg2)
        {
            // Unsubscribing first means a second tap cannot start another spin.
            _bonus1009UI.Intro.TouchEvent -= SkipIntroAnimation;
            await ProcessSpinStartClicked();
        }

        private void SkipAnimation(SceneObject s, AbstractTouchEvent e)
        {
            _bonus1009UI.Triggered.TouchEvent -= SkipAnimation;
            // Ends the enter action of the triggered scene's "play" state, cutting that animation
            // short.
            _bonus1009UI.Triggered.StateMachine.FindStateById("play").EnterAction.End();
        }

        private void Restore(CommonResponse start)
        {
            _bonus1009UI.Restore(start);
            // A null userChoices array counts as zero choices.
            _choises = start.userChoices?.Length ?? 0;
        }

        private async void ProcessFinish()
        {
            _eventAggregator.DisableBonusBottomPanel.OnNext(Unit.Nothing);
            _eventAggregator.EnableBottomPanel.OnNext(Unit.Nothing);
            _eventAggregator.DisableBottomPanel.OnNext(Unit.Nothing);
            _bonus1009UI.Win.FindById<TextRendererSceneObject>("WinText").Text = _response.totalWin.ToShortenedString(6, "#,0", true);
            _bonus1009UI.Sound.StateMachine.SendEvent(new ParamEvent<string>("stop_bg"));
            Canvas.AddChild(_bonus1009UI.Win);

            // The win scene stays up at least 4000 ms, even if its "play" animation ends sooner,
            // before it plays "disappearance".
            await Task.WhenAll(
                _bonus1009UI.Win.WaitForAnimationComplete("play"),
                GameTimer.Wait(4000, Canvas.FramePulse)
                );
            await _bonus1009UI.Win.WaitForAnimationComplete("disappearance");
            Canvas.RemoveChild(_bonus1009UI.Win);

            // The balance is raised only after the win scene is removed, and Complete receives the
            // same total.
            _gameSession.Balance += _response.totalWin;
            Complete(_response.totalWin);
        }

        private async void ProcessStopped()
        {
            // Each time the UI reports a stopped spin, the next spin starts without a click.
            await ProcessSpinStartClicked();
        }

        private async void ProcessSpinStopClicked()
        {
            // The post-increment sends the current index and advances the counter even if the
            // request then fails.
            _response = await _api.Choose(GameId, _bonusUniqueId, IsRestored, _choises++, null, ViewContext, StopToken);

            if (await HandleException(_response))
            {
                // On failure the UI is not told, and listeners get false instead of the response.
                _eventAggregator.BonusResponseRecieved.OnNext(false);
                return;
            }
            await _bonus1009UI.SpinStoped(_response);
        }

        private async Task ProcessSpinStartClicked()
        {
            if (_isStart)
            {
                _isStart = false;
                await _bonus1009UI.Intro.WaitForAnimationComplete("disappearance");
                Canvas.RemoveChild(_bonus1009UI.Intro);
            }
            // Tells the UI to spin, then signals listeners with true that a spin is under way.
            _bonus1009UI.SpinPressed();
            _eventAggregator.BonusResponseRecieved.OnNext(true);
        }

        protected override void OnStop()
        {
            // Unwires every handler OnStart may have attached; Intro, Triggered and Win are
            // removed from the canvas elsewhere, so only Sound and the main scene are removed
            // here.
            _bonus1009UI.Intro.TouchEvent -= SkipIntroAnimation;
            _bonus1009UI.Triggered.TouchEvent -= SkipAnimation;
            _bonus1009UI.Stopped -= ProcessStopped;
            _bonus1009UI.Finish -= ProcessFinish;
            Canvas.RemoveChild(_bonus1009UI.Sound);
            Canvas.RemoveChild(_bonus1009UI.SceneObject);
            base.OnStop();
        }

        protected override void OnDispose()
        {
            // Releases the UI, both aggregator subscriptions and the game content loaded in
            // OnInitialize.
            _bonus1009UI.Dispose();
            _bonusSpinSubscription.Dispose();
            _bonusStopSubscription.Dispose();
            _cm.Dispose();
            base.OnDispose();
        }
    }
}
