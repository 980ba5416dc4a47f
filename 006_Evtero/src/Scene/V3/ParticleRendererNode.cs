/*
 * Scene node that owns a particle system, simulates it on each update and renders it on each draw.
 * Every emitter parameter is exposed by name through a static property map whose accessors go
 * through the Emitter ref, which points at the root layer's emitter once one exists and otherwise
 * at a private fallback. Update reads a reference position from the transform slot of the incoming
 * model array and simulates at the node's offset from it, and Draw renders with that same
 * reference position. OnInitialize begins the system and OnDeinitialize clears it.
 */
using Evtero.Components;
using Evtero.Graphics;
using Evtero.Models;
using Evtero.Particles;
using Evtero.Particles.Emotion;

namespace Evtero.Scene.V3
{
	public class ParticleRendererNode : AbstractNode
	{
		/// <summary>
		/// Built once per type; RegisterProperties chains to AbstractNode, so this map also holds
		/// the base node's properties.
		/// </summary>
		public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());
		public static readonly MethodMap MethodMap = RegisterMethods(new MethodMap());

		private Emitter _emitter;

		/// <summary>
		/// Returns a ref, so callers assign into the storage itself: the root layer's Emitter field
		/// when the system has a root layer, else _emitter. While _particleSystem is still null,
		/// the null-conditional also falls back to _emitter.
		/// </summary>
		protected ref Emitter Emitter
		{
			get
			{
				Layer layer = _particleSystem?.RootLayer;
				return ref layer != null ? ref layer.Emitter : ref _emitter;
			}
		}

		private readonly EmotionParticleSystem _particleSystem;
		/// <summary>
		/// Stays Zero until a model array supplies a transform, in which case the offset given to
		/// the system is simply the node's world position.
		/// </summary>
		private Vector2D _referencePosition = Vector2D.Zero;

		public ParticleRendererNode (Game game)
			: base (game)
		{
			// Runs before _particleSystem is assigned, so the ref resolves to _emitter and the new
			// emitter is stored there.
			Emitter = new Emitter();
			_particleSystem = new EmotionParticleSystem(game.Random);
		}

		public Layer RootLayer
		{
			get { return _particleSystem.RootLayer; }
			set
			{
				_particleSystem.RootLayer = value;
				// value must not be null, as its Emitter is read here; later property edits go
				// through the Emitter ref to the system's root layer.
				Emitter = value.Emitter;
			}
		}

		public Emitter RootEmitter
		{
			// Reads whichever emitter the Emitter ref currently resolves to.
			get { return Emitter; }
		}

		public override PropertyMap GetPropertyMap()
		{
			return PropertyMap;
		}

		public override MethodMap GetMethodMap()
		{
			return MethodMap;
		}

		/// <summary>
		/// Also reachable by name as the "Reset" entry of the method map; restarts the system
		/// through Begin.
		/// </summary>
		public void Reset()
		{
			if (_particleSystem != null)
			{
				_particleSystem.Begin();
			}
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();
			_particleSystem.Begin();
		}

		protected override void OnDeinitialize()
		{
			base.OnDeinitialize();
			// Clear runs after the base deinitialization, mirroring OnInitialize, where Begin runs
			// after the base initialization.
			_particleSystem.Clear();
		}

		public override void Update(GameTime time, TransformModel transformModel, AbstractModel[] customModels)
		{
			// The slot at TransformModel.IntType holds a transform put there by an ancestor such
			// as ReferenceModelNode; when it is null, the previous reference position is kept.
			var parentPostion = (TransformModel) customModels[TransformModel.IntType];
			if (parentPostion != null)
			{
				_referencePosition = parentPostion.worldPosition;
			}
			base.Update(time, transformModel, customModels);
			// Reads TransformModel after base.Update and gives the system the node's world
			// position relative to the reference: for a world position (120, 80) and a reference
			// (100, 50) it receives (20, 30). Elapsed time is passed in milliseconds as a float.
			_particleSystem.Update(TransformModel.worldPosition - _referencePosition, TransformModel.Origin, TransformModel.worldTransform, (float) time.ElapsedTime.TotalMilliseconds);
		}

		public override void Draw(GameTime time, RenderSupport renderSupport)
		{
			// Render is given the same reference position that Update subtracted from the node's
			// world position.
			_particleSystem.Render(_referencePosition, TransformModel.worldTransform, TransformModel.worldColor, renderSupport.BatchStateManager);
		}

		protected static MethodMap RegisterMethods(MethodMap map)
		{
			map.Register<ParticleRendererNode>("Reset", o => o.Reset());
			return AbstractNode.RegisterMethods(map);
		}

