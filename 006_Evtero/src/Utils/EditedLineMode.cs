/*
 * Captionate is an alias of Watermark (1), leaving Text (0) and Watermark as the distinct values.
 */
namespace Evtero.Utils
{
	public enum EditedLineMode
	{
		Text,
		Watermark,
		Captionate = Watermark
	}
}
