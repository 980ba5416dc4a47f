namespace Evtero.Particles.Emotion
{
	/// <summary>
	/// Makes a running copy of an effect's layers and links each to its birth and death layers.
	/// </summary>
	public static class ParticleLayerBuilder
	{
		/// <summary>
		/// Returns the first layer, which gets emittersCount emitters; the others run as birth or
		/// death layers, with room for an emitter per particle of their parent. Null when the
		/// effect has no layers.
		/// </summary>
		public static Layer BuildLayers(EmotionParticle model, uint emittersCount)
		{
			EmotionParticleLayer[] source = model.Layers;
			if (source.Length == 0)
				return null;
			var layers = new Layer[source.Length];
			for (int i = 0; i < source.Length; i++)
			{
				Layer s = source[i];
				layers[i] = new Layer(s.Emitter, s.SpriteFrameSheet, s.ColorMaskImage, s.ParticlesFlags, s.Capacity, s.BirthIndex, s.DeathIndex);
			}
			foreach (Layer layer in layers)
			{
				if (layer.BirthIndex >= 0)
					layer.BirthLayer = Link(layers[layer.BirthIndex], layer.Capacity);
				if (layer.DeathIndex >= 0)
					layer.DeathLayer = Link(layers[layer.DeathIndex], layer.Capacity);
			}
			Layer root = layers[0];
			root.EmitterContexts = new EmitterContext[emittersCount];
			root.EmittersCount = (int) emittersCount;
			return root;
		}

		private static Layer Link(Layer child, uint parentCapacity)
		{
			if (child.EmitterContexts.Length < parentCapacity)
				child.EmitterContexts = new EmitterContext[parentCapacity];
			return child;
		}
	}
}
