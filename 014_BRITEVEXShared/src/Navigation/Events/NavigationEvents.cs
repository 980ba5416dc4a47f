/*
 * Event classes carrying navigation requests and their data, such as which game to switch to or
 * which page to open. GameLaunchController raises SwitchGameEvent when a game starts.
 */
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Payments.Model;
using Core.Controllers.Infra.Events;
using SF.Common.SocialNetwork;

// ReSharper disable once CheckNamespace
namespace BRITEVEX.Shared.Navigation.Events
{
    public class OpenPaymentPageEvent : IEvent
    {
        public readonly TransactionSourceType? Type;

        public OpenPaymentPageEvent(TransactionSourceType? type)
        {
            Type = type;
        }
    }

    public class OpenGiftsPageEvent : IEvent
    {
        public readonly GiftPageType PageType;

        public OpenGiftsPageEvent(GiftPageType pageType)
        {
            PageType = pageType;
        }
    }

    public class OpenPiggyEvent : IEvent
    {
    }

    public class ShowBuyNextTierPopupEvent : IEvent
    {
    }

    public class OpenTrsWidgetEvent : EventWithParameter
    {
        public OpenTrsWidgetEvent(string popupParameter = "") : base(popupParameter)
        {
        }
    }

    public class OpenInAppEvent : EventWithParameter
    {
        public OpenInAppEvent(string popupParameter = "") : base(popupParameter)
        {
        }
    }

    /// <summary>
    /// Shared base for events carrying one string; the parameter defaults to empty and stays
    /// settable after construction.
    /// </summary>
    public abstract class EventWithParameter : IEvent
    {
        public string PopupParameter { get; set; }

        public EventWithParameter(string popupParameter = "")
        {
            PopupParameter = popupParameter;
        }
    }

    public class OpenActiveOfferEvent : IEvent
    {
    }

    public class OpenInviteEvent : IEvent
    {
    }

    public class LoginEvent : IEvent
    {
        public readonly SocialNetworkUserInfo UserInfo;

        public LoginEvent(SocialNetworkUserInfo userInfo)
        {
            UserInfo = userInfo;
        }
    }

    public class LogoutEvent : IEvent
    {
        /// <summary>
        /// The private constructor leaves Default as the only instance, so every logout uses the
        /// same object.
        /// </summary>
        private LogoutEvent()
        {
        }

        public static readonly LogoutEvent Default = new LogoutEvent();
    }

    public class SwitchGameEvent : IEvent
    {
        /// <summary>
        /// Despite its name, GameId holds the whole GameModel rather than an id.
        /// </summary>
        public readonly GameModel GameId;
        /// <summary>
        /// Defaults to -1 when no contest is passed; GameLaunchController passes the result of
        /// GetContestForGame.
        /// </summary>
        public readonly long ContestId;

        public SwitchGameEvent(GameModel gameId, long contestId = -1)
        {
            GameId = gameId;
            ContestId = contestId;
        }
    }
}
