namespace BRITEVEX.Shared.Analytics.FbEvent {
    /// <summary>
    /// The playingStatus arguments of IFbEventLogger.UserActivity.
    /// </summary>
    public static class FbEventParameter {
        public static string CreateUserActivityPlaying() {
            return FbEventPlaytingStatus.Playing;
        }

        public static string CreateUserActivityNotPlaying() {
            return FbEventPlaytingStatus.NotPlaying;
        }
    }
}
