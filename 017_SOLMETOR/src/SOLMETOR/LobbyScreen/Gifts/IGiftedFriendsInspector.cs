using System;
using System.Collections.Generic;
using BRITEVEX.Shared.Gifts.Model;

namespace SOLMETOR.LobbyScreen.Gifts
{
    /// <summary>
    /// Remembers for a day the friends the player has sent a gift or an invite.
    /// </summary>
    public interface IGiftedFriendsInspector : IDisposable
    {
        void AddFriend(FriendsPickerListModel friend);
        void AddFriends(IEnumerable<FriendsPickerListModel> friends);
        bool IsInspected(FriendsPickerListModel friend);
    }
}
