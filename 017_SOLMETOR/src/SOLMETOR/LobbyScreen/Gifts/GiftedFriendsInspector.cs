using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BRITEVEX.Shared.Settings;
using BRITEVEX.Shared.Gifts.Model;
using Core.Utils;
using Evtero;

namespace SOLMETOR.LobbyScreen.Gifts
{
    /// <summary>
    /// Serializes the friends which the user sent the daily freebie.
    /// </summary>
    public class GiftedFriendsInspector : IGiftedFriendsInspector, IDisposable
    {
        private readonly SettingProperty<string> _inspectedFriensSettingProperty;
        /// <summary>
        /// Creates the inspector using a setting property.
        /// </summary>
        /// <param name="giftedSettingProperty">The setting property used for serializing the user data.</param>
        public GiftedFriendsInspector(SettingProperty<string> giftedSettingProperty)
        {
            _inspectedFriensSettingProperty = giftedSettingProperty;
            LoadInspectedFriends();
        }

        /// <summary>
        /// Loads the gifted friends data.
        /// </summary>
        public void LoadInspectedFriends()
        {
            List<string> inspectedFriends;
            LoadInspectedFriends(out inspectedFriends);
        }

        /// <summary>
        /// Loads the friends from the serialization and deserializes it.
        /// </summary>
        /// <param name="inspectedFriends">The gifted friends.</param>
        public void LoadInspectedFriends(out List<string> inspectedFriends)
        {
            inspectedFriends = new List<string>();
            try
            {
                var valueList = _inspectedFriensSettingProperty.Value.Split(',');
                // The list is cleared on every load, so loading again replaces the entries rather
                // than appending to them.
                _inspectedFriensIds.Clear();
                // Fewer than two items means there is no complete pair. Splitting an empty setting
                // gives one empty item, so it loads nothing.
                if (valueList.Length < 2) return;

                var now = DateTime.Now;
                for (int i = 0; i < valueList.Length; i += 2)
                {
                    // Entries are stored as flat pairs "key,timestamp,key,timestamp". An odd count
                    // makes valueList[i + 1] throw, and the catch then wipes the setting, so every
                    // entry is lost.
                    var entry = new Tuple<string, DateTime>(valueList[i], DateTime.Parse(valueList[i + 1]));
                    // An entry is kept for one day after it was added. Example: one added at 09:00
                    // is dropped on a load after 09:00 the next day.
                    if (entry.Item2.AddDays(1) < now) continue;
                    _inspectedFriensIds.Add(entry);
                    inspectedFriends.Add(entry.Item1);
                }
            }
            catch
            {
                // Any failure, such as an unparsable date, clears the stored text. The in-memory
                // list keeps whatever was loaded before the failure.
                _inspectedFriensSettingProperty.Value = "";
            }
        }

        /// <summary>
        /// Serializes the friends.
        /// </summary>
        public void SaveInspectedFriends()
        {
            var sb = new StringBuilder();
            var isFirst = true;
            foreach (var friend in _inspectedFriensIds)
            {
                if (!isFirst) sb.Append(",");
                // The timestamp is written with ToString() and read back with DateTime.Parse, both
                // using the current culture. A culture whose date text contains a comma would
                // break the pairing on the next load.
                sb.AppendFormat("{0},{1}", friend.Item1, friend.Item2.ToString());
                isFirst = false;
            }
            _inspectedFriensSettingProperty.Value = sb.ToString();
        }

        private readonly List<Tuple<string, DateTime>> _inspectedFriensIds = new List<Tuple<string, DateTime>>();
        /// <summary>
        /// Adds a friend to the serialization by creating a key for him.
        /// </summary>
        /// <param name="friend">The friend.</param>
        public void AddFriend(FriendsPickerListModel friend)
        {
            // Duplicate keys are not checked, so the same friend can be stored more than once.
            _inspectedFriensIds.Add(new Tuple<string, DateTime>(CreateFriendKey(friend), DateTime.Now));
       }

        /// <summary>
        /// Adds a list of the friends.
        /// </summary>
        /// <param name="friends">The friends.</param>
        public void AddFriends(IEnumerable<FriendsPickerListModel> friends)
        {
            foreach (var friend in friends) AddFriend(friend);
        }

        /// <summary>
        /// Determines whether [is inspected] [the specified friend].
        /// </summary>
        /// <param name="friend">The friend.</param>
        /// <returns>
        ///   <c>true</c> if [is inspected] [the specified friend]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsInspected(FriendsPickerListModel friend)
        {
            var key = CreateFriendKey(friend);
            foreach (var ins in _inspectedFriensIds)
            {
                if (ins.Item1 == key) return true;
            }
            return false;
        }

        /// <summary>
        /// Creates the friend key.
        /// </summary>
        /// <param name="friend">The friend.</param>
        /// <returns>System.String.</returns>
        private string CreateFriendKey(FriendsPickerListModel friend)
        {
            // The key is the MD5 of the avatar URI and the full name, the same in every run. Any
            // change to these means an earlier gift is no longer matched.
            return MD5Core.GetHashString(friend.GetAvatarUri(new Size(0, 0)) + friend.FirstName + friend.LastName);
        }

        /// <summary>
        /// Saves the serialization.
        /// </summary>
        public void Dispose()
        {
            // Disposing is the only place in this class that writes the added friends back to the
            // setting.
            SaveInspectedFriends();
        }
    }
}
