/*
 * Event payloads for the infra IEvent interface, carrying win amounts, win types or a game model.
 * BonusGameEndedEvent extends WinAmountEvent, so it can be passed wherever a WinAmountEvent is
 * expected. ScatterMinigameEndedEvent holds the same two values without that inheritance.
 */
namespace BRITEVEX.Machines.Controllers.Events
{
	public class WinAmountEvent : Core.Controllers.Infra.Events.IEvent
	{
		/// <summary>
		/// Public and not readonly, unlike the fields of the other events, so it can be changed
		/// after construction.
		/// </summary>
		public double WinAmount;

		public WinAmountEvent(double winAmount)
        {
            WinAmount = winAmount;
        }
	}

	public class BonusGameEndedEvent : WinAmountEvent
	{
		public readonly Networking.Model.WinType WinType;

		public BonusGameEndedEvent(double winAmount, Networking.Model.WinType winType) : base(winAmount)
		{
			WinType = winType;
		}
	}

	public class ScatterMinigameEndedEvent : Core.Controllers.Infra.Events.IEvent
	{
		public readonly double WinAmount;
		public readonly Networking.Model.WinType WinType;

		public ScatterMinigameEndedEvent(double winAmount, Networking.Model.WinType winType)
		{
			WinAmount = winAmount;
			WinType = winType;
		}
	}

	public class BonusCheatEvent : Core.Controllers.Infra.Events.IEvent
	{
	    /// <summary>
	    /// The constructor is private, so Default is the only instance; the event carries no data.
	    /// </summary>
	    BonusCheatEvent()
	    {
	    }
        static public readonly BonusCheatEvent Default = new BonusCheatEvent();
    }

	public class ScrollToRoomEvent : Core.Controllers.Infra.Events.IEvent
	{
		public Shared.Common.Model.GameModel Game { get; set; }
		public ScrollToRoomEvent(Shared.Common.Model.GameModel game)
		{
			Game = game;
		}
	}

	public class ScrollToGameEvent : Core.Controllers.Infra.Events.IEvent
	{
		public Shared.Common.Model.GameModel Game { get; set; }
		public ScrollToGameEvent(Shared.Common.Model.GameModel game)
		{
			Game = game;
		}
	}
}
