using System;
using System.Threading.Tasks;
using DynamicConfig;
using BRITEVEX.Arena;
using BRITEVEX.Arena.Arena.AgeGate;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Settings;

namespace SOLMETOR.UI
{
	/// <summary>
	/// The age gate screen: the age field while a try is open, the wait timer while the next try is
	/// blocked, and only the exit once the tries are used up.
	/// </summary>
	public class SOLMETORAgeGateController : AgeGateControllerBase
	{
		private readonly UIFactory _uiFactory;
		private readonly TelraniaSlotsGame _game;
		private Ext.AgeGate.AgeGate _view;

		public SOLMETORAgeGateController(IDynamicConfig config, ApplicationSettingsProvider settingsProvider, UIFactory uiFactory, TelraniaSlotsGame game)
			: base(config, settingsProvider)
		{
			_uiFactory = uiFactory;
			_game = game;
		}

		protected override async void OnStart()
		{
			base.OnStart();
			if (!IsEnabled)
			{
				return;
			}

			_view = _uiFactory.CreateAndInitialize<Ext.AgeGate.AgeGate>();
			_view.ExitCommand = _game.Terminate;
			Canvas.AddChild(_view);

			if (IsBanned)
			{
				_view.Mode_MaxNumber();
				return;
			}

			if (WaitLeft > TimeSpan.Zero)
			{
				_view.Mode_NotRequired();
				for (var left = WaitLeft; left > TimeSpan.Zero; left = WaitLeft)
				{
					_view.TimerText.EditedLine.Text = string.Format("{0}:{1:mm\\:ss}", (int)left.TotalHours, left);
					await Task.Delay(1000);
					if (StopToken.IsCancellationRequested)
					{
						return;
					}
				}
				Complete(AgeGateResult.AccessDenied);
				return;
			}

			_view.Mode_InputText();
			_view.ValidateCommand = () =>
			{
				int age;
				if (int.TryParse(_view.AgeTxt.EditedLine.Text, out age))
				{
					Validate(age);
				}
			};
		}

		protected override void OnStop()
		{
			if (_view != null)
			{
				Canvas.RemoveChild(_view);
			}
		}

		protected override void OnDispose()
		{
			_view?.Dispose();
		}
	}
}
