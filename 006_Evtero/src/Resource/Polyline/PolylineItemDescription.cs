/*
 * JSON shape for one polyline point and its color; the constructor sets all four color channels to
 * 255, so a color that is never assigned keeps 255 in each channel.
 */
using Evtero.Json;
using Evtero.Resource.CommonJson;

namespace Evtero.Resource.Polyline
{
	public class PolylineItemDescription
	{
		[JsonMember("point")]
		public PointDescription Point;
		[JsonMember("color")]
		public ColorDescription Color;

		public PolylineItemDescription()
		{
			Color.R = 255;
			Color.G = 255;
			Color.B = 255;
			Color.A = 255;
		}
	}
}
