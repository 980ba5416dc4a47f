using BRITEVEX.Shared.API.Model.Lobby;

namespace BRITEVEX.Arena.Arena.FriendsAndGifts.Gifts
{
    /// <summary>
    /// The coins given for updating the app.
    /// </summary>
    public class RewarForUpdateItemModel : GiftListItemModel
    {
        public RewardForUpdateStatus Status;
    }
}
