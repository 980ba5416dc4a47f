using Evtero.Graphics.Batching;

namespace Evtero.Particles.Emotion
{
	/// <summary>
	/// Draws the live particles of a layer; each subclass reads one particle layout.
	/// </summary>
	public abstract class LayerRenderer
	{
		public abstract void Render(Layer particleLayer, Vector2D position, Vector2D scale, Color color, BatchStateManager batchStateManager);
	}
}
