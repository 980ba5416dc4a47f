/*
 * Bit flags for particle layers, stored as a long. Each of bits 0–23 names one property and the
 * other members are unions of these; for example Color is bits 14–17, which is 16384 + 32768 +
 * 65536 + 131072 = 245760.
 */
using System;

namespace Evtero.Particles.Emotion
{
  [Flags]
  public enum ParticlesFlags : long
  {
    None = 0,

    BirthLayer = 1,
    DeathLayer = 1 << 1,
    EmitParticleCount = 1 << 2,

    Direction = 1 << 3,
    Angle = 1 << 4,
    Speed = 1 << 5,
    Acceleration = 1 << 6,

    Gravity = 1 << 7,
    Magnetic = 1 << 8,
    Viscosity = 1 << 9,

    LeftEdge = 1 << 10,
    RightEdge = 1 << 11,
    TopEdge = 1 << 12,
    BottomEdge = 1 << 13,
    AllEdge = LeftEdge | RightEdge | TopEdge | BottomEdge,

    Environment = Gravity | Magnetic | Viscosity | AllEdge,
    
    ColorR = 1 << 14,
    ColorG = 1 << 15,
    ColorB = 1 << 16,
    ColorA = 1 << 17,
    Color = ColorR | ColorG | ColorB | ColorA,

    Rotate = 1 << 18,
    RotateByDirection = 1 << 19,

    SizeX = 1 << 20,
    SizeY = 1 << 21,
    Size = SizeX | SizeY,

    Frame = 1 << 22,

    ParticleProperties = Direction | Angle | Speed | Acceleration | Color | Size | Frame,
    ParticleStructAffectFlagsMask = Direction | Acceleration | Color | Rotate | Size | Frame,

    RenderAffectFlagsMask = ParticleStructAffectFlagsMask | RotateByDirection,

    ColorMask = 1L << 23, 

    EmitParameters = BirthLayer | DeathLayer | EmitParticleCount | ColorMask,

    /// <summary>
    /// All leaves out Rotate and RotateByDirection. SystemAffectFlagsMask adds back only Rotate.
    /// </summary>
    All = EmitParameters | ParticleProperties | Environment,

    SystemAffectFlagsMask = All | Rotate,
    /// <summary>
    /// -1 sets all 64 bits, so Default tests true against every flag, named or not.
    /// </summary>
    Default = -1

  }
}
