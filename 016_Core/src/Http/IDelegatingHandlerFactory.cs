/*
 * Builds a DelegatingHandler that wraps the given inner message handler.
 */
namespace Core.Http
{
	public interface IDelegatingHandlerFactory
	{
		System.Net.Http.DelegatingHandler Create(System.Net.Http.HttpMessageHandler innerHandler);
	}
}
