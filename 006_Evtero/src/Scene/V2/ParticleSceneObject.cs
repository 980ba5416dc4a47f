/*
 * Wraps a particle system and its renderer as a scene object that the scene can configure by name.
 * The static property map forwards nearly every emitter setting straight to the ParticleSystem, so
 * they can be read and written before or after initialization. On initialization the optional
 * sprite sheet is loaded and emission begins. Each Update takes a reference position from a
 * TransformModel passed down in the custom models (as ReferenceModelSceneObject supplies), works
 * out the emitter position relative to it, and steps the simulation by the elapsed milliseconds.
 * DrawSelf then renders the particles offset by that same reference position and tinted with this
 * object's world color.
 */
using System;
using Evtero;
using Evtero.Components;
using Evtero.Graphics;
using Evtero.Renderers;
using Evtero.Particles;
using Evtero.Content;
using Evtero.Models;

namespace Evtero.Scene.V2
{
	public class ParticleSceneObject : SceneObject
	{
		public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());
		public static readonly MethodMap MethodMap = RegisterMethods(new MethodMap());
		
		public readonly IContentManager ContentManager;
		public readonly ParticleRenderer ParticleRenderer;
		public readonly AbstractParticleSystem ParticleSystem;
		
		/// <summary>
		/// Stays at the last value seen when no reference transform is passed down, and at zero if
		/// none ever was.
		/// </summary>
		private Vector2D _referencePosition = Vector2D.Zero;
		
		public string SpriteName;

		public override PropertyMap GetPropertyMap()
		{
			return PropertyMap;
		}

		public override MethodMap GetMethodMap()
		{
			return MethodMap;
		}
		
		protected static MethodMap RegisterMethods(MethodMap map)
		{
			// Lets scene scripts restart emission by name; it does the same as the public Reset
			// method.
			map.Register<ParticleSceneObject>("Reset",
				o => { o.Reset(); }
			);
			
			return SceneObject.RegisterMethods(map);
		}

