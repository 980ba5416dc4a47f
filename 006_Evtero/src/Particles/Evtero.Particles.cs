/*
 * A general particle record and a source that exposes a particle array with a separate count.
 * Colour and its delta use ColorF, and Frame and FrameSpeed sit alongside the size and rotation
 * values.
 */
namespace Evtero.Particles
{
	public interface IParticleSystem
	{
		int ParticleCount { get; }
		Particle[] Particles { get; }
	}

	public struct Particle
	{
		public Vector2D EmitPosition;
		public Vector2D Position;
		public Vector2D Direction;
		public float Rotate;
		public float DeltaRotate;
		public ColorF Color;
		public ColorF DeltaColor;
		public float RadialAccel;
		public float TangentialAccel;
		public float Size;
		public float DeltaSize;
		public float LifeTime;
		public float Frame;
		public float FrameSpeed;
	}
}
