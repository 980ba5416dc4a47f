namespace BRITEVEX.Shared.Analytics.FbEvent {
    /// <summary>Константы для описания действий с подарками.</summary>
    /// <since>31.07.2017</since>
    public class FbEventGiftAction {
        /// <summary>
        /// Values for the giftAction argument of ClaimedItem; they are compared and sent as exact
        /// strings.
        /// </summary>
        public const string Sent = "Sent";

        public const string Collected = "Collected";
    }
}
