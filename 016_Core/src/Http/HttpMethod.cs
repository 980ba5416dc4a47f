/*
 * HTTP verbs; GET is an alias with the same value as Get.
 */
namespace Core.Http
{
	public enum HttpMethod
	{
		Get,
		Post,
		Put,
		GET = Get
	}
}
