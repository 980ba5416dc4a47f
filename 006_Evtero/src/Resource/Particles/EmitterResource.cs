/*
 * Sequential, 4-byte-packed emitter settings. They run from duration and counts, through position
 * and environment forces, then edge limits with bounce values, to per-particle start and end
 * values, most of which have a Variance field.
 */
using System.Runtime.InteropServices;

using Evtero.Graphics;

namespace Evtero.Resource.Particles
{

  [StructLayout(LayoutKind.Sequential, Pack = 4)]
  public struct EmitterResource
  {
    public float Duration;
    public int InitialParticleCount;
    public int ParticleLimit;

    public Vector2D EmitterPosition;
    public Vector2D PositionVariance;
    public Vector2D DirectionOrigin;
    public Vector2D MagneticPoint;
    public float MagneticForce;
    public float Viscosity;

    public Vector2D Gravity;

    /// <summary>
    /// Each edge position is followed by its own bounce value, so the four edges form interleaved
    /// pairs rather than two blocks.
    /// </summary>
    public float LeftEdge;
    public float LeftEdgeBounce;
    public float RightEdge;
    public float RightEdgeBounce;
    public float TopEdge;
    public float TopEdgeBounce;
    public float BottomEdge;
    public float BottomEdgeBounce;

    public float Angle;
    public float AngleVariance;
    public float LifeTime;
    public float LifeTimeVariance;
    public float EmissionRate;
    public float StartRotate;
    public float StartRotateVariance;
    public float EndRotate;
    public float EndRotateVariance;
    public float Speed;
    public float SpeedVariance;
    public float TangentialAccel;
    public float TangentialAccelVariance;
    public float RadialAccel;
    public float RadialAccelVariance;
    /// <summary>
    /// The Start and End values for size and colour each have their own Variance, so the two ends
    /// can vary independently.
    /// </summary>
    public Vector2D StartSize;
    public Vector2D StartSizeVariance;
    public Vector2D EndSize;
    public Vector2D EndSizeVariance;
    public ColorF StartColor;
    public ColorF StartColorVariance;
    public ColorF EndColor;
    public ColorF EndColorVariance;
    public float StartFrame;
    public float StartFrameVariance;
    public float FrameSpeed;
    public float FrameSpeedVariance;
  }
}
