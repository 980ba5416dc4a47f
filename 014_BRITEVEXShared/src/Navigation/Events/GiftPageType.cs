/*
 * Gift page kinds, numbered from 0. Regular and Inbox are aliases of Collect, and Invalid is 3, so
 * a default value means Collect, not Invalid.
 */
namespace BRITEVEX.Shared.Navigation.Events
{
    public enum GiftPageType
    {
        Collect = 0,
        Send,
        RewardFromUpdate,
        Invalid,
        SuperassGift,
        Social,
        Invitations,
        CollectRewards,
        Gift,
        Regular = Collect,
        Inbox = Collect
    }
}
