using System;
using Evtero;
using Evtero.Content;
using Evtero.Particles;
using Evtero.Particles.Emotion;
using Evtero.Resource.Particles;
using Evtero.Scene.V3;
using Xunit;

namespace Game.Tests.Evtero
{
    public class ParticlesTests
    {
        private const ParticlesFlags AlphaSizeFlags = ParticlesFlags.Direction | ParticlesFlags.Angle | ParticlesFlags.Speed | ParticlesFlags.ColorA | ParticlesFlags.SizeX;

        private static EmotionParticleLayer Layer(EmitterResource emitter, uint capacity)
        {
            var resource = new ParticlesResource(new[] { new ParticleLayerResource(emitter, capacity, AlphaSizeFlags, null, null, -1, -1) });
            return ParticleLayerBuilder.BuildLayers(ParticlesReader.BuildType(resource, null), 1u);
        }

        private static EmotionParticleSystem Start(EmitterResource emitter, uint capacity)
        {
            var system = new EmotionParticleSystem(new Random(1));
            system.RootLayer = Layer(emitter, capacity);
            system.Begin();
            return system;
        }

        private static EmitterResource Emitter(float duration)
        {
            return new EmitterResource
            {
                Duration = duration, ParticleLimit = 100, EmissionRate = 0.1f, LifeTime = 0.35f, Speed = 100,
                StartColor = new ColorF(1, 1, 1, 1), EndColor = new ColorF(1, 1, 1, 0),
                StartSize = new Vector2D(10, 10), EndSize = new Vector2D(20, 20)
            };
        }

        private static unsafe Particle1179656 Oldest(EmotionParticleLayer layer)
        {
            fixed (byte* data = layer.ParticlesData)
            {
                var particles = (Particle1179656*) data;
                Particle1179656 oldest = particles[0];
                for (int i = 1; i < layer.ParticlesCount; i++)
                    if (particles[i].LifeTime < oldest.LifeTime)
                        oldest = particles[i];
                return oldest;
            }
        }

        [Fact]
        public void LayerBuiltFromResourceEmitsMovesAndRetiresParticles()
        {
            EmotionParticleSystem system = Start(Emitter(-1), 50);
            for (int frame = 0; frame < 3; frame++)
                system.Update(new Vector2D(5, 7), Vector2D.Zero, Matrix2D.Identity, 100);

            Assert.Equal(3, system.RootLayer.ParticlesCount);
            Particle1179656 oldest = Oldest(system.RootLayer);
            Assert.Equal(new Vector2D(5, 7), oldest.EmitPosition);
            Assert.Equal(20, oldest.Position.X, 3);
            Assert.Equal(0, oldest.Position.Y, 3);
            Assert.Equal(1 - 0.2f / 0.35f, oldest.ColorA, 3);
            Assert.Equal(10 + 10 * 0.2f / 0.35f, oldest.SizeX, 3);

            for (int frame = 0; frame < 5; frame++)
                system.Update(new Vector2D(5, 7), Vector2D.Zero, Matrix2D.Identity, 100);
            Assert.Equal(4, system.RootLayer.ParticlesCount);
        }

        [Fact]
        public void CapacityDurationAndBeginBoundEmission()
        {
            EmotionParticleSystem system = Start(Emitter(-1), 2);
            system.Update(Vector2D.Zero, Vector2D.Zero, Matrix2D.Identity, 300);
            Assert.Equal(2, system.RootLayer.ParticlesCount);

            system = Start(Emitter(0.25f), 50);
            for (int frame = 0; frame < 3; frame++)
                system.Update(Vector2D.Zero, Vector2D.Zero, Matrix2D.Identity, 100);
            Assert.Equal(2, system.RootLayer.ParticlesCount);
            for (int frame = 0; frame < 4; frame++)
                system.Update(Vector2D.Zero, Vector2D.Zero, Matrix2D.Identity, 100);
            Assert.Equal(0, system.RootLayer.ParticlesCount);

            system.Begin();
            system.Update(Vector2D.Zero, Vector2D.Zero, Matrix2D.Identity, 100);
            Assert.Equal(1, system.RootLayer.ParticlesCount);
        }

        [Fact]
        public void NodePropertyEditsReachTheLoadedLayer()
        {
            using (var platform = NullPlatformTests.Platform())
            using (var game = new NullPlatformTests.TestGame(platform))
            {
                var node = new ParticleRendererNode(game) { RootLayer = Layer(Emitter(-1), 10) };
                node.GetPropertyMap().GetPropertyHolder<float>("EmissionRate").Set(node, 0.5f);
                Assert.Equal(0.5f, node.RootLayer.Emitter.EmissionRate);
                Assert.Equal(0.5f, node.RootEmitter.EmissionRate);
            }
        }

        [Fact]
        public void SceneParticleSystemEmitsUpToItsMaximumFollowsGravityAndShrinks()
        {
            var system = new ParticleSystem(new Random(1), 0)
            {
                Duration = -1, EmissionRate = 0.1f, LifeTime = 1, Gravity = new Vector2D(0, 100), StartSize = 4,
                WorldEmitterPosition = new Vector2D(3, 3)
            };
            system.MaxParticlesCount = 3;
            system.Begin();
            for (int frame = 0; frame < 5; frame++)
                system.Step(100);

            Assert.Equal(3, system.ParticleCount);
            Particle oldest = system.Particles[0];
            Assert.Equal(new Vector2D(3, 3), oldest.EmitPosition);
            Assert.True(oldest.Position.Y > 0 && oldest.Direction.Y > 0);
            Assert.Equal(2.4f, oldest.Size, 3);
        }
    }
}
