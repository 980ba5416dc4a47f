/*
 * Holds optional wild-line text, fixed at construction, and settable scatter-pays text.
 */
namespace SOLMETOR.Areas.Machine.Info
{
	public class SlotInfoMessage
	{
		public readonly string WildLineText;
		public string ScatterPaysText;


		public SlotInfoMessage(string wildLineText = null)
		{
			WildLineText = wildLineText;
		}
	}
}
