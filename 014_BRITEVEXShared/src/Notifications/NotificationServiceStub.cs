/*
 * Implements INotificationService as a no-op. It reports itself unsupported and uninitialized,
 * returns empty, zero or false values, and completes every asynchronous call at once. The events
 * start with empty handlers, so subscribing and unsubscribing work even though this class never
 * raises them.
 */
using System;
using System.Threading.Tasks;
using Evtero.Ext;
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.Loyalty;
using BRITEVEX.Shared.UI;

namespace BRITEVEX.Shared.Notifications
{
    public class NotificationServiceStub : INotificationService
    {
        /// <summary>
        /// An empty handler is attached from the start, so invoking an event never meets null.
        /// </summary>
        public event Action<int> UnreadMessagesChanged = a => { };
        public event Action<bool> IsInboxEnabledChanged = a => { };
        public event Action<string, bool> CouponReceived = (a, b) => { };

        public bool Supported { get { return false; } }
        public string SupplierToken { get { return string.Empty; } }
        public string DeviceToken { get { return string.Empty; } }
        public string AliasId { get { return string.Empty; } }
        public int UnreadMessages { get { return 0; } }
        public bool Initialized { get { return false; } }
        public bool RegisteredForPush { get { return false; } }
        public bool IsInboxEnabled { get { return false; } }

        public Task Initialize()
        {
            return TaskUtils.CompletedTask;
        }

        public Task SyncDeviceTags(bool isSocialNetwork, bool isPayer, bool isPaidLastWeek, LoyaltyStatus loyaltyStatus, string userId)
        {
            return TaskUtils.CompletedTask;
        }

        public Task SetupCustomFields(GetUserInfoResponse userInfo, Loyalty.LoyaltyService loyalty, string userId)
        {
            return TaskUtils.CompletedTask;
        }

        public void ShowPendingRichMessage()
        {
        }

        public void ShowInbox()
        {
        }

        public void RefreshInbox()
        {
        }

        public string[] GetDeviceTags()
        {
            // Returns an empty array rather than null, so callers can iterate it directly.
            return new string[] { };
        }

        public bool UpdateDeviceTags(string[] tagsToAdd, string[] tagsToRemove)
        {
            // Reports that no tags were changed.
            return false;
        }

        public string GetCouponToken()
        {
            // Unlike the token properties, which return an empty string, this returns null.
            return null;
        }
    }
}
