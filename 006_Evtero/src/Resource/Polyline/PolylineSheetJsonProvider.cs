/*
 * Converts a parsed JSON dictionary into a PolylineSheet. The deserializer fills a
 * PolylineSheetDescription, each line description then becomes a PolylineData, and each point
 * becomes a PolylineDataItem. Order is kept by index at both levels.
 */
using System.Collections.Generic;
using JsonDict = System.Collections.Generic.Dictionary<string, object>;
using Evtero.Json;
using Vector2D = Evtero.Vector2D;
using Color = Evtero.Color;

namespace Evtero.Resource.Polyline
{
	public static class PolylineSheetJsonProvider
	{
		/// <summary>
		/// Produces one PolylineData per description at the same index, so descs must not be null.
		/// </summary>
		static Evtero.Graphics.PolylineData[] PolylineDataArrayFromDescription(PolylineDataDescription[] descs)
		{
			int descsLen = descs.Length;
			var polyLineDataArray = new Evtero.Graphics.PolylineData[descsLen];
			for (int j = 0; j < descsLen; ++j)
			{
				polyLineDataArray[j] = DataFromDescription(descs[j]);
			}
			return polyLineDataArray;
		}

		static Evtero.Graphics.PolylineData DataFromDescription(PolylineDataDescription desc)
		{
			int descPointsLength = desc.Points.Length;
			var polyLineDataItems = new Evtero.Graphics.PolylineDataItem[descPointsLength];
			for (int j = 0; j < descPointsLength; ++j)
			{
				polyLineDataItems[j] = DataItemFromDescription(desc.Points[j]);
			}
			return new Evtero.Graphics.PolylineData(polyLineDataItems);
		}

		static Evtero.Graphics.PolylineDataItem DataItemFromDescription(PolylineItemDescription desc)
		{
			// Coordinates are narrowed to float with an explicit cast, while the color channels
			// pass through unchanged.
			Vector2D point = new Vector2D((float)desc.Point.X, (float)desc.Point.Y);
			Color color = new Color(desc.Color.R, desc.Color.G, desc.Color.B, desc.Color.A);
			return new Evtero.Graphics.PolylineDataItem(point, color);
		}

		/// <summary>
		/// A null dictionary returns null instead of a sheet. Otherwise the "lines" array and each
		/// line's "points" array must be present, because their lengths are read directly.
		/// </summary>
		public static Evtero.Graphics.PolylineSheet GetPolylineSheet(JsonDict dict)
		{
			if (dict != null)
			{
				var loadedSpriteSheetDesc = JsonDeserializer.Deserialize<PolylineSheetDescription>(dict);
				return new Evtero.Graphics.PolylineSheet(PolylineDataArrayFromDescription(loadedSpriteSheetDesc.Lines));
			}
			return null;
		}

	}
}
