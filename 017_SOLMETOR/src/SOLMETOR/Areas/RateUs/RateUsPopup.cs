/*
 * Shows a star-rating prompt and returns the chosen rating or Close. Pressing a star disables the
 * close button and every star up to the pressed one. It then waits 1.5 seconds and closes with the
 * star's index as the result. The close button and the back button both give Close.
 * ShowRateUsPopupCommand creates, shows and disposes the popup and passes its result through.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Evtero;
using Evtero.Scene.V2.Widgets;
using SF.Common;
using SF.Common.UI;
using BRITEVEX.Shared;


namespace SOLMETOR.Areas.RateUs
{
	public class RateUsPopup : Popup<RateUsResult>
	{

		readonly Ext.Popups.RateUs.RateUs _popup;


		readonly List<Button> _btnsList;
		readonly List<System.Action> _actnsList;

		const int _lowRateStarsCount = 3;

		public RateUsPopup(Ext.Popups.RateUs.RateUs rootSceneObject) : base(rootSceneObject, rootSceneObject.ContentManager)
		{

			_popup = rootSceneObject;

			// Buttons and disable actions share indexes, so position i in both lists is star i.
			_btnsList = new List<Button>
			{
				_popup.Rate0Btn, _popup.Rate1Btn, _popup.Rate2Btn, _popup.Rate3Btn, _popup.Rate4Btn
			};

			_actnsList = new List<System.Action>
			{
				()=>_popup.Rate0Btn_Dis(), ()=> _popup.Rate1Btn_Dis(),
				()=>_popup.Rate2Btn_Dis(), ()=> _popup.Rate3Btn_Dis(), ()=> _popup.Rate4Btn_Dis()
			};

			_popup.Rate0Command += () => OnStarPressed(_popup.Rate0Btn);
			_popup.Rate1Command += () => OnStarPressed(_popup.Rate1Btn);
			_popup.Rate2Command += () => OnStarPressed(_popup.Rate2Btn);
			_popup.Rate3Command += () => OnStarPressed(_popup.Rate3Btn);
			_popup.Rate4Command += () => OnStarPressed(_popup.Rate4Btn);
			_popup.CloseCommand += () => DoClose(RateUsResult.Close);
		}

		protected override void OnBackButton()
		{
			DoClose(RateUsResult.Close);
		}


		private async void OnStarPressed(Button btn)
		{

			_popup.CloseBtn_Dis();

			// Each command passes its own button, so the loop stops at that button's index.
			// Example: pressing Rate2Btn runs the first three actions and leaves ind at 2, so the
			// popup closes with (RateUsResult)2.
			var ind = 0;
			while (ind < _btnsList.Count)
			{
				_actnsList[ind]();
				if (_btnsList[ind] == btn)
				{
					break;
				}

				ind++;
			}

			await GameTimer.Wait(1500, FramePulse);

			DoClose((RateUsResult)ind);
		}
	}


	public class ShowRateUsPopupCommand : CommandBase
	{

		private readonly UIFactory _uiFactory;
		private readonly DynamicConfig.IDynamicConfig _dynamicConfig;


		public ShowRateUsPopupCommand(UIFactory uiFactory, DynamicConfig.IDynamicConfig dynamicConfig)
		{
			_uiFactory = uiFactory;
			_dynamicConfig = dynamicConfig;
		}

		public async Task<global::Core.OperationResult<RateUsResult>> Execute(IViewContext viewContext, CancellationToken cancellationToken)
		{
			// If cancelled before starting, returns Close without creating the scene.
			if (cancellationToken.IsCancellationRequested)
			{
				return new global::Core.OperationResult<RateUsResult>(RateUsResult.Close);
			}

			var _popup = _uiFactory.CreateAndInitialize<Ext.Popups.RateUs.RateUs>();

			var popup = new RateUsPopup(_popup);


			var result = await viewContext.Show(popup, cancellationToken);


			if (!cancellationToken.IsCancellationRequested)
			{
				popup.Dispose();
			}

			return result;
		}
	}
}
