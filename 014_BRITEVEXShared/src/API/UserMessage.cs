/*
 * Models a message the client receives: its id, priority, media URL, action, type and creation
 * stamp, with enums for the action and type codes. ContentType derives Image or Video from the URL
 * path's extension on first read and caches the result. IsSupported reads ContentType, accepts any
 * Video and accepts an Image only when the path ends in .jpg or .png. Both members parse
 * message_url, so it must hold an absolute URI before either is read.
 */
using System;

namespace BRITEVEX.Shared.API
{
    public enum ContentType
    {
        Image,
        Video
    }

    public class UserMessage
    {
        public enum MessageType
        {
            Notification = 1,
            Promotional = 2,
            Forced = 3,
            LobbyBanner = 4,
            CasinoBanner = 50,
            // The server's numbers of the three below are not known here; these only keep them apart.
            EXPIRIENCE_BAR = 51,
            FIRST_LOGIN = 52,
            INTERNAL_MESSAGE_ID = 53
        }

        /// <summary>
        /// Many names are aliases that share a value; for example, OPEN_PIGGY and PiggyPage both
        /// equal VdsOpenPiggyBank, 17. Two aliases of one value can't be separate case labels in a
        /// single switch, and turning a value back into a name can't tell which alias was meant.
        /// </summary>
        public enum MessageAction
        {
            None = 1,
            CollectCoupon = 2,
            OpenLink = 3,
            VdsOpenPp = 4, //открыть страницу покупки монет
            VdsOpenSendGifts = 5, //открыть страницу отправки подарков
            VdsOpenCollectGifts = 6, //открыть страницу доступных подарков
            VdsOpenInvite = 7, //открыть страницу приглашения друзей
            VdsOpenMachine = 10,
            OpenTournaments = 14,
            VdsOpenTrsWidget = 15,
            OpenBoosters = 16,
            VdsOpenPiggyBank = 17,
            VdsOpenTrsBenefit = 18,
            UpdateRenvatraVersion = 20,
            VdsOpenTrsFaq = 21,
            StoreBonusOpenBuyCoins = 22,
            OpenCollectiblesAlbum = 24,
            FacebookConnect = 25,
            OpenAdventuresMap = 26,
            GetUserInfoDetails = 27,
            VdsOpenActiveOffer = 100,
            VdsOpenInApp = 101,
            VdsMoveToMachine = 102,
            VdsMoveToCasino = 103,
            VdsBuyNextTier = 104,
            LIVE_OPS = 105, // the server's number is not known here
            OPEN_BUY_GC_PAGE = VdsOpenPp,
            OPEN_BUY_PAGE = VdsOpenPp,
            PaymentPage = VdsOpenPp,
            ACCEPT_FRIEND_REQUEST = VdsOpenSendGifts,
            CollectSocialGiftsPage = VdsOpenSendGifts,
            OPEN_ALL_GIFTS_PAGE = VdsOpenSendGifts,
            ACCEPT_GIFT = VdsOpenCollectGifts,
            CollectRegularGiftsPage = VdsOpenCollectGifts,
            OPEN_COLLECT_ALL_GIFTS_PAGE = VdsOpenCollectGifts,
            FriendPage = VdsOpenInvite,
            INVITE_FRIENDS = VdsOpenInvite,
            OPEN_INVITE = VdsOpenInvite,
            ENTER_GAME = VdsOpenMachine,
            OPEN_MACHINE = VdsOpenMachine,
            OpenTheGame = VdsOpenMachine,
            Popup = VdsOpenMachine,
            BridePage = VdsOpenTrsWidget,
            OPEN_BENEFITS = VdsOpenTrsWidget,
            OPEN_SUPERASS_WIDGET = VdsOpenTrsWidget,
            OPEN_GIFTS_PAGE_COLLECT_ALL = VdsOpenPiggyBank,
            OPEN_PIGGY = VdsOpenPiggyBank,
            PiggyPage = VdsOpenPiggyBank,
            BUY_BENEFITS = VdsOpenTrsBenefit,
            BenefitsPage = VdsOpenTrsBenefit,
            OPEN_SUPERASS_INFO = VdsOpenTrsBenefit,
            Kickstarter = VdsOpenTrsFaq,
            OPEN_KICKSTARTER_INFO = VdsOpenTrsFaq,
            SHOW_KICKSTARTER_POPUP = VdsOpenTrsFaq,
            OPEN_MY_SLOT_FRIENDS = FacebookConnect,
            COLLECT_COUPON = CollectCoupon,
            MailGift = CollectCoupon,
            OPEN_BROWSER_WITH_URL = OpenLink,
            OpenUrl = OpenLink,
            URL = OpenLink,
            ActiveOfferPage = VdsOpenActiveOffer,
            OPEN_ACTIVE_OFFER = VdsOpenActiveOffer,
            OpenActiveOfferPopup = VdsOpenActiveOffer,
            InApp = VdsOpenInApp,
            InAppMessage = VdsOpenInApp,
            FEATURED_GAME = VdsMoveToMachine,
            OPEN_GAME_BY_ID = VdsMoveToMachine,
            OpenGameById = VdsMoveToMachine,
            OpenMachine = VdsMoveToMachine,
            ACTION_SELECT_LOBBY = VdsMoveToCasino,
            OPEN_ROOM_BY_ID = VdsMoveToCasino,
            OpenManualEntryPopup = VdsMoveToCasino,
            OpenRoom = VdsMoveToCasino,
            OPEN_SHOP_KS_OPTIMUM_LEVEL = VdsBuyNextTier,
            PostRoyalClubBuyNextTierPopup = VdsBuyNextTier,
            ShowBuyNextTierPopup = VdsBuyNextTier
        }

