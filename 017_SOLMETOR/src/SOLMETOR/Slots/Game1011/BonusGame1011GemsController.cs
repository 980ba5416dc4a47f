/*
 * Runs bonus game 8 for the current game. Initialization loads the gem scene and two popups for
 * the screen's aspect ratio. Start asks the API to open the bonus, shows the trigger popup,
 * replays earlier choices from the response and lets the player pick gems. Picks go to the API one
 * at a time through a chained task. When the server reports the state "CLOSED", Finish stops the
 * UI, shows the win popup, credits the balance and completes. OnStop detaches the scene, and
 * OnDispose releases the scenes and content.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using SOLMETOR.Slots.Core;
using Evtero;
using Evtero.Components;
using Evtero.Events;
using Evtero.Ext;
using Evtero.Ext.Scene;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common.Controllers.Infra;
using SF.Common.Resources;
using SF.Common.Screen;
using SF.Common.Utils;
using Core.Utils;
using BRITEVEX.Shared;
using BRITEVEX.Shared.API.Model.GameNRE;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;

namespace SOLMETOR.Slots.Game1011
{
    public class BonusGame1011GemsController : BonusGameControllerBase
    {
        private readonly IGameContentProvider _gameContentProvider;
        private readonly ScreenSettings _screenSettings;
        private readonly BonusGameExecutableApi _api;

        /// <summary>
        /// This is public because the UI divides gem values by it, and Finish uses it in the win
        /// formula.
        /// </summary>
        public const int BonusMultiplyer = 5;
        const int BonusGameId = 8;

        private readonly GameSession _gameSession;

        private ResourceHierarchyHolder _cmp;
        private SceneObject _startGamePopup;
        private SceneObject _winPopup;

        /// <summary>
        /// This id comes from the start response and is sent with every choice.
        /// </summary>
        private long _bonusUniqueId;

        private Bonus1011GemsUI _bonusUI;

        private SelectorPopupAnimator _animator;

        /// <summary>
        /// This holds the tail of the chain of picks. A result of true lets the next pick go ahead;
        /// false makes every later pick stop.
        /// </summary>
        private Task<bool> _task;

        public BonusGame1011GemsController(CommandFactory commandFactory,
                                           IGameContentProvider gameContentProvider,
                                           ScreenSettings screenSettings,
                                           BonusGameExecutableApi api,
                                           GameSession gameSession,
                                           RootEventAggregator rootEventAggregator)
            : base(commandFactory, rootEventAggregator)
        {
            _gameContentProvider = gameContentProvider;
            _screenSettings = screenSettings;
            _api = api;
            _gameSession = gameSession;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            _cmp = _gameContentProvider.GameContentManagers(GameId);

            // The "@" in the asset name is replaced by the aspect string of the current screen
            // ratio.
            var bonusScene = _cmp.Map["bonus"].Load<SceneObject>("sceneBonusGems@.object".Replace("@", _screenSettings.ScreenRatio.AsAspectString()));
            bonusScene.Initialize();
            _bonusUI = new Bonus1011GemsUI(bonusScene);

            _startGamePopup = _cmp.Map["common/popups"].Load<SceneObject>("sceneBonusTriggered@.object".Replace("@", _screenSettings.ScreenRatio.AsAspectString()));
            _startGamePopup.Initialize();

            _winPopup = _cmp.Map["common/popups"].Load<SceneObject>("sceneWin@.object".Replace("@", _screenSettings.ScreenRatio.AsAspectString()));
            _winPopup.Initialize();
        }

        protected override async void OnStart()
        {
            base.OnStart();

            CommonResponse spin = await _api.Start(GameId, IsRestored, BonusGameId, ViewContext, StopToken);

            // When HandleException returns true, start ends here and the gem UI is never shown.
            if (await HandleException(spin))
                return;

            _bonusUniqueId = spin.bonusUniqueId;

            _animator = new SelectorPopupAnimator(_startGamePopup, 1);

            await ShowPopup(_startGamePopup);

            // Earlier picks are replayed before Appearance, so those gems are already disabled and
            // left out of blinking.
            _bonusUI.Restore(spin.userChoices, spin.values);

            Canvas.AddChild(_bonusUI.SceneObject);
            _bonusUI.ItemClicked += OnGemSelected;

            // The chain starts as a completed true, so the first pick goes ahead at once.
            _task = Task.FromResult(true);

            _bonusUI.Appearance();
        }

        private async void OnGemSelected(int index)
        {
            TaskCompletionSource<bool> taskCompletionSource = new TaskCompletionSource<bool>();
            Task<bool> prevTask = _task;
            // _task is replaced before any await, so quick clicks queue in click order. If A is
            // clicked and then B, B's link waits for A's, and B runs only when A set true.
            _task = Exec.AsyncBlock(async () =>
            {
                await prevTask;
                return await taskCompletionSource.Task;
            }).Build();

            // A false from the previous pick is passed on, so no later pick calls the API.
            if (!await prevTask)
            {
                taskCompletionSource.TrySetResult(false);
                return;
            }

            var response = await _api.Choose(GameId, _bonusUniqueId, IsRestored, index, null, ViewContext, StopToken);
            if (await HandleException(response))
            {
                taskCompletionSource.TrySetResult(false);
                return;
            }

            bool complete = response.bonusState == "CLOSED";

            // The last entry of the response values is shown on this gem.
            _bonusUI.SetResult(index, response.values.Last(), complete);

            if (complete)
            {
                // Setting false drops any picks still queued before the bonus finishes.
                taskCompletionSource.TrySetResult(false);
                Finish(response);
            }
            else
                taskCompletionSource.TrySetResult(true);
        }

        private async void Finish(CommonResponse spin)
        {
            _bonusUI.Stop();

            //dis falling gems end
            await 1000.Wait(Canvas.FramePulse);

            double winAmmount = spin.totalWin;

            // The formula shows totalbet × 5 and amount ÷ 5; for example, totalbet 2 and amount 50
            // show "10 X 10".
            UpdateWinInfo(winAmmount, spin.totalbet * BonusMultiplyer, spin.amount / BonusMultiplyer);

            await ShowPopup(_winPopup, 1500);

            // The session balance is credited only after the win popup has played.
            _gameSession.Balance += winAmmount;

            Complete(winAmmount);
        }

        private void UpdateWinInfo(double totalWin, double bet, double win)
        {
            _winPopup.FindById<TextRendererSceneObject>("WinText").Text = totalWin.ToShortenedString(6);
            _winPopup.FindById<SceneObject>("Formula").StateMachine.SendEvent(new ParamEvent<string>("show"));
            _winPopup.FindById<TextRendererSceneObject>("FormulaText").Text = string.Format("{0} X {1}", bet.ToShortenedString(6), win.ToCommaSeparatedString());
        }

        protected async Task ShowPopup(SceneObject popup, int millisecondsToShow = 3000)
        {
            var window = new SuperDoubleMisteryJewelsPopup(popup);

            // A fade layer at 0.8 is placed behind the popup window and removed together with it.
            var fadeBack = new FadeSceneObject(ViewContext.View.Game, 0.8f);
            ViewContext.View.AddChild(fadeBack);
            fadeBack.AddChild(window);

            //animating popup
            await popup.WaitForAnimationComplete("play");

            await millisecondsToShow.Wait(Canvas.FramePulse);

            await popup.WaitForAnimationComplete("disappearance");

            // When a stop has been requested, this returns without removing the fade layer.
            if (StopToken.IsCancellationRequested) return;

            ViewContext.View.RemoveChild(fadeBack, ComponentRemoveMode.FadeOut);
        }

        protected override void OnStop()
        {
            // Only the gem scene is detached here; scenes are disposed later in OnDispose.
            Canvas.RemoveChild(_bonusUI.SceneObject);
            base.OnStop();
        }

        protected override void OnDispose()
        {
            _bonusUI.Dispose();
            _startGamePopup.Dispose();
            _winPopup.Dispose();
            _cmp.Dispose();
            base.OnDispose();
        }
    }
}
