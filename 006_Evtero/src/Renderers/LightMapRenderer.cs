/*
 * Builds a 2D light map in three GPU passes that share one batch state manager. The occlusion pass
 * ray-casts `Texture` into an occlusion map with one column per ray and `RayLength` rows. The
 * distance pass draws scan lines over that map into a distance map of the same width, using a min
 * blend. The light-map pass reverse-ray-casts the distance map back into a `Size`-sized output
 * through the `LightMap` effect. `Texture`, `RaysCount` and `RayDepth` must be set before
 * `Initialize`, which builds the geometry from them.
 */
using Evtero.Graphics;
using Evtero.Graphics.Batching;
using Evtero.Graphics.Primitives;
using Evtero.Graphics.RenderObjects;
using Evtero.Graphics.States;

namespace Evtero.Renderers
{
	public class LightMapRenderer : RenderTargetRenderer
	{
		private readonly Occlusion _occlusionEffect;
		private readonly LightMap _lightMapEffect;
		private readonly BlendState _blendState;

		private RayCastRenderObject _rayCastRenderObject;
		private ScanLineRenderObject _scanLineRenderObject;
		private ReverseRayCastRenderObject _reverseRayCastRenderObject;

		private ProjectionState _occlusionProjection;
		private ProjectionState _distanceProjection;
		private ProjectionState _lightMapProjection;

		private RenderTarget2D _distanceMap;
		private RenderTarget2D _occlusionMap;

		public int RaysCount;
		public int RayDepth;
		public Texture2D Texture;

		public LightMapRenderer(RenderSupport renderSupport)
			: base(renderSupport)
		{
			// With min blending, each pixel keeps the smaller of its current value and the
			// incoming one. Since the distance map is cleared to white, it ends up holding the
			// smallest value written at each pixel.
			BlendDescription blendDescription = BlendDescription.AlphaBlend;
			blendDescription.BlendFunction = BlendFunction.Min;
			blendDescription.BlendAlphaFunction = BlendFunction.Min;

			_blendState = RenderSupport.BlendStatesManager.GetResource(blendDescription);
			_occlusionEffect = new Occlusion(renderSupport);
			_lightMapEffect = new LightMap(renderSupport);
		}

		public float Edge
		{
			get { return _occlusionEffect.Edge; }
			set { _occlusionEffect.Edge = value; }
		}

		public int BlurRadius
		{
			get { return _lightMapEffect.BlurRadius; }
			set { _lightMapEffect.BlurRadius = value; }
		}

		public float BlurMultiplier
		{
			get { return _lightMapEffect.BlurMultiplier; }
			set { _lightMapEffect.BlurMultiplier = value; }
		}

		public Vector2D SpotSize
		{
			get { return _lightMapEffect.SpotSize; }
			set { _lightMapEffect.SpotSize = value; }
		}

		public ColorF DiffuseColor
		{
			get { return _lightMapEffect.DiffuseColor; }
			set { _lightMapEffect.DiffuseColor = value; }
		}

		public ColorF AmbientColor
		{
			get { return _lightMapEffect.AmbientColor; }
			set { _lightMapEffect.AmbientColor = value; }
		}

		/// <summary>
		/// The occlusion effect and ray casts receive `value` as given, while the light-map effect
		/// gets it scaled by `Size`. For example, `Size` 512x256 and (0.5, 0.5) give (256, 128).
		/// The scaling uses `Size` at the time of assignment.
		/// </summary>
		public Vector2D Center
		{
			set
			{
				_occlusionEffect.Center = value;
				_lightMapEffect.Center = new Vector2D(Size.Width * value.X, Size.Height * value.Y);

				// Before `Initialize` the ray-cast objects do not exist; the center is kept in the
				// occlusion effect, and `Initialize` applies it to them.
				if (_rayCastRenderObject != null)
				{
					_rayCastRenderObject.SetCastCenter(value);
					_reverseRayCastRenderObject.SetCastCenter(value);
				}
			}
		}

		public Texture2D DistanceMap
		{
			get { return _distanceMap; }
		}

		public Texture2D OcclusionMap
		{
			get { return _occlusionMap; }
		}

