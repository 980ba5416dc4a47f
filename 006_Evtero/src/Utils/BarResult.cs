/*
 * Result of the bar computation: a virtual position and a virtual page size.
 */
namespace Evtero.Utils
{
	public struct BarResult
	{
		public float VirtPos;
		public int VirtPageSize;
	}
}
