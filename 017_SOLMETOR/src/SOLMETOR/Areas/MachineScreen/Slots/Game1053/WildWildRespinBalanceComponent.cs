/*
 * Balance component for the respin game. For a spin response with respins, it credits only the sum
 * of the win line amounts. The respin animation then calls AddRespinBalance to credit that sum
 * again for each respin. Responses without respins use the base crediting. While started, it moves
 * ValidateXpAndBalance from the state machine's Stop state to Idle, and moves it back on stop. The
 * respin animation runs on the regular-spin-to-Idle transition, so validation waits until it
 * finishes.
 */
using SOLMETOR.Areas.Machine.Components;
using ReelsEngine.BaseGame;
using ReelsEngine.BaseGame.ReelNetAPI;
using SF.Common;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Analytics.FbEvent;
using BRITEVEX.Shared.API;
using BRITEVEX.Shared.API.Model.Lobby.Promotions;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Settings;
using System.Linq;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1053
{
    internal class WildWildRespinBalanceComponent : BalanceComponent
    {
        public WildWildRespinBalanceComponent(
            GameSession gameSession,
            BetManager betManager,
            CommandFactory commandFactory,
            IFbEventLogger fbEventLogger,
            LobbyApi lobbyApi, PromotionService promotionService) 
            : base(gameSession, betManager, commandFactory, fbEventLogger, lobbyApi, promotionService)
        {
        }

        /// <summary>
        /// Called once per respin by the action plan builder with that respin's summed line win.
        /// </summary>
        public void AddRespinBalance(double respinWin)
        {
            AddBalance(respinWin);
        }

        protected override void AddBalance(SpinResponseEx current, SpinResponseEx previous)
        {
            // Example: lines of 10 and 5 with two respins credit 15 here, then 15 per respin, 45
            // in total.
            if (current.RespinCount > 0)
            {
                var winAmount = current.WinLines.Sum(winLine => winLine.WinAmount);
                AddBalance(winAmount);
            }
            else
            {
                base.AddBalance(current, previous);
            }
        }

        protected override void OnStart()
        {
            base.OnStart();

            // base.OnStart runs first, then the handler moves from Stop to Idle. OnStop reverses
            // the move before calling base.OnStop, so the handler does not stay attached to Idle.
            StateMachine.Stop.ParamedEntered -= ValidateXpAndBalance;

            StateMachine.Idle.ParamedEntered += ValidateXpAndBalance;
        }

        protected override void OnStop()
        {
            StateMachine.Idle.ParamedEntered -= ValidateXpAndBalance;

            StateMachine.Stop.ParamedEntered += ValidateXpAndBalance;

            base.OnStop();
        }
    }
}
