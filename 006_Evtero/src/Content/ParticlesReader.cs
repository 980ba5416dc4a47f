/*
 * Builds an EmotionParticle from a parsed ParticlesResource through the static BuildType, which
 * the package content manager calls. Each resource layer becomes one runtime layer in the same
 * order. Each layer's optional sprite sheet and color-mask image are loaded by name through the
 * given content manager.
 */
using System;
using Evtero.Graphics;
using Evtero.Images;
using Evtero.Particles.Emotion;
using Evtero.Resource.Particles;

namespace Evtero.Content
{
    public class ParticlesReader : IContentTypeReader<EmotionParticle>
    {
        #region Implementation of IContentTypeReader

        public object ReadObject(TypeReaderContext context, object instance)
        {
            return ReadType(context, instance);
        }

        public EmotionParticle ReadType(TypeReaderContext context, object instance)
        {
            throw new NotImplementedException();
        }

        public static EmotionParticle BuildType(ParticlesResource resource, IContentManager manager)
        {
            if (resource != null)
            {
                ParticleLayerResource[] layerResources = resource.Layers;
                EmotionParticleLayer[] layers = new EmotionParticleLayer[layerResources.Length];
                for (int i = 0; i < layerResources.Length; i++)
                {
                    ParticleLayerResource layerRes = layerResources[i];
                    SpriteFrameSheet frameSheet = null;
                    Image image = null;
                    // Sprite sheet and color mask are optional: a null or empty name leaves the
                    // matching argument null without attempting a load.
                    if (!string.IsNullOrEmpty(layerRes.SpriteName))
                    {
                        frameSheet = manager.Load<SpriteFrameSheet>(layerRes.SpriteName);
                    }
                    if (!string.IsNullOrEmpty(layerRes.ColorMaskName))
                    {
                        image = manager.Load<Image>(layerRes.ColorMaskName);
                    }
                    // Emitter, flags, capacity and the birth and death indices are passed through
                    // unchanged from the layer record.
                    layers[i] = new EmotionParticleLayer(layerRes.Emitter, frameSheet, image, layerRes.ParticlesFlags,
                        layerRes.Capacity, layerRes.BirthIndex, layerRes.DeathIndex);
                }

                return new EmotionParticle(layers);
            }
            return null;
        }

        #endregion
    }
}
