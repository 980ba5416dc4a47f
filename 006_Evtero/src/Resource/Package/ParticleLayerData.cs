/*
 * Seven 4-byte fields packed into a 28-byte record. ParticlesFlags is an int here, so only the low
 * 32 bits of the long flag enum fit, though every named single flag, up to bit 23, does.
 */
using System.Runtime.InteropServices;
using Evtero.Json;
using Evtero.Particles.Emotion;

namespace Evtero.Resource.Package
{
  [StructLayout(LayoutKind.Sequential, Pack = 4)]
  public struct ParticleLayerData
  {
    public readonly uint EmitterIndex;
    public readonly uint Capacity;

    public readonly int ParticlesFlags;

    public readonly uint SpriteNameIndex;
    public readonly uint ColorMaskNameIndex;

    public readonly int BirthIndex;
    public readonly int DeathIndex;
  }
}
