/*
 * Loading view drawn on the StartScreen: visible progress switches it to loading mode and animates
 * the bar toward the new value, while hidden progress returns to splash.
 */
using Evtero.Content;

using SF.Common.Utils;

using BRITEVEX.Arena.Login.UI;

namespace UI.Start
{
	public class LoadingScreenClassicSlots : LoadingScreenContract
	{
		private readonly StartScreen _startScreen;
		private Animator _animator;

		public LoadingScreenClassicSlots(StartScreen startScreen) : base(startScreen, startScreen.ContentManager)
		{
			_startScreen = startScreen;
			_startScreen.Mode_Splash();
		}

		/// <summary>
		/// Does nothing in this view.
		/// </summary>
		public override void BackToLobbyLabel_ShowElement()
		{
		}

		public override void SetProgress(bool visible, int progress)
		{
			if (visible)
			{
				_startScreen.Mode_Loading();
				// The running animator is disposed first so that only one interpolation writes the
				// bar; progress 40 gives a target of 40 / 100f = 0.4.
				_animator?.Dispose();
				_animator = new Animator(_startScreen.Game.FramePulse);
				_animator.LinearInterpolation(100f, _startScreen.ProgressBar.Numeric.Value, progress / 100f, val => _startScreen.ProgressBar.Numeric.Value = val);
			}
			else
				_startScreen.Mode_Splash();
		}

		protected override void Dispose(bool disposing)
		{
			_animator?.Dispose();
			base.Dispose(disposing);
		}
	}
}
