/*
 * Stores, per user, when the invite-friends and send-gifts triggers last fired, as DateTime tick
 * counts in user settings, and reads each trigger's cooldown from dynamic config once at
 * construction. The trigger commands subtract a stored timestamp from DateTime.Now and compare the
 * result with the matching cooldown.
 */
using System;

using DynamicConfig;

using BRITEVEX.Shared.Settings;

namespace BRITEVEX.Shared.Gifts
{
	public class FriendsAndGiftsTriggerSettings
	{
		readonly SettingProperty<long> _inviteFriendsLastTimestampProperty;

		readonly SettingProperty<long> _sendGiftsLastTimestampProperty;

		public readonly TimeSpan SendGiftsCooldown;
		public readonly TimeSpan InviteFriendsCooldown;

		public FriendsAndGiftsTriggerSettings(UserSettingsProvider provider, IDynamicConfig dynamicConfig)
		{
			// Defaulting to DateTime.MinValue ticks makes a trigger that was never recorded look
			// long overdue, so its first cooldown check passes.
			_inviteFriendsLastTimestampProperty = provider.GetProperty("InviteFriendsLastTimestamp", DateTime.MinValue.Ticks);
			_sendGiftsLastTimestampProperty = provider.GetProperty("SendGiftsLastTimestamp", DateTime.MinValue.Ticks);

			InviteFriendsCooldown = TimeSpan.FromHours(dynamicConfig.Get<int>("invite_friends_send_gifts:invite_friends_trigger_cooldown"));
			SendGiftsCooldown = TimeSpan.FromHours(dynamicConfig.Get<int>("invite_friends_send_gifts:send_gifts_trigger_cooldown"));
		}

		public DateTime InviteFriendsLastTimestamp
		{
			get { return new DateTime(_inviteFriendsLastTimestampProperty.Value); }
			set { _inviteFriendsLastTimestampProperty.Value = value.Ticks; }
		}

		public DateTime SendGiftsLastTimestamp
		{
			get { return new DateTime(_sendGiftsLastTimestampProperty.Value); }
			set { _sendGiftsLastTimestampProperty.Value = value.Ticks; }
		}
	}
}
