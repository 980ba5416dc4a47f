/*
 * Runs a series of automatic spins by reacting to aggregator events and slot state-machine
 * transitions. BeginAutoSpin starts a run and fires the first spin. Each MakeRequest publishes the
 * remaining count and then counts the spin, and each return to Idle fires the next spin. The run
 * ends on any of these: the count running out, a bonus or mini-game, low coins or an interruption.
 * A stop requested mid-spin is deferred through _aboutToStop until the current spin settles. Start
 * and end events go to analytics.
 */
using Evtero;
using ReelsEngine.BaseGame;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Machines.Slots.Components.Autospins;
using BRITEVEX.Shared.Analytics;
using BRITEVEX.Shared.Analytics.EventStreaming.Events;
using BRITEVEX.Shared.Utils;
using XLog;
using System.Reactive.Linq;

namespace SOLMETOR.Areas.Machine.Components
{
    class AutospinComponent : SlotComponentBase
	{
		private static readonly Logger Log = LogManager.Default.GetLogger("AutospinComponent");

        private readonly MachinesEventAggregator _machinesEventAggregator;
        private readonly RenvatraAnalytics _analytics;

		/// <summary>
		/// Holds the requested spin count and the SpinUntilBonus flag. It is assigned only in
		/// BeginAutospins, so the state handlers assume a run has begun before they read it.
		/// </summary>
		protected AutoSpinValue AutospinCount;
		/// <summary>
		/// Counts requests made in the current run. It is incremented on MakeRequest entry and
		/// reset to zero by BeginAutospins and StopAutospin.
		/// </summary>
		private int _spins;
		// Means that we should stop in the end of current spinning
		private bool _aboutToStop;
		// Means that we waiting for server response and there is no animation
		private bool _stopped;

		public AutospinComponent(MachinesEventAggregator machinesEventAggregator, RenvatraAnalytics analytics)
        {
            _machinesEventAggregator = machinesEventAggregator;
            _analytics = analytics;
        }

		protected override void OnInitialize()
        {
            // Weak subscriptions pass the component in as o, so each handler calls through o
            // rather than capturing this.
            _machinesEventAggregator.BeginAutoSpin.WeakSubscribe(this, (o, v) =>
            {
                o.BeginAutospins(v);
            });

            _machinesEventAggregator.EndAutoSpin.WeakSubscribe(this, (o, _) =>
	        {
				o.LogAutospinEndedEvent(AutoSpinsFinishReason.Interupted);
	            // Non-immediate: if a spin is still in progress, the stop is deferred to the next
	            // Stop exit or Bonus entry.
	            o.StopAutospin(false);
            });

            _machinesEventAggregator.OutOfCoins.WeakSubscribe(this, (o, _) =>
            {
                o.LogAutospinEndedEvent(AutoSpinsFinishReason.OutOfCoins);
                o.StopAutospin(true);
            });

            _machinesEventAggregator.BalanceToLow.WeakSubscribe(this, (o, _) =>
            {
                o.LogAutospinEndedEvent(AutoSpinsFinishReason.OutOfCoins);
                o.StopAutospin(true);
            });

			StateMachine.Idle.Entered += IdleOnEntered;
			StateMachine.MakeRequest.Entering += MakeRequestOnEntering;
			StateMachine.MakeRequest.Entered += MakeRequestOnEntered;
			StateMachine.Stop.Exited += StopOnExited;
			StateMachine.Bonus.Entered += BonusOnEntered;
			StateMachine.Scatter.ParamedEntered += ScatterOnParamedEntered;

		    // Re-enables the area that BeginAutospins disables whenever the slot state reports
		    // autospins stopping.
		    GameEnvironment.SlotState.StopAutospins += () =>
		        _machinesEventAggregator.EnableChaetArea.OnNext(Unit.Nothing);
		}

	    protected override void OnDispose()
	    {
	        // Only a run still active when the component is disposed is logged as ended by a
	        // machine change.
	        if (GameEnvironment.SlotState.IsAutospins)
	        {
				LogAutospinEndedEvent(AutoSpinsFinishReason.MachineChanged);
	        }
	    }

