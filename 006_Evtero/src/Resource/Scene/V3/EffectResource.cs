/*
 * Effect type codes 0–12 as constants, with Count = 13 one past the last and None included in that
 * tally. The struct holds them next to an effect list and a node index.
 */
using Evtero.Utils;

namespace Evtero.Resource.Scene.V3
{
  public struct EffectResource
  {
    public const int None = 0;
    public const int Brightness = 1;
    public const int Contrast = 2;
    public const int Saturation = 3;
    public const int Hue = 4;
    public const int Yuv = 5;
    public const int VertexColor = 6;
    public const int ColorOffset = 7;
    public const int Mask = 8;
    public const int MultiTexture = 9;
    public const int Blur = 10;
    public const int Light = 11;
    public const int MultiMask = 12;
    public const int Count = 13;

    public UnsafeIntArray Effects;

    public uint NodeIndex;
  }
}
