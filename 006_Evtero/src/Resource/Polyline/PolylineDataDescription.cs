/*
 * JSON shape for one polyline, with its points in order under the "points" key.
 */
using Evtero.Json;
using Evtero.Resource.CommonJson;

namespace Evtero.Resource.Polyline
{
	public class PolylineDataDescription
	{
		[JsonMember("points")]
		public PolylineItemDescription[] Points;

		public PolylineDataDescription()
		{

		}
	}
}