	    protected void ScatterOnParamedEntered(SpinResponseEx current, SpinResponseEx previous)
		{
			if (GameEnvironment.SlotState.IsAutospins && AutospinCount.SpinUntilBonus
			    && current.MinigameId != 0)
			{
			    // A nonzero MinigameId alone is not enough: only these two scatter types end a
			    // spin-until-bonus run.
			    if (current.ScatterType == "MINI_GAME" || current.ScatterType == "PAYING")
				{
					LogAutospinEndedEvent(AutoSpinsFinishReason.MiniGameWon);
					StopAutospin(true);
				}
			}
		}

		void StopOnExited()
		{
			// From here until DoSpin clears it, a StopAutospin call ends the run at once instead
			// of deferring.
			_stopped = true;
			if (HandleAboutToStop())
				return;

			// With Value 3, _spins reaches 3 after the third request, so the third Stop exit ends
			// the run. Spin-until-bonus runs never end here.
			if (_spins >= AutospinCount.Value && !AutospinCount.SpinUntilBonus)
			{
				LogAutospinEndedEvent(AutoSpinsFinishReason.NoMoreSpins);
				StopAutospin(true);
			}
		}

		protected virtual void MakeRequestOnEntering()
		{
			if (!AutospinCount.SpinUntilBonus)
			{
			    // Published before MakeRequestOnEntered increments _spins, so a run of 3 shows 3,
			    // 2, 1.
			    _machinesEventAggregator.UpdateAutoSpinCounter.OnNext(AutospinCount.Value - _spins);
			}
		}

		protected virtual void MakeRequestOnEntered()
		{
			if (GameEnvironment.SlotState.IsAutospins)
				_spins++;
		}

		void IdleOnEntered()
		{
			// A pending deferred stop blocks the next spin. The run then ends on the following
			// Stop exit or Bonus entry.
			if (!GameEnvironment.SlotState.IsAutospins || _aboutToStop)
				return;

			if (_spins < AutospinCount.Value || AutospinCount.SpinUntilBonus)
				DoSpin();
		}

		void BonusOnEntered()
		{
			// A deferred stop takes priority, so a bonus then ends the run without logging
			// BonusWon.
			if (HandleAboutToStop())
				return;

			if (AutospinCount.SpinUntilBonus)
			{
				LogAutospinEndedEvent(AutoSpinsFinishReason.BonusWon);
				StopAutospin(true);
			}
		}

		protected virtual void DoSpin()
		{
			_stopped = false;
		    _machinesEventAggregator.Spin.OnNext(Unit.Nothing);
		}

		void BeginAutospins(AutoSpinValue value)
		{
			GameEnvironment.SlotState.IsAutospins = true;
			// Paired with the EnableChaetArea publish that the SlotState.StopAutospins handler
			// sends when autospins stop.
			_machinesEventAggregator.DisableCheatArea.OnNext(Unit.Nothing);
			AutospinCount = value;
			_spins = 0;
			DoSpin();
			Log.Info("Begin autospins");

			// The analytics count is -1 for spin-until-bonus runs and the requested count
			// otherwise.
			_analytics.LogEvent(() => new AutoSpinStartedEvent(value.SpinUntilBonus ? -1 : value.Value, GameId));
		}

		protected void StopAutospin(bool immidiate = false)
		{
			// Clears IsAutospins now if asked to, or if the reels have already stopped. Otherwise
			// it only marks the stop as pending.
			if (immidiate || _stopped)
			{
				GameEnvironment.SlotState.IsAutospins = false;
				Log.Info("Stop autospins");
			}
			else
			{
				_aboutToStop = true;
			}

			// The bottom panel is re-enabled and the count reset even when the stop is only
			// pending.
			_machinesEventAggregator.EnableBottomPanel.OnNext(Unit.Nothing);
			_spins = 0;
		}

		/// <summary>
		/// Returns true when a pending stop was completed here, so the caller skips its own
		/// end-of-run checks.
		/// </summary>
		bool HandleAboutToStop()
		{
			if (!_aboutToStop)
				return false;

			_aboutToStop = false;
			GameEnvironment.SlotState.IsAutospins = false;
			Log.Info("Stop autospins");
			return true;
		}

		protected void LogAutospinEndedEvent(AutoSpinsFinishReason finishReason)
		{
			// _spins is captured here, and every call site logs before StopAutospin resets it to
			// zero.
			var spins = _spins;
			_analytics.LogEvent(() => new AutoSpinEndedEvent(AutospinCount.SpinUntilBonus ? -1 : AutospinCount.Value, spins, finishReason, GameId));
		}
	}
}
