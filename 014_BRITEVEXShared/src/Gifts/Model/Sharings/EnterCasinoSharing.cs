namespace BRITEVEX.Shared.Gifts.Model.Sharings
{
    /// <summary>
    ///  Enters casino Sharing model
    /// </summary>
    public class EnterCasinoSharing : SharingBase
    {
        /// <summary>
        /// Gets the casino name 
        /// </summary>
        public string CasinoName { get; private set; }

        /// <summary>
        /// Get the roomid
        /// </summary>
        public int RoomId { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="EnterCasinoSharing"/> class.
        /// </summary>
        /// <param name="roomId">The roomID</param>
        /// <param name="casinoName">The Casino Name.</param>
        public EnterCasinoSharing(int roomId, string casinoName)
        {
            // Both values are stored unchecked. A null casino name or an unknown room id passes
            // through to whatever renders the share.
            RoomId = roomId;
            CasinoName = casinoName;
        }

        /// <summary>
        /// Gets the event
        /// </summary>
        public override SharingEvent Event
        {
            // The event is fixed and does not depend on the room or the casino name.
            get { return SharingEvent.EnterCasino; }
        }
    }
}
