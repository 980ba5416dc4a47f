/*
 * Supplies an HttpSettings object each time it is asked.
 */
namespace Core.Http
{
	public interface IHttpSettingsProvider
	{
		HttpSettings GetHttpSettings();
	}
}