		protected static PropertyMap RegisterProperties(PropertyMap map)
		{
			// Every entry below reads and writes the ParticleSystem directly, so values hold no
			// matter when they are set relative to initialization.
			map.Register<ParticleSceneObject, int>("MaxCount", 
            	(o, v) => o.ParticleSystem.MaxParticlesCount = v,
            	o => o.ParticleSystem.MaxParticlesCount);

			map.Register<ParticleSceneObject, string>("SpriteName", 
            	(o, v) => o.SpriteName = v,
            	o => o.SpriteName);

			map.Register<ParticleSceneObject, float>("Duration", 
            	(o, v) => o.ParticleSystem.Duration = v,
            	o => o.ParticleSystem.Duration, -1f);
			
			map.Register<ParticleSceneObject, float>("EmissionRate", 
            	(o, v) => o.ParticleSystem.EmissionRate = v,
            	o => o.ParticleSystem.EmissionRate);

			map.Register<ParticleSceneObject, Vector2D>("EmitPos", 
            	(o, v) => o.ParticleSystem.EmitterPosition = v,
            	o => o.ParticleSystem.EmitterPosition, Vector2D.Zero);

			map.Register<ParticleSceneObject, Vector2D>("PosVariance", 
            	(o, v) => o.ParticleSystem.PositionVariance = v,
            	o => o.ParticleSystem.PositionVariance, Vector2D.Zero);

			map.Register<ParticleSceneObject, float>("EmitAngle", 
            	(o, v) => o.ParticleSystem.Angle = v,
            	o => o.ParticleSystem.Angle, 0f);

			map.Register<ParticleSceneObject, float>("AngleVariance", 
            	(o, v) => o.ParticleSystem.AngleVariance = v,
            	o => o.ParticleSystem.AngleVariance);

			map.Register<ParticleSceneObject, float>("LifeTime", 
            	(o, v) => o.ParticleSystem.LifeTime = v,
            	o => o.ParticleSystem.LifeTime);

			map.Register<ParticleSceneObject, float>("LifeTimeVariance", 
            	(o, v) => o.ParticleSystem.LifeTimeVariance = v,
            	o => o.ParticleSystem.LifeTimeVariance);

			map.Register<ParticleSceneObject, Vector2D>("Gravity", 
            	(o, v) => o.ParticleSystem.Gravity = v,
            	o => o.ParticleSystem.Gravity, Vector2D.Zero);

			map.Register<ParticleSceneObject, float>("StartRotate", 
            	(o, v) => o.ParticleSystem.StartRotate = v,
            	o => o.ParticleSystem.StartRotate, 0f);

			map.Register<ParticleSceneObject, float>("StartRotateVariance", 
            	(o, v) => o.ParticleSystem.StartRotateVariance = v,
            	o => o.ParticleSystem.StartRotateVariance, 0f);

			map.Register<ParticleSceneObject, float>("EndRotate", 
            	(o, v) => o.ParticleSystem.EndRotate = v,
            	o => o.ParticleSystem.EndRotate, 0f);

			map.Register<ParticleSceneObject, float>("EndRotateVariance", 
            	(o, v) => o.ParticleSystem.EndRotateVariance = v,
            	o => o.ParticleSystem.EndRotateVariance, 0f);

			map.Register<ParticleSceneObject, float>("Speed", 
            	(o, v) => o.ParticleSystem.Speed = v,
            	o => o.ParticleSystem.Speed, 0f);

			map.Register<ParticleSceneObject, float>("SpeedVariance", 
            	(o, v) => o.ParticleSystem.SpeedVariance = v,
            	o => o.ParticleSystem.SpeedVariance, 0f);

			map.Register<ParticleSceneObject, float>("TangentialAccel", 
            	(o, v) => o.ParticleSystem.TangentialAccel = v,
            	o => o.ParticleSystem.TangentialAccel, 0f);

			map.Register<ParticleSceneObject, float>("TangentialAccelVariance", 
            	(o, v) => o.ParticleSystem.TangentialAccelVariance = v,
            	o => o.ParticleSystem.TangentialAccelVariance, 0f);

			map.Register<ParticleSceneObject, float>("RadialAccel", 
            	(o, v) => o.ParticleSystem.RadialAccel = v,
            	o => o.ParticleSystem.RadialAccel, 0f);

			map.Register<ParticleSceneObject, float>("RadialAccelVariance", 
            	(o, v) => o.ParticleSystem.RadialAccelVariance = v,
            	o => o.ParticleSystem.RadialAccelVariance, 0f);

			map.Register<ParticleSceneObject, float>("StartSize", 
            	(o, v) => o.ParticleSystem.StartSize = v,
            	o => o.ParticleSystem.StartSize, 0f);

			map.Register<ParticleSceneObject, float>("StartSizeVariance", 
            	(o, v) => o.ParticleSystem.StartSizeVariance = v,
            	o => o.ParticleSystem.StartSizeVariance, 0f);

			map.Register<ParticleSceneObject, float>("EndSize", 
            	(o, v) => o.ParticleSystem.EndSize = v,
            	o => o.ParticleSystem.EndSize, 0f);

			map.Register<ParticleSceneObject, float>("EndSizeVariance", 
            	(o, v) => o.ParticleSystem.EndSizeVariance = v,
            	o => o.ParticleSystem.EndSizeVariance, 0f);

			map.Register<ParticleSceneObject, ColorF>("StartColor", 
            	(o, v) => o.ParticleSystem.StartColor = v,
            	o => o.ParticleSystem.StartColor, default(ColorF));

			map.Register<ParticleSceneObject, ColorF>("StartColorVariance", 
            	(o, v) => o.ParticleSystem.StartColorVariance = v,
            	o => o.ParticleSystem.StartColorVariance, default(ColorF));

			map.Register<ParticleSceneObject, ColorF>("EndColor", 
            	(o, v) => o.ParticleSystem.EndColor = v,
            	o => o.ParticleSystem.EndColor, default(ColorF));

			map.Register<ParticleSceneObject, ColorF>("EndColorVariance", 
            	(o, v) => o.ParticleSystem.EndColorVariance = v,
            	o => o.ParticleSystem.EndColorVariance, default(ColorF));

			map.Register<ParticleSceneObject, float>("StartFrame", 
            	(o, v) => o.ParticleSystem.StartFrame = v,
            	o => o.ParticleSystem.StartFrame);

			map.Register<ParticleSceneObject, float>("StartFrameVariance", 
            	(o, v) => o.ParticleSystem.StartFrameVariance = v,
            	o => o.ParticleSystem.StartFrameVariance);

			map.Register<ParticleSceneObject, float>("FrameSpeed", 
            	(o, v) => o.ParticleSystem.FrameSpeed = v,
            	o => o.ParticleSystem.FrameSpeed);

			map.Register<ParticleSceneObject, float>("FrameSpeedVariance", 
            	(o, v) => o.ParticleSystem.FrameSpeedVariance = v,
            	o => o.ParticleSystem.FrameSpeedVariance);

			// Reset is also exposed as a bool property so it can be triggered by assignment: any
			// value written restarts emission, and reading it always yields true.
			map.Register<ParticleSceneObject, bool>("Reset",
				(o, b) => o.Reset(), o => true, false
			);
			// Base properties are registered last, into the same map.
			return SceneObject.RegisterProperties(map);
		}

