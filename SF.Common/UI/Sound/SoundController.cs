namespace SF.Common.UI.Sound
{
    /// <summary>
    /// Plays a sound by its id through the app's interface sound stream.
    /// </summary>
    public class SoundController
    {
        private readonly AppEventAggregator _eventAggregator;

        public SoundController(AppEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        public void PlaySound(string theSoundId)
        {
            _eventAggregator.UISound.OnNext(theSoundId);
        }
    }
}
