/*
 * Exposes the device's push tokens, its push registration and its inbox state. Events fire when
 * the unread count or the inbox switch changes, or when a coupon arrives. SyncDeviceTags and
 * SetupCustomFields send user facts such as payer flags and loyalty status, and both are
 * asynchronous.
 */
using System;
using System.Threading.Tasks;
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.Loyalty;

namespace BRITEVEX.Shared.Notifications
{
    public interface INotificationService
    {
        event Action<int> UnreadMessagesChanged;
        event Action<bool> IsInboxEnabledChanged;
        event Action<string, bool> CouponReceived;
        bool Supported { get; }
        string SupplierToken { get;}
        string DeviceToken { get; }
        int UnreadMessages { get; }
        bool RegisteredForPush { get; }
        bool IsInboxEnabled { get; }
        Task Initialize();

        Task SyncDeviceTags(bool isSocialNetwork, bool isPayer, bool isOneWeekSinceLastPayment, LoyaltyStatus loyaltyStatus, string userId);
        Task SetupCustomFields(GetUserInfoResponse userInfo, LoyaltyService loyalty, string userId);
        void ShowPendingRichMessage();
        void ShowInbox();
        void RefreshInbox();
        string GetCouponToken();
    }
}