		protected static PropertyMap RegisterProperties(PropertyMap map)
		{
			// Each accessor reads or writes through the Emitter ref, so values set before
			// RootLayer is assigned land in the fallback emitter and values set afterwards land in
			// the root layer's emitter.
			map.Register<ParticleRendererNode, float>("Duration", (o, v) => o.Emitter.Duration = v, o => o.Emitter.Duration, -1);
			map.Register<ParticleRendererNode, int>("InitialCount", (o, v) => o.Emitter.InitialParticleCount = v, o => o.Emitter.InitialParticleCount);
			map.Register<ParticleRendererNode, int>("ParticleLimit", (o, v) => o.Emitter.ParticleLimit = v, o => o.Emitter.ParticleLimit);
			map.Register<ParticleRendererNode, float>("EmissionRate", (o, v) => o.Emitter.EmissionRate = v, o => o.Emitter.EmissionRate);
			map.Register<ParticleRendererNode, Vector2D>("EmitPos", (o, v) => o.Emitter.EmitterPosition = v, o => o.Emitter.EmitterPosition);
			map.Register<ParticleRendererNode, Vector2D>("PosVariance", (o, v) => o.Emitter.PositionVariance = v, o => o.Emitter.PositionVariance);
			map.Register<ParticleRendererNode, Vector2D>("DirectionOrigin", (o, v) => o.Emitter.DirectionOrigin = v, o => o.Emitter.DirectionOrigin);
			map.Register<ParticleRendererNode, float>("EmitAngle", (o, v) => o.Emitter.Angle = v, o => o.Emitter.Angle);
			map.Register<ParticleRendererNode, float>("AngleVariance", (o, v) => o.Emitter.AngleVariance = v, o => o.Emitter.AngleVariance);
			map.Register<ParticleRendererNode, float>("LifeTime", (o, v) => o.Emitter.LifeTime = v, o => o.Emitter.LifeTime);
			map.Register<ParticleRendererNode, float>("LifeTimeVariance", (o, v) => o.Emitter.LifeTimeVariance = v, o => o.Emitter.LifeTimeVariance);
			map.Register<ParticleRendererNode, Vector2D>("Gravity", (o, v) => o.Emitter.Gravity = v, o => o.Emitter.Gravity);
			map.Register<ParticleRendererNode, float>("Viscosity", (o, v) => o.Emitter.Viscosity = v, o => o.Emitter.Viscosity);
			map.Register<ParticleRendererNode, Vector2D>("MagneticPoint", (o, v) => o.Emitter.MagneticPoint = v, o => o.Emitter.MagneticPoint);
			map.Register<ParticleRendererNode, float>("MagneticForce", (o, v) => o.Emitter.MagneticForce = v, o => o.Emitter.MagneticForce);
			map.Register<ParticleRendererNode, float>("StartRotate", (o, v) => o.Emitter.StartRotate = v, o => o.Emitter.StartRotate);
			map.Register<ParticleRendererNode, float>("StartRotateVariance", (o, v) => o.Emitter.StartRotateVariance = v, o => o.Emitter.StartRotateVariance);
			map.Register<ParticleRendererNode, float>("EndRotate", (o, v) => o.Emitter.EndRotate = v, o => o.Emitter.EndRotate);
			map.Register<ParticleRendererNode, float>("EndRotateVariance", (o, v) => o.Emitter.EndRotateVariance = v, o => o.Emitter.EndRotateVariance);
			map.Register<ParticleRendererNode, float>("Speed", (o, v) => o.Emitter.Speed = v, o => o.Emitter.Speed);
			map.Register<ParticleRendererNode, float>("SpeedVariance", (o, v) => o.Emitter.SpeedVariance = v, o => o.Emitter.SpeedVariance);
			map.Register<ParticleRendererNode, float>("TangentialAccel", (o, v) => o.Emitter.TangentialAccel = v, o => o.Emitter.TangentialAccel);
			map.Register<ParticleRendererNode, float>("TangentialAccelVariance", (o, v) => o.Emitter.TangentialAccelVariance = v, o => o.Emitter.TangentialAccelVariance);
			map.Register<ParticleRendererNode, float>("RadialAccel", (o, v) => o.Emitter.RadialAccel = v, o => o.Emitter.RadialAccel);
			map.Register<ParticleRendererNode, float>("RadialAccelVariance", (o, v) => o.Emitter.RadialAccelVariance = v, o => o.Emitter.RadialAccelVariance);
			map.Register<ParticleRendererNode, Vector2D>("StartSize", (o, v) => o.Emitter.StartSize = v, o => o.Emitter.StartSize);
			map.Register<ParticleRendererNode, Vector2D>("StartSizeVariance", (o, v) => o.Emitter.StartSizeVariance = v, o => o.Emitter.StartSizeVariance);
			map.Register<ParticleRendererNode, Vector2D>("EndSize", (o, v) => o.Emitter.EndSize = v, o => o.Emitter.EndSize);
			map.Register<ParticleRendererNode, Vector2D>("EndSizeVariance", (o, v) => o.Emitter.EndSizeVariance = v, o => o.Emitter.EndSizeVariance);
			map.Register<ParticleRendererNode, ColorF>("StartColor", (o, v) => o.Emitter.StartColor = v, o => o.Emitter.StartColor);
			map.Register<ParticleRendererNode, ColorF>("StartColorVariance", (o, v) => o.Emitter.StartColorVariance = v, o => o.Emitter.StartColorVariance);
			map.Register<ParticleRendererNode, ColorF>("EndColor", (o, v) => o.Emitter.EndColor = v, o => o.Emitter.EndColor);
			map.Register<ParticleRendererNode, ColorF>("EndColorVariance", (o, v) => o.Emitter.EndColorVariance = v, o => o.Emitter.EndColorVariance);
			map.Register<ParticleRendererNode, float>("StartFrame", (o, v) => o.Emitter.StartFrame = v, o => o.Emitter.StartFrame);
			map.Register<ParticleRendererNode, float>("StartFrameVariance", (o, v) => o.Emitter.StartFrameVariance = v, o => o.Emitter.StartFrameVariance);
			map.Register<ParticleRendererNode, float>("FrameSpeed", (o, v) => o.Emitter.FrameSpeed = v, o => o.Emitter.FrameSpeed);
			map.Register<ParticleRendererNode, float>("FrameSpeedVariance", (o, v) => o.Emitter.FrameSpeedVariance = v, o => o.Emitter.FrameSpeedVariance);
			return AbstractNode.RegisterProperties(map);
		}
	}
}
