/*
 * ConstantScale is an alias of Fixed (0), so only Fixed and Content are distinct values.
 */
namespace Evtero.Utils
{
	public enum ResizeMode
	{
		Fixed,
		Content,
		ConstantScale = Fixed
	}
}
