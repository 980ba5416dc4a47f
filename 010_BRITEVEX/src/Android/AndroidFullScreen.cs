using Android.OS;
using Evtero;
using SOLMETOR.LobbyScreen;

namespace BRITEVEX.Android
{
	/// <summary>
	/// Switches the game's view in and out of full screen, which hides the system bars in
	/// immersive mode; that mode exists from KitKat on.
	/// </summary>
	public class AndroidFullScreen : IFullScreen
	{
		private readonly Game _game;

		public AndroidFullScreen(Game game)
		{
			_game = game;
		}

		public bool IsFullScreenEnabled
		{
			get { return Build.VERSION.SdkInt >= BuildVersionCodes.Kitkat; }
		}

		public bool IsFullScreenMode { get; private set; }

		public void EnterFullSreenMode()
		{
			SetFullScreen(true);
		}

		public void ExitFullScreenMode()
		{
			SetFullScreen(false);
		}

		private void SetFullScreen(bool fullScreen)
		{
			IsFullScreenMode = fullScreen;
			_game.Platform.GameView.Fullscreen = fullScreen;
		}
	}
}
