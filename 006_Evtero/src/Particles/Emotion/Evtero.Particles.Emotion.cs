/*
 * Emitter state plus a family of particle structs, each holding a different subset of channels.
 * Every variant starts with EmitPosition, Position and LifeTime. Each animated value sits next to
 * its Delta partner, such as ColorA with DeltaColorA. Colour is stored as separate per-channel
 * floats, and size as SizeX. The variants differ in which colour channels they hold, whether they
 * add RadialAccel and TangentialAccel, and whether they add Rotate with DeltaRotate.
 */
using Evtero.Particles;

namespace Evtero.Particles.Emotion
{
	/// <summary>
	/// Running totals for one emitter, kept together with the point it emits from.
	/// </summary>
	public struct EmitterContext
	{
		/// <summary>
		/// particle count.
		/// </summary>
		public int   EmitParticleCount;
		/// <summary>
		/// 1 / rate  * rate time count.
		/// </summary>
		public float EmitCount;
		/// <summary>
		/// current elapsed.
		/// </summary>
		public float ElapsedTime;
		/// <summary>
		/// emit position.
		/// </summary>
		public Vector2D Position;
	}

	/// <summary>
	/// Smallest variant: direction and size only, with no colour, acceleration or rotation fields.
	/// </summary>
	public struct Particle1048584
	{
		public Vector2D EmitPosition;
		public Vector2D Position;
		public float LifeTime;
		public Vector2D Direction;
		public float SizeX;
		public float DeltaSizeX;
	}

	/// <summary>
	/// Same as the size-only variant, plus RadialAccel and TangentialAccel placed directly after
	/// Direction.
	/// </summary>
	public struct Particle1048648
	{
		public Vector2D EmitPosition;
		public Vector2D Position;
		public float LifeTime;
		public Vector2D Direction;
		public float RadialAccel;
		public float TangentialAccel;
		public float SizeX;
		public float DeltaSizeX;
	}

	/// <summary>
	/// Two colour channels, red and green, each followed by its delta; there is no blue or alpha.
	/// </summary>
	public struct Particle1097736
	{
		public Vector2D EmitPosition;
		public Vector2D Position;
		public float LifeTime;
		public Vector2D Direction;
		public float ColorR;
		public float DeltaColorR;
		public float ColorG;
		public float DeltaColorG;
		public float SizeX;
		public float DeltaSizeX;
	}

	public struct Particle1146888
	{
		public Vector2D EmitPosition;
		public Vector2D Position;
		public float LifeTime;
		public Vector2D Direction;
		public float ColorG;
		public float DeltaColorG;
		public float ColorB;
		public float DeltaColorB;
		public float SizeX;
		public float DeltaSizeX;
	}

	/// <summary>
	/// Red, green and blue without alpha; the variant further down that also carries alpha
	/// otherwise matches this one.
	/// </summary>
	public struct Particle1163272
	{
		public Vector2D EmitPosition;
		public Vector2D Position;
		public float LifeTime;
		public Vector2D Direction;
		public float ColorR;
		public float DeltaColorR;
		public float ColorG;
		public float DeltaColorG;
		public float ColorB;
		public float DeltaColorB;
		public float SizeX;
		public float DeltaSizeX;
	}

	/// <summary>
	/// Alpha is the only colour channel here, alongside direction and size.
	/// </summary>
	public struct Particle1179656
	{
		public Vector2D EmitPosition;
		public Vector2D Position;
		public float LifeTime;
		public Vector2D Direction;
		public float ColorA;
		public float DeltaColorA;
		public float SizeX;
		public float DeltaSizeX;
	}

	public struct Particle1196040
	{
		public Vector2D EmitPosition;
		public Vector2D Position;
		public float LifeTime;
		public Vector2D Direction;
		public float ColorR;
		public float DeltaColorR;
		public float ColorA;
		public float DeltaColorA;
		public float SizeX;
		public float DeltaSizeX;
	}

	public struct Particle1212424
	{
		public Vector2D EmitPosition;
		public Vector2D Position;
		public float LifeTime;
		public Vector2D Direction;
		public float ColorG;
		public float DeltaColorG;
		public float ColorA;
		public float DeltaColorA;
		public float SizeX;
		public float DeltaSizeX;
	}

