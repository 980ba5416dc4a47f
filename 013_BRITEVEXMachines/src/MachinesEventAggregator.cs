/*
 * Holds one shared set of Rx subjects that machine components use as an event bus for panels,
 * bonus spins, spin control, auto-spins, win amounts, jackpot updates and viewport offsets. A
 * publisher calls OnNext on a field and every current subscriber receives the value. A plain
 * Subject keeps no history, so a subscriber that attaches after a value is sent never sees that
 * value. ViewPortOffset is the one exception: its values are also exposed through a replaying
 * stream. The class keeps no other state, and it places no order on calls beyond subscribing
 * before the values that are wanted.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Evtero;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Machines.Slots.Components.Autospins;
using BRITEVEX.Shared.InfoPanel;

namespace BRITEVEX.Machines
{
	#region GENERAL MACHINES EVENTS

	public class MachinesEventAggregator
	{
		/// <summary>
		/// Field initializers run before this body, so ViewPortOffset already exists here and the
		/// replay can wrap it. The assignment replaces the plain Subject that the field initializer
		/// put into ViewPortOffsetReplay.
		/// </summary>
		public MachinesEventAggregator()
		{
			ViewPortOffsetReplay = CreateConnectedReplay(ViewPortOffset);
		}

		/// <summary>
		/// Replay() returns a connectable observable that buffers every value with no size limit.
		/// Connect() starts that buffering at once, before anyone subscribes. Each later subscriber
		/// first gets all earlier values in order and then the live ones. The connection is never
		/// disposed, so the buffer lasts as long as the source does.
		/// </summary>
		private static IObservable<T> CreateConnectedReplay<T>(IObservable<T> subject)
		{
			var observable = subject.Replay();
			observable.Connect();
			return observable;
		}
		
		public readonly ISubject<Unit> ShowBottomPanel = new Subject<Unit>();
		public readonly ISubject<Unit> HideBottomPanel = new Subject<Unit>();
		public readonly ISubject<Unit> EnableBottomPanel = new Subject<Unit>();
		public readonly ISubject<Unit> DisableBottomPanel = new Subject<Unit>();
		public readonly ISubject<bool> EnableRightSidePanel = new Subject<bool>();
		public readonly ISubject<Unit> DisableRightSidePanel = new Subject<Unit>();
		public readonly ISubject<Unit> ForceUnlockBottomPanel = new Subject<Unit>();
		public readonly ISubject<Unit> RestoreBottomPanelStates = new Subject<Unit>();
		public readonly ISubject<Unit> SaveBottomPanelStates = new Subject<Unit>();
		public readonly ISubject<Unit> EnableBonusBottomPanel = new Subject<Unit>();
		public readonly ISubject<Unit> DisableBonusBottomPanel = new Subject<Unit>();

		public readonly ISubject<Unit> BonusSpinClicked = new Subject<Unit>();
		public readonly ISubject<Unit> BonusStopClicked = new Subject<Unit>();
		public readonly ISubject<bool> BonusResponseRecieved = new Subject<bool>();
		public readonly ISubject<bool> BonusSpinComplete = new Subject<bool>();

		public readonly ISubject<Unit> ProcessStopButtonClick = new Subject<Unit>();

		public readonly ISubject<InfoPanelMessage> ShowInfoPanel = new Subject<InfoPanelMessage>();
		public readonly ISubject<Unit> ResetInfoPanelPriority = new Subject<Unit>();
		public readonly ISubject<Tuple<bool, string>> TournamentCountdown = new Subject<Tuple<bool, string>>();
		public readonly ISubject<Unit> HideInfoPanel = new Subject<Unit>();
		public readonly ISubject<bool> LockInfoPanel = new Subject<bool>();
		

		public readonly ISubject<Unit> EnableChaetArea = new Subject<Unit>();
		public readonly ISubject<Unit> DisableCheatArea = new Subject<Unit>();

		public readonly ISubject<Unit> Spin = new Subject<Unit>();
		public readonly ISubject<Unit> Stop = new Subject<Unit>();
		public readonly ISubject<Unit> Double = new Subject<Unit>();
		public readonly ISubject<AutoSpinValue> BeginAutoSpin = new Subject<AutoSpinValue>();
		public readonly ISubject<Unit> EndAutoSpin = new Subject<Unit>();
		public readonly ISubject<int> UpdateAutoSpinCounter = new Subject<int>();
		public readonly ISubject<Unit> OutOfCoins = new Subject<Unit>();

		public readonly ISubject<Unit> BalanceToLow = new Subject<Unit>();

		public readonly ISubject<float> ViewPortOffset = new Subject<float>();
		/// <summary>
		/// Read-only view of ViewPortOffset, built in the constructor. Subscribe to it, not to
		/// ViewPortOffset, when earlier offsets are needed too.
		/// </summary>
		public readonly IObservable<float> ViewPortOffsetReplay = new Subject<float>();

		public readonly ISubject<Unit> ClickBottomPanelButton = new Subject<Unit>();

		public readonly ISubject<Unit> Win = new Subject<Unit>();
		public readonly ISubject<double> SetWinAmount = new Subject<double>(); //WinAmount
		public readonly ISubject<double> SetResumedWinAmount = new Subject<double>(); //WinAmount
		public readonly ISubject<double> SetForcedWinAmount = new Subject<double>(); //WinAmount

		public readonly ISubject<SpinResponseEx> NewJackpotValueSubject = new Subject<SpinResponseEx>();
	}

	#endregion
}
