/*
 * Shakes each reel's "ReelsEffectN" scene object sideways while that reel spins. Reel engine
 * events flip a per-reel flag: acceleration marks the reel as moving and stopping marks it as
 * still. Each frame pulse updates only the moving reels. A reel with no scene object gets a
 * NullShakeEffect whose Update does nothing. The arrays therefore always hold one effect per reel,
 * and the handlers need no null checks.
 */
using System;
using Evtero;
using Evtero.Ext;
using ReelsEngine;
using Evtero.Scene.V2;

namespace SOLMETOR.Areas.Machine.Components
{
	class ReelsEffectComponent : SlotComponentBase
	{
		/// <summary>
		/// Passing null leaves the base fields unset, which is why Update is overridden to skip
		/// moving the object.
		/// </summary>
		private class NullShakeEffect : ShakeEffect
		{
			public NullShakeEffect ()
				: base (null)
			{}

			public override void Update (float gameTime)
			{}
		}

		private class ShakeEffect
		{
            private const float ReelOffsetRatio = 0.002f;
			private const float Ratio = 0.2f;
			private const float Phase = 0.2f;
			private const float Amplitude = 0.5f;
			private const float NoiseAmplitude = 0.2f;
			private const float Speed = 1.0f;

			private readonly SceneObject _sceneObject;
			private readonly Vector2D _originalPosition;
			private Vector2D _offset = Vector2D.Zero;
			private Vector2D _manualOffset = Vector2D.Zero;
			private float _time;
            private readonly float _ratio;

			public ShakeEffect (SceneObject sceneObject)
			{
				if (sceneObject != null)
				{
					_sceneObject = sceneObject;
					_originalPosition = _sceneObject.TransformModel.Position;
                    // The shake amplitude scales with the object's width: a reel 500 wide moves at
                    // most 1 unit to either side.
                    _ratio = _sceneObject.Size.Width*ReelOffsetRatio;
				}
			}

			public virtual void Update (float gameTime)
			{
				// gameTime is divided by 1000 before being added up, so a pulse of 16 advances the
				// shake clock by 0.016.
				var delta = gameTime / 1000;
				_time += delta;
				// The offset is horizontal only and follows sin(time*10), about 1.6 cycles per
				// accumulated second. Position is set from the stored original each frame, so
				// offsets never pile up.
				var ofset = new Vector2D(_ratio*Convert.ToSingle(Math.Sin(_time*10)), 0);
				_sceneObject.TransformModel.Position = _originalPosition + ofset;
			}

			public void CleanUp()
			{}
		}

		private const string ReelEffectFormat = "ReelsEffect{0}";
		private readonly Game _game;
		int _reelCount;
		ShakeEffect[] _effect;
		bool[] _static;

		public ReelsEffectComponent (Game game)
		{
			_game = game;
		}

		protected override void OnInitialize()
		{
			SceneObject root = GameEnvironment.RootScene;
			_reelCount = GameEnvironment.ReelConfig.ReelCount;

			_effect = new ShakeEffect[_reelCount];
			_static = new bool[_reelCount];
			for (int r = 0; r < _reelCount; ++r)
			{
				// Reels start still, so nothing shakes until ReelAccelerating fires for that reel.
				_static[r] = true;
				var sceneObject = root.FindById<SceneObject>(string.Format(ReelEffectFormat, r));
                _effect[r] = sceneObject == null
                    ? (ShakeEffect)new NullShakeEffect()
                    : new ShakeEffect(sceneObject);
			}

			base.OnInitialize();
		}

		protected override void OnStart()
		{
			base.OnStart();

			var reelEngine = GameEnvironment.ReelEngine;
			reelEngine.ReelAccelerating += OnReelAccelerating;
			reelEngine.ReelStoped += OnReelStoped;
			reelEngine.SlotsStoped += OnSlotsStoped;
			_game.FramePulse.FramePulsate += OnUpdate;
		}

		protected override void OnStop ()
		{
			_game.FramePulse.FramePulsate -= OnUpdate;
			var reelEngine = GameEnvironment.ReelEngine;
			reelEngine.SlotsStoped -= OnSlotsStoped;
			reelEngine.ReelAccelerating -= OnReelAccelerating;
			reelEngine.ReelStoped -= OnReelStoped;
			base.OnStop ();
		}

		void OnReelAccelerating (int reel)
		{
			// Reel indexes from the engine index the arrays directly, so they must lie between 0
			// and ReelCount-1.
			_static[reel] = false;
		}

		void OnReelStoped (int reel)
		{
			_static[reel] = true;
			_effect[reel].CleanUp();
		}

		void OnSlotsStoped ()
		{
			for (var r = 0; r < _reelCount; ++r)
			{
				_effect[r].CleanUp();
			}
		}

		void OnUpdate(float gameTime)
		{
			for (var r = 0; r < _reelCount; ++r)
			{
				if (!_static[r])
				{
					_effect[r].Update(gameTime);
				}
			}
		}
	}
}