	public struct Particle1228808
	{
		public Vector2D EmitPosition;
		public Vector2D Position;
		public float LifeTime;
		public Vector2D Direction;
		public float ColorR;
		public float DeltaColorR;
		public float ColorG;
		public float DeltaColorG;
		public float ColorA;
		public float DeltaColorA;
		public float SizeX;
		public float DeltaSizeX;
	}

	public struct Particle1245192
	{
		public Vector2D EmitPosition;
		public Vector2D Position;
		public float LifeTime;
		public Vector2D Direction;
		public float ColorB;
		public float DeltaColorB;
		public float ColorA;
		public float DeltaColorA;
		public float SizeX;
		public float DeltaSizeX;
	}

	public struct Particle1261576
	{
		public Vector2D EmitPosition;
		public Vector2D Position;
		public float LifeTime;
		public Vector2D Direction;
		public float ColorR;
		public float DeltaColorR;
		public float ColorB;
		public float DeltaColorB;
		public float ColorA;
		public float DeltaColorA;
		public float SizeX;
		public float DeltaSizeX;
	}

	public struct Particle1277960
	{
		public Vector2D EmitPosition;
		public Vector2D Position;
		public float LifeTime;
		public Vector2D Direction;
		public float ColorG;
		public float DeltaColorG;
		public float ColorB;
		public float DeltaColorB;
		public float ColorA;
		public float DeltaColorA;
		public float SizeX;
		public float DeltaSizeX;
	}

	/// <summary>
	/// Adds radial and tangential acceleration to the green, blue and alpha layout of the variant
	/// just above.
	/// </summary>
	public struct Particle1278024
	{
		public Vector2D EmitPosition;
		public Vector2D Position;
		public float LifeTime;
		public Vector2D Direction;
		public float RadialAccel;
		public float TangentialAccel;
		public float ColorG;
		public float DeltaColorG;
		public float ColorB;
		public float DeltaColorB;
		public float ColorA;
		public float DeltaColorA;
		public float SizeX;
		public float DeltaSizeX;
	}

	/// <summary>
	/// Carries all four colour channels; it is the widest variant without acceleration or rotation.
	/// </summary>
	public struct Particle1294344
	{
		public Vector2D EmitPosition;
		public Vector2D Position;
		public float LifeTime;
		public Vector2D Direction;
		public float ColorR;
		public float DeltaColorR;
		public float ColorG;
		public float DeltaColorG;
		public float ColorB;
		public float DeltaColorB;
		public float ColorA;
		public float DeltaColorA;
		public float SizeX;
		public float DeltaSizeX;
	}

	/// <summary>
	/// Unlike every other variant, this one has no Direction field. It keeps only alpha from colour
	/// and adds Rotate and DeltaRotate after size.
	/// </summary>
	public struct Particle1441792
	{
		public Vector2D EmitPosition;
		public Vector2D Position;
		public float LifeTime;
		public float ColorA;
		public float DeltaColorA;
		public float SizeX;
		public float DeltaSizeX;
		public float Rotate;
		public float DeltaRotate;
	}

	/// <summary>
	/// Combines acceleration, alpha, size and rotation, with the rotation pair last.
	/// </summary>
	public struct Particle1441864
	{
		public Vector2D EmitPosition;
		public Vector2D Position;
		public float LifeTime;
		public Vector2D Direction;
		public float RadialAccel;
		public float TangentialAccel;
		public float ColorA;
		public float DeltaColorA;
		public float SizeX;
		public float DeltaSizeX;
		public float Rotate;
		public float DeltaRotate;
	}

	/// <summary>
	/// Holds the same channels as the blue and alpha variant above, plus Rotate and DeltaRotate.
	/// </summary>
	public struct Particle1507336
	{
		public Vector2D EmitPosition;
		public Vector2D Position;
		public float LifeTime;
		public Vector2D Direction;
		public float ColorB;
		public float DeltaColorB;
		public float ColorA;
		public float DeltaColorA;
		public float SizeX;
		public float DeltaSizeX;
		public float Rotate;
		public float DeltaRotate;
	}

	/// <summary>
	/// Green, blue and alpha, with size and rotation; red is absent.
	/// </summary>
	public struct Particle1540104
	{
		public Vector2D EmitPosition;
		public Vector2D Position;
		public float LifeTime;
		public Vector2D Direction;
		public float ColorG;
		public float DeltaColorG;
		public float ColorB;
		public float DeltaColorB;
		public float ColorA;
		public float DeltaColorA;
		public float SizeX;
		public float DeltaSizeX;
		public float Rotate;
		public float DeltaRotate;
	}
}