		public override void Initialize()
		{
			// Reads `Texture` dimensions, so `Texture` must be assigned before this call.
			LightGeomerty geomerty = new LightGeomerty(new Size(Texture.Width, Texture.Height), Size, RaysCount, RayDepth);

			_occlusionProjection = Device.CreateState<ProjectionState>(ProjectionDescription.TwoDimensional(0f, 0f, geomerty.TotalRaysCount, geomerty.RayLength));
			_occlusionMap = Device.CreateRenderTarget<RenderTarget2D>(geomerty.TotalRaysCount, geomerty.RayLength, true);

			// The distance map has the same width as the occlusion map, one column per ray, but a
			// fixed height.
			_distanceProjection = Device.CreateState<ProjectionState>(ProjectionDescription.TwoDimensional(0f, 0f, geomerty.TotalRaysCount, 16));
			_distanceMap = Device.CreateRenderTarget<RenderTarget2D>(geomerty.TotalRaysCount, 16, true);

			_lightMapProjection = Device.CreateState<ProjectionState>(ProjectionDescription.TwoDimensional(0, 0, Size.Width, Size.Height));

			_rayCastRenderObject = new RayCastRenderObject(Device, geomerty);
			_scanLineRenderObject = new ScanLineRenderObject(Device, new Size(geomerty.TotalRaysCount, geomerty.RayLength));
			_reverseRayCastRenderObject = new ReverseRayCastRenderObject(Device, geomerty);

			_lightMapEffect.Size = Size;
			_rayCastRenderObject.SetCastCenter(_occlusionEffect.Center);
			_reverseRayCastRenderObject.SetCastCenter(_occlusionEffect.Center);

			base.Initialize();
		}

		public override void Deinitialize()
		{
			// Disposes without null checks, so this expects `Initialize` to have run first.
			_rayCastRenderObject.Dispose();
			_scanLineRenderObject.Dispose();
			_reverseRayCastRenderObject.Dispose();

			_distanceMap.Dispose();
			_occlusionMap.Dispose();

			base.Deinitialize();
		}

		protected override void DoRender(GameTime time)
		{
			// Occlusion Map

			Device.SetRenderTarget(_occlusionMap);
			// Cleared to black before the occlusion effect writes along each ray.
			Device.Clear(ClearPlane.All, Color.Black);

			BatchStateManager stateManager = RenderSupport.BatchStateManager;

			stateManager.Begin();
			stateManager.PushStates(RenderSupport.BlendStatesManager.Disabled, null, null, null, _occlusionProjection, _occlusionEffect);

			RenderObject rayCastRenderObject = _rayCastRenderObject.RenderObject;
			IRenderObjectBuffer renderObjectBuffer = stateManager.UseRenderObjectBuffer();

			// Draws the whole index buffer of the ray-cast geometry, sampling the source texture.
			renderObjectBuffer.Render(Texture, rayCastRenderObject, 0, rayCastRenderObject.IndexBuffer.ElementsCount);
			stateManager.End();

			// Distance Map

			Device.SetRenderTarget(_distanceMap);
			Device.Clear(ClearPlane.All, Color.White);

			stateManager.Begin();
			stateManager.PushStates(_blendState, null, null, null, _distanceProjection, null);

			renderObjectBuffer = stateManager.UseRenderObjectBuffer();

			RenderObject lineGemetry = _scanLineRenderObject.RenderObject;

			// The scan lines sample the occlusion map just written, with the min blend set above.
			renderObjectBuffer.Render(_occlusionMap, lineGemetry, 0, lineGemetry.IndexBuffer.ElementsCount);
			stateManager.End();

			// Light Map

			Device.SetRenderTarget(RenderTarget);
			Device.Clear(ClearPlane.All, Color.Black);

			stateManager.Begin();
			stateManager.PushStates(RenderSupport.BlendStatesManager.Disabled, null, null, null, _lightMapProjection, _lightMapEffect);

			renderObjectBuffer = stateManager.UseRenderObjectBuffer();

			RenderObject reverseRayCastRenderObject = _reverseRayCastRenderObject.RenderObject;

			// The final pass samples the distance map; blending is disabled, so it overwrites the
			// black clear.
			renderObjectBuffer.Render(_distanceMap, reverseRayCastRenderObject, 0, reverseRayCastRenderObject.IndexBuffer.ElementsCount);
			stateManager.End();

			// End

			Device.SetRenderTarget(null);
		}
	}
}
