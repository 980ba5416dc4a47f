using System;
using System.Collections.Generic;
using Evtero.Graphics.Batching;

namespace Evtero.Particles.Emotion
{
	/// <summary>
	/// Runs a layer tree: the root layer's emitters follow the owner's position, and each layer is
	/// stepped before its birth and death layers, which take the emitters it added this frame.
	/// </summary>
	public class EmotionParticleSystem
	{
		private readonly Random _random;
		private readonly List<Layer> _layers = new List<Layer>();
		private Layer _rootLayer;
		private Vector2D _position;

		public EmotionParticleSystem(Random random)
		{
			_random = random;
		}

		public Layer RootLayer
		{
			get { return _rootLayer; }
			set
			{
				_rootLayer = value;
				_layers.Clear();
				AddLayers(value);
			}
		}

		private void AddLayers(Layer layer)
		{
			if (layer == null || _layers.Contains(layer))
				return;
			_layers.Add(layer);
			AddLayers(layer.BirthLayer);
			AddLayers(layer.DeathLayer);
		}

		/// <summary>
		/// Starts the effect again: no live particles, the root emitters restart with their initial
		/// particle count, and the birth and death layers lose their emitters.
		/// </summary>
		public void Begin()
		{
			Clear();
			if (_rootLayer == null)
				return;
			for (int i = 0; i < _rootLayer.EmittersCount; i++)
				_rootLayer.EmitterContexts[i] = new EmitterContext
				{
					EmitParticleCount = _rootLayer.Emitter.InitialParticleCount,
					Position = _position
				};
		}

		public void Clear()
		{
			foreach (Layer layer in _layers)
			{
				layer.ParticlesCount = 0;
				if (layer != _rootLayer)
					layer.EmittersCount = 0;
			}
		}

		/// <summary>
		/// frameTime is in milliseconds.
		/// </summary>
		public void Update(Vector2D position, Vector2D origin, Matrix2D transform, float frameTime)
		{
			if (_rootLayer == null)
				return;
			_position = position;
			for (int i = 0; i < _rootLayer.EmittersCount; i++)
				_rootLayer.EmitterContexts[i].Position = position;
			foreach (Layer layer in _layers)
				layer.Updater.Update(layer, _random, origin, transform, frameTime);
		}

		public void Render(Vector2D position, Matrix2D transform, Color color, BatchStateManager batchStateManager)
		{
			Vector2D scale = Matrix2D.ExtractScale(ref transform);
			foreach (Layer layer in _layers)
				layer.Renderer.Render(layer, position, scale, color, batchStateManager);
		}
	}
}
