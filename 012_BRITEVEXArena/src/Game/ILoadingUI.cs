/*
 * Loading UI factory that builds the loading screen asynchronously and a mandatory-update popup
 * returning a bool.
 */
using BRITEVEX.Arena.Login.UI;
using System.Threading.Tasks;
using SF.Common.UI;

namespace BRITEVEX.Arena.Game
{
	public interface ILoadingUI
	{
		Task<LoadingScreenContract> CreateAndInitializeLoadingScreen();

		Popup<bool> CreateAndInitialize_RenvatraUpdateAvailablePopupAsMandatory();
	}
}
