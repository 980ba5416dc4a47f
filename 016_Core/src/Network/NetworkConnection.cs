/*
 * Connection kinds; Disconnected, Mobile, WWAN and WiFi alias None, Metered and NonMetered.
 */
namespace Core.Network
{
	public enum NetworkConnection
	{
		None,
		Metered,
		NonMetered,
		Disconnected = None,
		Mobile = Metered,
		WWAN = Metered,
		WiFi = NonMetered,
	}
}
