namespace BRITEVEX.Shared.Analytics.FbEvent {
    /// <summary>Константы для описания статусов играет/не играет.</summary>
    /// <since>01.08.2017</since>
    public class FbEventPlaytingStatus {
        /// <summary>
        /// Values for the playingStatus argument of UserActivity. NotPlaying contains a space.
        /// </summary>
        public const string NotPlaying = "Not Playing";

        public const string Playing = "Playing";
    }
}
