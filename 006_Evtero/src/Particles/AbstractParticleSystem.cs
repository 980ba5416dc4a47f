namespace Evtero.Particles
{
	/// <summary>
	/// Emitter settings of a single-layer particle system. Rates, lifetimes and speeds are per
	/// second, angles and rotations in degrees; EmissionRate is the seconds between two particles.
	/// </summary>
	public abstract class AbstractParticleSystem : IParticleSystem
	{
		/// <summary>
		/// Seconds the emitter runs after Begin; -1 runs it forever.
		/// </summary>
		public float Duration;
		public float EmissionRate;
		public Vector2D EmitterPosition;
		public Vector2D PositionVariance;
		public float Angle;
		public float AngleVariance;
		public float LifeTime;
		public float LifeTimeVariance;
		public Vector2D Gravity;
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
		public float StartSize;
		public float StartSizeVariance;
		public float EndSize;
		public float EndSizeVariance;
		public ColorF StartColor;
		public ColorF StartColorVariance;
		public ColorF EndColor;
		public ColorF EndColorVariance;
		public float StartFrame;
		public float StartFrameVariance;
		public float FrameSpeed;
		public float FrameSpeedVariance;

		/// <summary>
		/// Where new particles start, and the transform that turns their offsets and directions.
		/// </summary>
		public Vector2D WorldEmitterPosition;
		public Matrix2D WorldEmitterTransform = Matrix2D.Identity;

		public abstract int MaxParticlesCount { get; set; }
		public abstract int ParticleCount { get; }
		public abstract Particle[] Particles { get; }

		public abstract void Begin();

		/// <summary>
		/// frameTime is in milliseconds.
		/// </summary>
		public abstract void Step(float frameTime);
	}
}
