/*
 * Immutable pair of horizontal and vertical scale factors for the slot's perspective.
 */
namespace SOLMETOR.Areas.Machine.Info
{
	public class SlotPerspectiveScale
	{
		public readonly float X;
		public readonly float Y;

		public SlotPerspectiveScale(float scaleX, float scaleY)
		{
			X = scaleX;
			Y = scaleY;
		}
	}
}
