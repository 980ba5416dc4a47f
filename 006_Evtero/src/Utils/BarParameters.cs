/*
 * Inputs for the bar computation: a float position and integer page, content and virtual sizes.
 */
namespace Evtero.Utils
{
	public struct BarParameters
	{
		public float Position;
		public int PageSize;
		public int ContentSize;
		public int VirtContentSize;
		public int MinDefaultVirtPageSize;
	}
}
