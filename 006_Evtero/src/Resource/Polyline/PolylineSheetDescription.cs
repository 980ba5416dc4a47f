/*
 * JSON shape for a polyline sheet, holding its lines under "lines".
 */
using Evtero.Graphics;
using Evtero.Json;

namespace Evtero.Resource.Polyline
{
	public class PolylineSheetDescription
	{
		[JsonMember("lines")]
		public PolylineDataDescription[] Lines;

		public PolylineSheetDescription()
		{

		}
	}
}
