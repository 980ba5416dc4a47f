/*
 * Adapts a LoadingScreen to LoadingScreenContract and forwards the back-to-lobby request to it.
 * The same screen is also passed to the base constructor as the root object.
 */
using Evtero.Content;

namespace BRITEVEX.Arena.Login.UI
{
	public class RenvatraLoadingScreen : LoadingScreenContract
	{
	    private readonly LoadingScreen _loadingScreen;

        public RenvatraLoadingScreen(
            LoadingScreen loadingScreen,
            IHierarchicContentManager contentManager)
			: base(loadingScreen, contentManager)
		{
            _loadingScreen = loadingScreen;
		}

        public override void BackToLobbyLabel_ShowElement()
        {
            _loadingScreen.BackToLobbyLabel_ShowElement();
        }

        public override void SetProgress(bool visible, int progress)
		{
		}
	}
}
