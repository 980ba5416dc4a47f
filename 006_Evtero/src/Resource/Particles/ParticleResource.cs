/*
 * Describes a particle effect as an array of layers. Each ParticleLayerResource bundles an emitter
 * description, a capacity, flags, sprite and color-mask names and two indices. All of these are
 * readonly and assigned only through the constructor, so a layer cannot change after it is built.
 */
using Evtero.Graphics;
using Evtero.Particles;
using Evtero.Particles.Emotion;

namespace Evtero.Resource.Particles
{
    public struct ParticleLayerResource
    {
        public readonly EmitterResource Emitter;
        public readonly uint Capacity;
        public readonly ParticlesFlags ParticlesFlags;
        public readonly string SpriteName;
        public readonly string ColorMaskName;
        public readonly int BirthIndex;
        public readonly int DeathIndex;

        public ParticleLayerResource(EmitterResource emitter, uint capacity, ParticlesFlags flags, string spriteName, string colorMaskName, int birthIndex, int deathIndex)
        {
            Emitter = emitter;
            Capacity = capacity;
            ParticlesFlags = flags;
            SpriteName = spriteName;
            ColorMaskName = colorMaskName;
            BirthIndex = birthIndex;
            DeathIndex = deathIndex;
        }
    }

    public class ParticlesResource
    {
        public readonly ParticleLayerResource[] Layers;

        public ParticlesResource(ParticleLayerResource[] layers)
        {
            // Stores the caller's array reference itself, so later changes to that array show
            // through Layers.
            Layers = layers;
        }
    }
}
