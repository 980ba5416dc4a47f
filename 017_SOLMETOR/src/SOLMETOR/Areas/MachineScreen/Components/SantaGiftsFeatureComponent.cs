/*
 * Shows a gift popup after a spin request whenever the server response carries a santaGiftFeature
 * entry. The entry is turned back into JSON text and deserialized into SantaGiftsDto. The popup is
 * then shown with that data until it finishes or the component's stop token fires, and only after
 * that is winAmount added to the session balance. An exception anywhere before that addition is
 * logged as a warning and the balance is not changed.
 */
using System;
using System.Threading.Tasks;
using Evtero.Json;
using Newtonsoft.Json;
using BRITEVEX.Machines.Networking.Model;
using ReelsEngine.BaseGame.StateMachine;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common.Model;
using XLog;
using SOLMETOR.Areas.Machine;
using SOLMETOR.Areas.MachineScreen.SantaGiftsFeature;
using Ext.Popups.SantaGifts;

namespace SOLMETOR.Areas.MachineScreen.Components
{
	internal class SantaGiftsDto
	{
		[JsonMember("choices")]
		public int[] choices { get; set; }

		[JsonMember("giftBaseAmount")]
		public double giftBaseAmount { get; set; }

		[JsonMember("winAmount")]
		public double winAmount { get; set; }

		[JsonMember("multiplier")]
		public int multiplier { get; set; }
	}
	
	internal class SantaGiftsFeatureComponent : SlotComponentBase
	{
		private static readonly Logger Log = LogManager.Default.GetLogger(nameof(SantaGiftsFeatureComponent));

		private readonly UIFactory _uiFactory;

		private readonly GameSession _gameSession;

		public SantaGiftsFeatureComponent(GameSession gameSession, UIFactory uiFactory)
		{
			_gameSession = gameSession;
			_uiFactory = uiFactory;
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();

			GameEnvironment.GameStateMachine.MakeRequest.ParamedExited += OnMakeRequestParamedExited;
		}

		/// <summary>
		/// An async void handler cannot be awaited by the state machine, so the try/catch below is
		/// the only place where deserialization or popup failures are caught.
		/// </summary>
		private async void OnMakeRequestParamedExited(SpinResponseEx current, SpinResponseEx previous)
		{
			object giftsDtoObject;
			if (current.VdsFeatures != null && current.VdsFeatures.TryGetValue("santaGiftFeature", out giftsDtoObject))
			{
				try
				{
					var giftsDto = JsonConvert.DeserializeObject<SantaGiftsDto>(giftsDtoObject.ToString());

					await StartGiftsPopup(giftsDto);

					_gameSession.Balance += giftsDto.winAmount;
				}
				catch (Exception e)
				{
					Log.Warn(e.Message);
				}
			}
		}

		private async Task StartGiftsPopup(SantaGiftsDto data)
		{
			var dialogWindow = _uiFactory.CreateAndInitialize<SantaGifts>();

			// The popup is disposed once Show completes or throws.
			using (var popup = new SantaGiftsFeaturePopup(dialogWindow, data))
			{
				await ViewContext.Show(popup, StopToken);
			}
		}
	}
}
