/*
 * Wraps a LoginScreen and re-raises its Later and Facebook clicks as the contract's events through
 * OnLaterClicked and OnFacebookClicked.
 */
using SF.Common.UI;

namespace BRITEVEX.Arena.Login.UI
{
    public class SlotmaniaLoginScreen : LoginScreenContract
    {
        public SlotmaniaLoginScreen(LoginScreen rootSceneObject) : base(rootSceneObject, rootSceneObject.ContentManager)
        {
            rootSceneObject.LaterClicked += OnLaterClicked;
            rootSceneObject.FacebookClicked += OnFacebookClicked;
        }
    }
}