		public ParticleSceneObject(Game game, IContentManager manager)
			: base(game)
		{
			ContentManager = manager;
			// The renderer is built over this same system, so both always share one particle
			// state.
			ParticleSystem = new ParticleSystem(game.Random, 0);
			ParticleRenderer = new ParticleRenderer(ParticleSystem);
		}
		
		public void Reset()
		{
			// Restarts emission by calling Begin again, as OnInitialize also does.
			ParticleSystem.Begin();
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();
			if (!string.IsNullOrEmpty(SpriteName)) ParticleRenderer.SpriteFrameSheet = ContentManager.Load<SpriteFrameSheet>(SpriteName);
			// Begin runs after the sheet assignment, so emission starts with the sprite already in
			// place.
			ParticleSystem.Begin();
		}

		protected override void OnDeinitialize()
		{
			base.OnDeinitialize();
			ParticleRenderer.SpriteFrameSheet = null;
		}

		public override void Update(GameTime time, TransformModel transformModel, ColorCorrectionModel colorModel, AbstractModel[] customModels) {
			if (customModels != null)
			{
				// Picks out the TransformModel slot; a ReferenceModelSceneObject higher in the
				// tree stores its own transform there.
				TransformModel t = (TransformModel)customModels[TransformModel.IntType];
				if (t != null)
				{
					_referencePosition = t.worldPosition;
				}
			}
			// The base update runs after the reference is captured and before TransformModel is
			// read below, so the world values used there are current for this frame.
			base.Update(time, transformModel, colorModel, customModels);

			Vector2D origin;
			
			// Carries the local origin through the world transform so it can be subtracted in
			// world space.
			Matrix2D.Multiply(ref TransformModel.worldTransform, ref TransformModel.origin, out origin);
			
			// For example, world position (100, 50), transformed origin (10, 10) and reference
			// (20, 0) give an emitter position of (70, 40).
			ParticleSystem.WorldEmitterPosition = TransformModel.worldPosition - origin - _referencePosition;
			ParticleSystem.WorldEmitterTransform = TransformModel.worldTransform;
			
			// Step is given milliseconds, not seconds.
			ParticleSystem.Step((float)time.ElapsedTime.TotalMilliseconds);
		}

		protected override void DrawSelf(GameTime time, RenderSupport renderSupport)
		{
			// Adds the reference position back when drawing, undoing the subtraction made in
			// Update.
			ParticleRenderer.Render(_referencePosition, new ColorF(TransformModel.worldColor), renderSupport.BatchStateManager);
		}
	}
}
