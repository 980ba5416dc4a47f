using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Communicator.Listener;
using Evtero.Platform;
using SOLMETOR;
using BRITEVEX.Android.Common;

namespace BRITEVEX.Android
{
	/// <summary>
	/// The launcher activity of the Google Play build: it starts the game and hands it the links the
	/// app is opened with.
	/// </summary>
	[Activity(MainLauncher = true, LaunchMode = LaunchMode.SingleTask)]
	[IntentFilter(new[] { Intent.ActionView }, Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable }, DataScheme = "classicvegasslots")]
	public class GoogleMainActivity : MainActivity
	{
		private CommunicatorListenerMTap _communicator;

		public override Evtero.Game CreateGame(IPlatform platform)
		{
			Bootstrapper = new GoogleBootstrapper(this);
			var game = new ClassicVegasSlotsGame(platform, new AndroidApplicationExit(this), Bootstrapper);
			_game = game;
			InitListeners();
			_game.EventAggregator.Launched.Subscribe(_ =>
			{
				_communicator = new CommunicatorListenerMTap(new CommandProcessorMTap(game, game));
				_communicator.Run();
			});
			return _game;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			_communicator?.Dispose();
		}

		protected override void HandleIntent(Intent intent)
		{
			_game?.HandleDeeplink(intent?.DataString);
		}
	}
}
