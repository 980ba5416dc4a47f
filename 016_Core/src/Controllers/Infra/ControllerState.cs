/*
 * Lifecycle states of a controller, from creation through disposal.
 */
namespace Core.Controllers.Infra
{
	public enum ControllerState
	{
		Created,
		Initialized,
		Starting,
		Running,
		Stopped,
		Disposed,
	}
}
