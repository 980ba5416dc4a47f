/*
 * Abstract loading screen whose derived classes supply showing the back-to-lobby label and
 * reporting progress with a visibility flag and an integer value.
 */
using Evtero.Content;
using SF.Common.UI;

namespace BRITEVEX.Arena.Login.UI
{
    public abstract class LoadingScreenContract: UIControl
	{
        public abstract void BackToLobbyLabel_ShowElement();

		public abstract void SetProgress(bool visible, int progress);

        protected LoadingScreenContract(Evtero.Scene.V2.SceneObject loadingScreen, IHierarchicContentManager contentManager) : base(loadingScreen, contentManager)
        {            
        }
	}
}
