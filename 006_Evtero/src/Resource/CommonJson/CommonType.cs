/*
 * JSON-mapped value structs for colour, rectangle, point and size, each field bound to a
 * one-letter key.
 */
using Evtero.Json;

namespace Evtero.Resource.CommonJson
{
  /// <summary>
  /// Channels are bytes, so values outside 0–255 cannot be held in these fields.
  /// </summary>
  public struct ColorDescription
  {
    [JsonMember("r")]
    public byte R;

    [JsonMember("g")]
    public byte G;

    [JsonMember("b")]
    public byte B;

    [JsonMember("a")]
    public byte A;
  }

  public struct RectangleDescription
  {
    [JsonMember("x")]
    public int X;

    [JsonMember("y")]
    public int Y;

    [JsonMember("w")]
    public int Width;

    [JsonMember("h")]
    public int Height;
  }

  public struct PointDescription
  {
    [JsonMember("x")]
    public int X;

    [JsonMember("y")]
    public int Y;
  }

  public struct SizeDescription
  {
    [JsonMember("w")]
    public int Width;

    [JsonMember("h")]
    public int Height;
  }
}
