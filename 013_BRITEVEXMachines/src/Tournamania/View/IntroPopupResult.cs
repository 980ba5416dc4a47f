/*
 * Three choices the standalone intro popup can return to its caller.
 */
namespace BRITEVEX.Machines.Tournamania.View
{
	public enum IntroPopupResult
	{
		PlayNow,
		ConnectToFacebook,
		ShowInfo
	}
}
