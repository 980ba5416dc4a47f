/*
 * Mutable value types that each hold the state of one particle, one struct for each combination of
 * properties. Every struct starts with EmitPosition, Position and LifeTime in that order. Each
 * then adds only the groups it needs: Direction, the RadialAccel/TangentialAccel pair, colour
 * channels, SizeX/SizeY, Rotate and Frame, and most of these come with a Delta or FrameSpeed
 * companion. Every struct that has the acceleration pair also has Direction. Because these are
 * structs, reading one from an array into a local gives a copy, so changes must be written back or
 * made through a ref. A default instance has every field at zero, LifeTime included.
 */
using Evtero.Graphics;
using Evtero.Particles;

namespace Evtero.Particles.Emotion
{
    /// <summary>
    /// Tracks all four colour channels, SizeX and Rotate, but has no Direction and no Frame pair,
    /// so code that needs either cannot use this layout.
    /// </summary>
    public struct Particle1556480
    {
        public Vector2D EmitPosition;

        public Vector2D Position;
        public float LifeTime;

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
        public float Rotate;
        public float DeltaRotate;

    }

    /// <summary>
    /// Has ColorR, ColorG and ColorA but no ColorB. It is the only struct here without SizeX, and
    /// it has Direction, the acceleration pair and Rotate but no Frame.
    /// </summary>
    public struct Particle442440
    {
        public Vector2D EmitPosition;

        public Vector2D Position;
        public float LifeTime;

        public Vector2D Direction;

        public float RadialAccel;
        public float TangentialAccel;

        public float ColorR;
        public float DeltaColorR;
        public float ColorG;
        public float DeltaColorG;
        public float ColorA;
        public float DeltaColorA;

        public float Rotate;
        public float DeltaRotate;

    }

    /// <summary>
    /// The smallest struct here: besides the three shared fields it holds only the SizeX and Frame
    /// pairs, with no Direction.
    /// </summary>
    public struct Particle5242880
    {
        public Vector2D EmitPosition;

        public Vector2D Position;
        public float LifeTime;

        public float SizeX;
        public float DeltaSizeX;

        public float Frame;
        public float FrameSpeed;

    }

    /// <summary>
    /// Matches Particle5242880 plus a Direction field right after LifeTime, which shifts the offset
    /// of every later field.
    /// </summary>
    public struct Particle5242888
    {
        public Vector2D EmitPosition;

        public Vector2D Position;
        public float LifeTime;

        public Vector2D Direction;

        public float SizeX;
        public float DeltaSizeX;

        public float Frame;
        public float FrameSpeed;

    }

    /// <summary>
    /// Adds the acceleration pair and a ColorA pair to the fields of Particle5242888, but has no
    /// Rotate pair.
    /// </summary>
    public struct Particle5374024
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

        public float Frame;
        public float FrameSpeed;

    }

    /// <summary>
    /// Particle5242888 with a Rotate pair placed between SizeX and Frame.
    /// </summary>
    public struct Particle5505032
    {
        public Vector2D EmitPosition;

        public Vector2D Position;
        public float LifeTime;

        public Vector2D Direction;

        public float SizeX;
        public float DeltaSizeX;

        public float Rotate;
        public float DeltaRotate;

        public float Frame;
        public float FrameSpeed;

    }

    /// <summary>
    /// Particle5505032 with the acceleration pair inserted after Direction.
    /// </summary>
    public struct Particle5505096
    {
        public Vector2D EmitPosition;

        public Vector2D Position;
        public float LifeTime;

        public Vector2D Direction;

        public float RadialAccel;
        public float TangentialAccel;

        public float SizeX;
        public float DeltaSizeX;

        public float Rotate;
        public float DeltaRotate;

        public float Frame;
        public float FrameSpeed;

    }

    /// <summary>
    /// Has ColorA, SizeX, Rotate and Frame pairs but no Direction and no acceleration fields.
    /// </summary>
    public struct Particle5636096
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

        public float Frame;
        public float FrameSpeed;

    }

    /// <summary>
    /// Particle5505096 with a ColorA pair placed before SizeX.
    /// </summary>
    public struct Particle5636168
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

        public float Frame;
        public float FrameSpeed;

    }

    /// <summary>
    /// Keeps ColorB and ColorA but no red or green channel, and has Direction without the
    /// acceleration pair.
    /// </summary>
    public struct Particle5701640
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

        public float Frame;
        public float FrameSpeed;

    }

    /// <summary>
    /// All four colour channels together with Direction, acceleration, SizeX, Rotate and Frame. Of
    /// the groups in this file it lacks only SizeY.
    /// </summary>
    public struct Particle5750856
    {
        public Vector2D EmitPosition;

        public Vector2D Position;
        public float LifeTime;

        public Vector2D Direction;

        public float RadialAccel;
        public float TangentialAccel;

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

        public float Rotate;
        public float DeltaRotate;

        public float Frame;
        public float FrameSpeed;

    }

    /// <summary>
    /// One of the two structs with a SizeY pair. Unlike Particle7848008 it has no Rotate fields.
    /// </summary>
    public struct Particle7585864
    {
        public Vector2D EmitPosition;

        public Vector2D Position;
        public float LifeTime;

        public Vector2D Direction;

        public float RadialAccel;
        public float TangentialAccel;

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
        public float SizeY;
        public float DeltaSizeY;

        public float Frame;
        public float FrameSpeed;

    }

    /// <summary>
    /// Holds every field group found in the other structs of this file, which makes it the widest
    /// particle layout here.
    /// </summary>
    public struct Particle7848008
    {
        public Vector2D EmitPosition;

        public Vector2D Position;
        public float LifeTime;

        public Vector2D Direction;

        public float RadialAccel;
        public float TangentialAccel;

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
        public float SizeY;
        public float DeltaSizeY;

        public float Rotate;
        public float DeltaRotate;

        public float Frame;
        public float FrameSpeed;

    }





}
