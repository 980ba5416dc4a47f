/*
 * Runs a popup that shows a piggy bank amount and a price, then completes with a result naming the
 * button that closed it. Initialization builds the view and wires its break, open-store and close
 * commands to close the popup with a matching result. Start fills the price from the first payment
 * option, picks a layout and awaits the popup. The shown amount is scaled by any active
 * coin-percentage promotion and is recomputed whenever promotions change, until stop unsubscribes.
 */
using System;
using Core;
using Ext.piggy.Popups;
using Evtero.Ext;
using SF.Common.Controllers.Infra;
using BRITEVEX.Shared;
using BRITEVEX.Shared.API.Model.Lobby.Promotions;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Login;
using BRITEVEX.Shared.Payments.Model;


namespace SOLMETOR.LobbyScreen
{
    public class PiggyIsMoreController : ControllerWithResultBase<PiggyIsMoreResult>
    {
        private readonly UIFactory _uiFactory;

        private readonly GameSession _gameSession;

        public PaymentPage<string> PaymentPage { get; set; }

        private PiggyXMore _xMore;

        private PopupContract<PiggyIsMoreResult> _popup;

        public double Amount { get; set; }

        public double RandomValue { get; set; }

        public double Multiplyer { get; set; }

        public PiggyIsMoreController(UIFactory uiFactory, GameSession gameSession)
        {
            _uiFactory = uiFactory;
            _gameSession = gameSession;
            // Starting at 1 makes the first division in SetValue leave Amount unchanged.
            Multiplyer = 1;
        }

        protected override void OnInitialize()
        {
            _xMore = _uiFactory.CreateAndInitialize<PiggyXMore>();
            _popup = new PopupContract<PiggyIsMoreResult>(_xMore);

            _xMore.BreakCommand += () => _popup.DoClose(PiggyIsMoreResult.PiggyBreak);
            _xMore.OpenstoreCommand += () => _popup.DoClose(PiggyIsMoreResult.PaymentPage);
            _xMore.CloseCommand += () => _popup.DoClose(PiggyIsMoreResult.None);

        }

        protected override async void OnStart()
        {
            _gameSession.PromotionsChanged += GameSessionOnPromotionsChanged;

            // PaymentPage must be set, with at least one option, before start.
            _xMore.DataModel.Price = PaymentPage.options[0].cost.ToCommaSeparatedStringWithFractional();

            SetValue();

            var result = await ViewContext
                .Show(_popup, StopToken);
            
            // A popup result that did not complete, such as one ended by the stop token, becomes
            // None.
            Complete(result.IsCompleted ? result.Result : PiggyIsMoreResult.None);
        }

        private void SetValue()
        {
            // Dividing by the previous Multiplyer undoes the last boost, so repeated calls do not
            // compound. With Amount 1000 and coinsPercentage 20, Multiplyer becomes 1.2 and Amount
            // 1200; a later call divides back to 1000 and then multiplies to 1200 again.
            Amount /= Multiplyer;
            // RandomValue below 0.5 picks the Opt1 layouts, otherwise Opt0; in either branch the
            // coin promotion wins over the seed promotion.
            var random = RandomValue < 0.5;

            var moreCoins = _gameSession.Promotions.IsEnabled(GamePromotion.MorePiggyCoins);
            var seedMultiplier = _gameSession.Promotions.IsEnabled(GamePromotion.MorePiggySeedCoins);

            if (random)
            {
                if (moreCoins)
                {
                    _xMore.Modes_Opt1Promotion();
                }
                else if (seedMultiplier)
                {
                    _xMore.Modes_Opt1Seed();
                }
                else
                {
                    _xMore.Modes_Opt1();
                }

                
            }
            else
            {
                if (moreCoins)
                {
                    _xMore.Modes_Opt0Promotion();
                }
                else if (seedMultiplier)
                {
                    _xMore.Modes_Opt0Seed();
                }
                else
                {
                    _xMore.Modes_Opt0();
                }
               
            }

            if (seedMultiplier)
            {
                var seed = _gameSession.Promotions.GetData<PiggySeedData>(GamePromotion.MorePiggySeedCoins);
                // Seed is written only while the seed promotion is enabled; otherwise the model
                // keeps its earlier value.
                _xMore.DataModel.Seed = seed.multiplier.ToCommaSeparatedString();
            }

            if (moreCoins)
            {
                var coinsAmount = _gameSession.Promotions.GetData<PiggyMoreCoinsData>(GamePromotion.MorePiggyCoins);
                Multiplyer = 1 + coinsAmount.coinsPercentage / 100d;
            }
            else
            {
                Multiplyer = 1;
            }

            Amount *= Multiplyer;

            _xMore.DataModel.Amount = Amount.ToCommaSeparatedString();
        }

        private void GameSessionOnPromotionsChanged()
        {
            SetValue();
        }

        protected override void OnStop()
        {
            // After stop, promotion changes no longer update the view.
            _gameSession.PromotionsChanged -= GameSessionOnPromotionsChanged;
        }

        protected override void OnDispose()
        {
            _popup.Dispose();
        }
    }
}