        public long message_id { get; set; }
        public int message_priority { get; set; }
        public string message_url { get; set; }
        public string act_data { get; set; }
        /// <summary>
        /// message_act_id and message_type_id are typed as the enums above, so a received 5
        /// compares equal to every alias of VdsOpenSendGifts.
        /// </summary>
        public MessageAction message_act_id { get; set; }
        public MessageType message_type_id { get; set; }
        public long created_ts { get; set; }
        public int rotation_time;

        /// <summary>
        /// The check ignores case, so ".BIK" also counts as video; any other extension falls to
        /// Image.
        /// </summary>
        const string SupportedVideoExtension = ".bik";

        /// <summary>
        /// Stays null until ContentType is first read successfully, then keeps that result even if
        /// message_url changes later.
        /// </summary>
        ContentType? _contentType;

        public ContentType ContentType
        {
            get
            {
                // new Uri throws when message_url is null or not absolute. The cache is then left
                // null, so the next read tries again.
                if (_contentType == null)
                {
                    // AbsolutePath leaves out the query and fragment, so a path ending "clip.bik"
                    // with "?v=2" after it still counts as Video.
                    _contentType = new Uri(message_url).AbsolutePath.EndsWith(SupportedVideoExtension, StringComparison.OrdinalIgnoreCase)
                        ? ContentType.Video
                        : ContentType.Image;
                }

                return _contentType.Value;
            }
        }

        public bool IsSupported
        {
            get
            {
                // Reading ContentType first fills the cache, and it throws here for a bad
                // message_url.
                var contentType = ContentType;
                if (_contentType == null)
                {
                    return false;
                }

                switch (contentType)
                {
                    // This case parses message_url again instead of using the cache. A path ending
                    // ".gif" is an unsupported Image, while one ending ".PNG" is supported.
                    case ContentType.Image:
                        var uri = new Uri(message_url);
                        return uri.AbsolutePath.EndsWith(".jpg", StringComparison.OrdinalIgnoreCase) ||
                               uri.AbsolutePath.EndsWith(".png", StringComparison.OrdinalIgnoreCase);
                    // Only Video reaches this branch, and it is accepted because Video already
                    // means the path ended in .bik.
                    default:
                        return true;
                }
            }
        }
    }
}
