/*
 * Where request parameters are placed; Query is an alias of QueryString.
 */
namespace Core.Http
{
	public enum RequestPlacement
	{
		WebForms,
		QueryString,
		Autodetect,
		Query = QueryString
	}
}
