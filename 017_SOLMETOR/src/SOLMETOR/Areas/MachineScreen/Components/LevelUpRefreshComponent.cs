/*
 * Reacts to each spin result that enters the Stop state. When the game session reports a level-up,
 * it stores the new level in the user info and has the bet manager recalculate features for that
 * level. It then applies a bet: the minimum bet if the new minimum total bet exceeds the bet held
 * before the level-up, otherwise the current bet id again.
 */
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Machines.Slots.Components.Infra;
using BRITEVEX.Shared.Common.Model;
using SOLMETOR.Areas.Machine;

namespace SOLMETOR.Areas.MachineScreen.Components
{
	public class LevelUpRefreshComponent : SlotComponentBase
	{
		private readonly GameSession _gameSession;
		private readonly BetManager _betManager;

		public LevelUpRefreshComponent(GameSession gameSession, BetManager betManager)
		{
			_gameSession = gameSession;
			_betManager = betManager;
		}

		protected override void OnInitialize()
		{
			StateMachine.Stop.ParamedEntered += HandleResponse;
		}

		protected override void OnDispose()
		{
			StateMachine.Stop.ParamedEntered -= HandleResponse;
		}

		private void HandleResponse(SpinResponseEx current, SpinResponseEx previous)
		{
			if (!_gameSession.IsLevelUp(current))
				return;

			_gameSession.UserInfo.level = current.UserStatus.Level;

			// Read before RecalculateFeatures so that the comparison below uses the old bet. For
			// example, a bet of 100 against a new minimum of 200 switches to the minimum bet.
			var betBeforeLevelUp = _betManager.TotalBet;
			_betManager.RecalculateFeatures(current.UserStatus.Level);

			if (_betManager.MinTotalBet > betBeforeLevelUp)
			{
				_betManager.SetMinBet();
			}
			else
			{
				_betManager.SetBet(_betManager.CurrentBet.Id, true);
			}
		}

		protected virtual void UpdateBet(SpinResponseEx current, SpinResponseEx previous)
		{
			_betManager.SetLines(current.Bet.Lines);
			_betManager.SetBet(current.Bet.BetId, false);
			_betManager.SetMultiplier(current.Bet.MultiplierId);
		}
	}
}
