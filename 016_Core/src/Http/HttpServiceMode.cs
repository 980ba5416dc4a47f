/*
 * Holds one global mutable flag, SequencialRequests, shared by all code.
 */
namespace Core.Http
{
	public static class HttpServiceMode
	{
		public static bool SequencialRequests;
	}
}
