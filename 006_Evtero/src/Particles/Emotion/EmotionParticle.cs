namespace Evtero.Particles.Emotion
{
	/// <summary>
	/// A loaded particle effect: its layers as read from the package. Running copies are made by
	/// ParticleLayerBuilder, so one effect can play in several places.
	/// </summary>
	public class EmotionParticle
	{
		public readonly EmotionParticleLayer[] Layers;

		public EmotionParticle(EmotionParticleLayer[] layers)
		{
			Layers = layers;
		}
	}
}
