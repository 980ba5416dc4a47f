using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Settings;
using BRITEVEX.Shared.TotalRewardsSocial.Service;

namespace BRITEVEX.Arena.Login
{
    public class WelcomeScreenSettings
    {
        private readonly GamerSettings _gamerSettings;
        private readonly GameSession _gameSession;

        public WelcomeScreenSettings(GamerSettings gamerSettings, GameSession gameSession)
        {
            _gamerSettings = gamerSettings;
            _gameSession = gameSession;
        }

        public bool WelcomeScreenShouldBeShown
        {
            // && binds tighter than ||, so a Welcome session shows the screen whether or not it was
            // seen or this is a first login.
            get { return !_gamerSettings.HasSeenWelcomeScreen.Value && _gameSession.IsFirstLogin || _gameSession.SessionType == SessionTypes.Welcome; }
        }
    }
}
