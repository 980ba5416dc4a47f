/*
 * Changes how the mega-win popup component judges a spin's win type: a spin whose five-in-a-row
 * icon is a scatter is set to a regular win, and any other spin keeps its win type. The
 * five-in-row component used to find that icon is created from the component factory during
 * initialization.
 */
using SOLMETOR.Areas.Machine.Components;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Machines.Networking.Model;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1003
{
	class RapidFireMegaWinPopupComponent : MegaWinPopupComponent
	{
		private FiveInRowPopupComponent _fiveInRowPopupComponent;

		public RapidFireMegaWinPopupComponent(ComponentFactory componentFactory, ControllerFactory controllerFactory, InvisibleOverlayFactory loadingOverlayFactory) : base(componentFactory, controllerFactory, loadingOverlayFactory)
		{
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();
			_fiveInRowPopupComponent = _componentFactory.Create<FiveInRowPopupComponent>();
		}

		protected override void CheckWinType(SpinResponseEx current)
		{
			var iconId = _fiveInRowPopupComponent.GetIconId(current);

			// Reuses the five-in-row component's icon lookup, so both components apply the same
			// scatter test to the same icon.
			if (Params.ScatterIcons.IndexOf(iconId) != -1)
			{
				current.WinType = WinType.Regular;
			}
		}
	}
}
