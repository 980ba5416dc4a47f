/*
 * Drives the "Decorations" scene object's state machine from game events. Spin start posts "spin"
 * and spin stop posts a state that depends on the win. Entering the bonus, directly or through
 * recovery, posts "win3", and leaving it posts "hide". Each payline shown posts "line_N".
 * OnInitialize must run before OnStart, which uses the scene objects and state machines it looks
 * up. OnStart also wraps two bonus transitions so the decoration event fires before their own
 * animation.
 */
using System;
using Evtero;
using Evtero.Ext;
using ReelsEngine.BaseGame.StateMachine.States;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Machines.Slots;
using SOLMETOR.Areas.Machine.Reels;

namespace SOLMETOR.Areas.Machine.Components
{
	class MachineDecorationsComponent : SlotComponentBase
	{
		readonly BetManager _betManager;
		/// <summary>
		/// Wins at or below this amount count as no win, so a win of 0.0005 hides the decorations.
		/// </summary>
		const float Tolerance = 0.001f;
		const string SpinState = "spin";
		const string HideState = "hide";
		const string NormalState = "normal";
		const string BigWinState = "big_win";
		const string BonusState = "win3";
		const string LineState = "line_";

		public MachineDecorationsComponent (BetManager betManager)
		{
			_betManager = betManager;
		}

		Evtero.Scene.V2.SceneObject _decorations;
		IReelStateProvider _reelStateProvider;
		ReelsEngine.BaseGame.StateMachine.GameStateMachine<SpinResponseEx> _sm;
		Evtero.Scene.V2.SceneObject _lines;
		Evtero.Fsm.BaseState _lineSM;

		protected override void OnInitialize()
		{
			_decorations = GameEnvironment.RootScene.FindById<Evtero.Scene.V2.SceneObject> ("Decorations");
			_lines = GameEnvironment.RootScene.FindById<Evtero.Scene.V2.SceneObject> ("Lines");
			_reelStateProvider = new DefaultReelStateProvider (StateMachine);
			_sm = GameEnvironment.GameStateMachine;
			_lineSM = _lines.StateMachine;
		}

		protected override void OnStart ()
		{
			_reelStateProvider.SpinStarted += OnSpinStarted;
			_reelStateProvider.SpinStopped += OnSpinStopped;
			// The current actions are read before SetLazyAnimation replaces them. The new
			// sequences therefore decorate first and then run the old animation, rather than
			// referring to themselves.
			var baseToBonusAnim = _sm.StopToBonus.Action;
			var bonusRecoveryAnim = _sm.BonusRecoveryToBonus.Action;

			_sm.StopToBonus.SetLazyAnimation(() => new Evtero.Actions.Interval.SequenceInterval(
				new Evtero.Actions.FuncIntervalAction(() => Decorate(BonusState)),
				baseToBonusAnim));

			var actions = new System.Collections.Generic.List<Evtero.Actions.Interval.AbstractIntervalAction>
			{
				new Evtero.Actions.FuncIntervalAction(() => Decorate(BonusState))
			};

			// Recovery may have no animation of its own; in that case the sequence only decorates.
			if (bonusRecoveryAnim != null)
			{
				actions.Add(bonusRecoveryAnim);

			}

			_sm.BonusRecoveryToBonus.SetLazyAnimation(() =>
				new Evtero.Actions.Interval.SequenceInterval(actions.ToArray()));
			_sm.Bonus.Exited += OnBonusExited;
			var lineCount = _betManager.CurrentLines;
			for (var l = 1; l <= lineCount; ++l)
			{
				ListenLineState(l, _lineSM);
			}
		}

		void ListenLineState (int line, Evtero.Fsm.BaseState sm)
		{
			// A line with no matching state in the Lines state machine gets no listener.
			var state = sm.FindStateById<Evtero.Fsm.BaseState>(string.Format("show_line_{0}", line));
			if (state != null)
			{
				state.Entered += () => Decorate(string.Format("{0}{1}", LineState, line));
			}
		}

		protected override void OnStop ()
		{			
			_reelStateProvider.SpinStarted -= OnSpinStarted;
			_reelStateProvider.SpinStopped -= OnSpinStopped;
			_sm.Bonus.Exited -= OnBonusExited;
		}

		void OnBonusExited ()
		{
			Decorate(HideState);
		}

		protected virtual void OnSpinStarted (SpinResponseEx response)
		{		    
			Decorate (SpinState);
		}

		protected virtual void OnSpinStopped (SpinResponseEx response)
		{            
			// Example: WinAmount 12 with WinType.BigWin posts "big_win". WinAmount 0 posts "hide"
			// whatever the win type.
			var state = response.WinAmount > Tolerance
				? ResolveDecoration(response.WinType)
				: HideState;
			Decorate(state);
		}

		/// <summary>
		/// These parameterless overloads adapt the reel state provider's events, taking the
		/// response from the make-request state.
		/// </summary>
		void OnSpinStarted ()
		{
			OnSpinStarted(StateMachine.MakeRequest.CurrentResponse);
		}

		void OnSpinStopped ()
		{
			OnSpinStopped(StateMachine.MakeRequest.CurrentResponse);
		}

		void Decorate (string state)
		{
		    _decorations.PostStateMachineEvent (state);
		}

		string ResolveDecoration(WinType winType)
		{
			switch (winType)
			{
				case WinType.Regular:
					return NormalState;
				case WinType.BigWin:
					return BigWinState;
				default:
					return HideState;
			}
		}

		protected override void OnDispose()
		{
			_reelStateProvider.Dispose();
			base.OnDispose();
		}
	}
}
