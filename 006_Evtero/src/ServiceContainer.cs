namespace Evtero
{
	/// <summary>
	/// The game's container of shared services (Game.Services).
	/// </summary>
	public class ServiceContainer
	{
	}
}
