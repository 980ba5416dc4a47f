/*
 * Holds a local jackpot's coin amount, game id and optional texts for sharing.
 */
namespace BRITEVEX.Shared.Gifts.Model.Sharings 
{
    /// <summary>
    ///  Local Jackpot Sharing model
    /// </summary>
    public class JackpotSharing : SharingBase 
    { 
        /// <summary>
        /// Title and description default to empty strings, not null.
        /// </summary>
        public JackpotSharing(double coins, int gameId, string title = "", string description = "") 
        {
            Coins = coins;
            GameId = gameId;
            Title = title;
            Description = description;
        }

        public double Coins { get; private set; }
        public int GameId { get; private set; }
        public string Title { get; private set; }
        public string Description { get; private set; }

        /// <summary>
        /// Gets the event
        /// </summary>
        public override SharingEvent Event
        {
            get
            {
                // The event does not depend on the coin amount, unlike the contest sharing.
                return SharingEvent.LocalJackpot;
            }
        }
    }
}
