global using Emitter = Evtero.Resource.Particles.EmitterResource;
global using Layer = Evtero.Particles.Emotion.EmotionParticleLayer;
