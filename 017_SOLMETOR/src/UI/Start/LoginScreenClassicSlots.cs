/*
 * Login view on the StartScreen: switches it to login mode, routes its later and Facebook clicks
 * to OnLaterClicked and OnFacebookClicked, and re-enables the buttons on InvokeComplete.
 */
using Evtero;

using SF.Common.Utils;

using BRITEVEX.Arena.Login.UI;

namespace UI.Start
{
	public class LoginScreenClassicSlots : LoginScreenContract
	{
		public LoginScreenClassicSlots(StartScreen startScreen) : base(startScreen, startScreen.ContentManager)
		{
			startScreen.Mode_Login();
			startScreen.LaterClicked += OnLaterClicked;
			startScreen.FacebookClicked += OnFacebookClicked;
			InvokeComplete += startScreen.EnableLoginButtons;
		}
	}
}
