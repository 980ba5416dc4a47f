/*
 * Loads a particle model by name from content at initialization and builds it into the root layer
 * of the inherited particle renderer, exposing that name through the property map.
 */
using Evtero.Components;
using Evtero.Content;
using Evtero.Particles.Emotion;

namespace Evtero.Scene.V3
{
	public class ParticleNode : ParticleRendererNode
	{
		public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

		public readonly IContentManager ContentManager;
		public string ParticlesName;

		public ParticleNode(Game game, IContentManager manager)
			: base(game)
		{
			ContentManager = manager;
		}

		public override PropertyMap GetPropertyMap()
		{
			return PropertyMap;
		}

		protected override void OnInitialize()
		{
			if (!string.IsNullOrEmpty(ParticlesName))
			{
				var model = ContentManager.Load<EmotionParticle>(ParticlesName);
				RootLayer = ParticleLayerBuilder.BuildLayers(model, 1u);
			}
			// Runs after RootLayer is replaced so that the Begin in the base initialization starts
			// the newly built layers; a name set only after initialization is never loaded.
			base.OnInitialize();
		}

		protected new static PropertyMap RegisterProperties(PropertyMap map)
		{
			map.Register<ParticleNode, string>("ParticleName", (o, v) => o.ParticlesName = v, o => o.ParticlesName);
			return ParticleRendererNode.RegisterProperties(map);
		}
	}
}
