/*
 * Runs a multi-round pick bonus against the server and credits the result. OnInitialize loads the
 * bonus scene from its content manager into the UI. OnStart calls Start and shows the scene, then
 * loops Choose and ShowPopup until the popup reports the end. It adds the last total win to the
 * session balance and calls Complete. A restored bonus with a nonzero bonusRound reuses the Start
 * response for its first pass. OnStop removes the scene, and OnDispose releases the UI and the
 * content holder.
 */
using SOLMETOR.Slots.Core;
using Evtero;
using Evtero.Content;
using Evtero.Scene.V2;
using SF.Common.Controllers;
using SF.Common.Screen;
using JetBrains.Annotations;
using SF.Common.Resources;
using BRITEVEX.Shared;
using BRITEVEX.Shared.API.Model.GameNRE;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;

namespace SOLMETOR.Slots.Game1002
{
    public class BonusGame1002Controller : BonusGameControllerBase
    {
        private readonly BonusGameExecutableApi _api;
        private Bonus1002UI _ui;
        private readonly GameSession _gameSession;
        private readonly IGameContentProvider _gameContentProvider;
        private readonly ScreenSettings _screenSettings;
        private ResourceHierarchyHolder _cmP;

        public BonusGame1002Controller(BonusGameExecutableApi api, CommandFactory commandFactory,
                                       GameSession gameSession, IGameContentProvider gameContentProvider, ScreenSettings screenSettings, RootEventAggregator rootEventAggregator)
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
            _cmP = _gameContentProvider.GameContentManagers<BonusGame1002Controller>();
            var bonus1002UIcm = _cmP.Map[CVSR.manager_bonus];
            var bonus1002Scene = bonus1002UIcm.Load<SceneObject>(CVSR.object_sceneBonus);
            _ui = new Bonus1002UI(bonus1002Scene, _cmP.Root);
         }

        protected override async void OnStart()
        {
            base.OnStart();
            CommonResponse response = await this._api.Start(this.GameId, this.IsRestored, viewContext: this.ViewContext, token: this.StopToken);
            // A handled error or a stop request ends OnStart without Complete; as an async void
            // method, OnStart's callers do not wait for any of this.
            if (await this.HandleException(response))
            {
                return;
            }
            if (this.StopToken.IsCancellationRequested)
            {
                return;
            }
            this.Canvas.AddChild(this._ui.SceneObject);
            // Blinking starts only for a fresh bonus or for a restored one with no round played
            // yet.
            if (!this.IsRestored || response.bonusRound == 0)
            {
                this._ui.StartBlinking(this.StopToken);
            }
            var bonusUniqueId = response.bonusUniqueId;
            double bonusTotalWin = 0;
            bool end = false;
            int spinCount = 4;
            const int mainSpinId = 0;
            const int extraSpinId = 1;
            while (!end)
            {
                CommonResponse choosResponse;
                // Only the first pass can take this branch, since IsRestored is cleared at the end
                // of each pass.
                if (this.IsRestored && response.bonusRound != 0)
                {
                    choosResponse = response;
                }
                else
                {
                    // Picks use mainSpinId while more than one pick remains, then extraSpinId.
                    choosResponse = await this._api.Choose(this.GameId, bonusUniqueId, this.IsRestored, spinCount > 1 ? mainSpinId : extraSpinId, viewContext: this.ViewContext, token: this.StopToken);
                    if (await this.HandleException(choosResponse))
                    {
                        return;
                    }
                }
                var userChoices = choosResponse.userChoices;
                // This is overwritten each pass, not summed, so the last response's totalWin is
                // what gets credited.
                bonusTotalWin = choosResponse.totalWin;
                // With levelAmount 500 the level balance is 100; a totalWin of 750 then gives a
                // multiplier of 7.5, passed on as 7.
                double levelBalance = choosResponse.levelAmount / 5d;
                // Starting from 4, rounds 1, 2 and 3 give 3, 2 and 1; once the count is 1 or less,
                // it becomes 0 on the next pass.
                spinCount = spinCount > 1 ? (4 - choosResponse.bonusRound) : 0;
                double winToMultiplier = choosResponse.totalWin / levelBalance;
                try
                {
                    end = await this._ui.ShowPopup(userChoices, (long)winToMultiplier, spinCount, bonusTotalWin, levelBalance, this.StopToken);
                    if (!end)
                    {
                        this._ui.StartBlinking(this.StopToken);
                    }
                }
                catch (System.OperationCanceledException)
                {
                    // Cancellation while the popup is open ends the bonus silently, without
                    // Complete.
                    return;
                }
                // If the popup ends with picks left, an extra pick is still sent with extraSpinId;
                // its response is only checked for errors.
                if (end && spinCount >= 1)
                {
                    var extraChoosResponse = await this._api.Choose(this.GameId, bonusUniqueId, this.IsRestored, extraSpinId, viewContext: this.ViewContext, token: this.StopToken);
                    if (await this.HandleException(extraChoosResponse))
                    {
                        return;
                    }
                }
                this.IsRestored = false;
            }
            this._gameSession.Balance += bonusTotalWin;
            this.Complete(bonusTotalWin);
        }

        protected override void OnStop()
        {
            this.Canvas.RemoveChild(this._ui.SceneObject);
            base.OnStop();
        }

        protected override void OnDispose()
        {
            this._ui.Dispose();
            this._cmP.Dispose();
            base.OnDispose();
        }
    }
}
