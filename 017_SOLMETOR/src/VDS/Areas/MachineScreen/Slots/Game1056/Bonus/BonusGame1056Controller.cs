/*
 * Runs a round-based bonus game. It loads a bonus scene for the screen's aspect ratio, plays a
 * trigger popup unless the game is restored, and starts the bonus through the API. It then keeps
 * requesting choices and showing their results until the UI reports the bonus finished. The last
 * total win is added to the session balance and passed to Complete. Cancelling StopToken ends the
 * game with -1. The bonus scene is added to the canvas in Process, removed in OnStop, and disposed
 * together with the content in OnDispose.
 */
namespace VDS.Areas.MachineScreen.Slots.Game1056.Bonus
{
    using System;
    using System.Threading.Tasks;
    using SOLMETOR.Slots.Core;
    using Evtero.Content;
    using Evtero.Scene.V2;
    using SF.Common.Resources;
    using SF.Common.Screen;
    using SF.Common.Utils;
    using BRITEVEX.Shared;
    using BRITEVEX.Shared.API.Model.GameNRE;
    using BRITEVEX.Shared.Common;
    using BRITEVEX.Shared.Common.Model;

    internal class BonusGame1056Controller : BonusGameControllerBase
    {
        private const string PopupAppearState = "play";
        private const string PopupDisappearState = "disappearance";

        private readonly BonusGameExecutableApi _api;
        private Bonus1056Ui _bonusUi;
        private readonly GameSession _gameSession;
        private readonly IGameContentProvider _gameContentProvider;
        private readonly ScreenSettings _screenSettings;
        private ResourceHierarchyHolder _contentManager;

        public BonusGame1056Controller(BonusGameExecutableApi api,
                                       CommandFactory commandFactory,
                                       GameSession gameSession,
                                       IGameContentProvider gameContentProvider,
                                       ScreenSettings screenSettings,
                                       RootEventAggregator rootEventAggregator)
            : base(commandFactory, rootEventAggregator)
        {
            _api = api;
            _gameSession = gameSession;
            _gameContentProvider = gameContentProvider;
            _screenSettings = screenSettings;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            _contentManager = _gameContentProvider.GameContentManagers(GameId);
            // The '@' in the asset name is replaced by the aspect string, so a separate scene file
            // is loaded for each screen ratio.
            var bonusSo = _contentManager.Map["bonus"].Load<SceneObject>("sceneBonus@.object".Replace("@", _screenSettings.ScreenRatio.AsAspectString()));
            _bonusUi = new Bonus1056Ui(bonusSo, _contentManager.Root);
        }

        protected override async void OnStart()
        {
            base.OnStart();

            try
            {
                // OnStart is async void, so the exception is caught here. The
                // OperationCanceledException thrown by the ThrowIfCancellationRequested checks in
                // Process ends the game with -1.
                await Process();
            }
            catch (OperationCanceledException)
            {
                Complete(-1);
            }
        }

        private async Task Process()
        {
            if (!IsRestored)
            {
                await ShowInitialPopup();

                if (StopToken.IsCancellationRequested)
                {
                    Complete(-1);
                    return;
                }
            }

            var response = await _api.Start(GameId, IsRestored, 0, ViewContext, StopToken);
            // When HandleException returns true, Process stops without calling Complete itself.
            if (await HandleException(response))
            {
                return;
            }

            var bonusId = response.bonusUniqueId;
            var totalWin = 0.0;
            var isFinished = false;
            // round counts down the remaining rounds, starting at 4. It decides the flag sent with
            // each Choose, which is 0 while round is above 1 and 1 after that.
            var round = 4;

            StopToken.ThrowIfCancellationRequested();

            Canvas.AddChild(_bonusUi.SceneObject);

            // Blinking starts before the first choice on a fresh start or when a restore is at
            // round 0. A restore in the middle of the bonus shows the stored response instead.
            if (!IsRestored || (response.bonusRound == 0))
            {
                _bonusUi.IsFirstSpin = true;
                _bonusUi.StartBlinking(StopToken, response.multiplayer);
            }

            while (!isFinished)
            {
                CommonResponse chooseResponse;

                // Only the first pass can take this branch, because IsRestored is set to false at
                // the end of every pass.
                if (IsRestored && (response.bonusRound != 0))
                {
                    chooseResponse = response;
                }
                else
                {
                    chooseResponse = await _api.Choose(GameId, bonusId, IsRestored, round > 1 ? 0 : 1, null, ViewContext, StopToken);

                    if (await HandleException(chooseResponse))
                    {
                        return;
                    }
                }

                StopToken.ThrowIfCancellationRequested();

                var results = chooseResponse.userChoices;
                totalWin = chooseResponse.totalWin;
                // While round is above 1 it becomes 4 minus the server's bonusRound, and after
                // that it drops to 0. For example, bonusRound 1 gives 3 and bonusRound 3 gives 1.
                // The next Choose then sends flag 1, and round becomes 0.
                round = round > 1 ? 4 - chooseResponse.bonusRound : 0;
                isFinished = await _bonusUi.ShowPopup(results, round, chooseResponse.totalWin, chooseResponse.multiplayer, StopToken);

                _bonusUi.IsFirstSpin = false;

                StopToken.ThrowIfCancellationRequested();

                if (!isFinished)
                {
                    _bonusUi.StartBlinking(StopToken, chooseResponse.multiplayer);
                }

                // If the UI reports the bonus finished while round is still 1 or more, one more
                // Choose is sent with flag 1. Its response is only checked for errors.
                if (isFinished && (round >= 1))
                {
                    var extraResponse = await _api.Choose(GameId, bonusId, IsRestored, 1, null, ViewContext, StopToken);

                    if (await HandleException(extraResponse))
                    {
                        return;
                    }
                }

                StopToken.ThrowIfCancellationRequested();

                IsRestored = false;
            }

            // totalWin holds the total from the last choose response, not a sum over the rounds.
            _gameSession.Balance += totalWin;
            Complete(totalWin);
        }

        protected override void OnStop()
        {
            Canvas.RemoveChild(_bonusUi.SceneObject);
            base.OnStop();
        }

        protected override void OnDispose()
        {
            _bonusUi.Dispose();
            _contentManager.Dispose();
            base.OnDispose();
        }

        private async Task ShowInitialPopup()
        {
            var initialPopup = _contentManager.Map["common/popups"].Load<SceneObject>("sceneBonusTriggered@.object".Replace("@", _screenSettings.ScreenRatio.AsAspectString()));

            // The using block disposes the popup on every path, including the early returns on
            // cancellation, which skip RemoveChild.
            using (initialPopup)
            {
                initialPopup.Initialize();
                Canvas.AddChild(initialPopup);
                await initialPopup.WaitForAnimationComplete(PopupAppearState, StopToken);

                if (StopToken.IsCancellationRequested)
                {
                    Complete(-1);
                    return;
                }

                await initialPopup.WaitForAnimationComplete(PopupDisappearState, StopToken);

                if (StopToken.IsCancellationRequested)
                {
                    Complete(-1);
                    return;
                }

                Canvas.RemoveChild(initialPopup);
            }
        }
    }
}
