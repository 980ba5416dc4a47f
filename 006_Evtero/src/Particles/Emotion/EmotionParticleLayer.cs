using System;
using Evtero.Graphics;
using Evtero.Images;

namespace Evtero.Particles.Emotion
{
	/// <summary>
	/// One layer of an effect: the emitter settings, the packed particle records its updater and
	/// renderer read, and the live emitters. A birth layer gets an emitter for every particle of its
	/// parent layer, a death layer one where a parent particle dies.
	/// </summary>
	public class EmotionParticleLayer
	{
		public Emitter Emitter;
		public readonly SpriteFrameSheet SpriteFrameSheet;
		public readonly Image ColorMaskImage;
		public readonly IntPtr ColorMask;
		public readonly int ColorMaskWidth;
		public readonly int ColorMaskHeight;
		public readonly ParticlesFlags ParticlesFlags;
		public readonly uint Capacity;
		/// <summary>
		/// Indices into the effect's layers; a negative index means none.
		/// </summary>
		public readonly int BirthIndex;
		public readonly int DeathIndex;

		public readonly LayerUpdater Updater;
		public readonly LayerRenderer Renderer;

		public readonly byte[] ParticlesData;
		public int ParticlesCount;

		public EmitterContext[] EmitterContexts = new EmitterContext[0];
		public int EmittersCount;

		public Layer BirthLayer;
		public Layer DeathLayer;

		public EmotionParticleLayer(Emitter emitter, SpriteFrameSheet spriteFrameSheet, Image colorMask, ParticlesFlags flags,
			uint capacity, int birthIndex, int deathIndex)
		{
			Emitter = emitter;
			SpriteFrameSheet = spriteFrameSheet;
			ColorMaskImage = colorMask;
			if (colorMask != null)
			{
				ColorMask = colorMask.GetData();
				ColorMaskWidth = colorMask.GetWidth();
				ColorMaskHeight = colorMask.GetHeight();
			}
			ParticlesFlags = flags;
			Capacity = capacity;
			BirthIndex = birthIndex;
			DeathIndex = deathIndex;
			if (flags == ParticlesFlags.Default)
			{
				Updater = EmotionParticlesFactory.Default();
				Renderer = EmotionParticlesFactory.DefaultRenderer();
			}
			else
			{
				Updater = EmotionParticlesFactory.GetUpdater(flags);
				Renderer = EmotionParticlesFactory.GetRenderer(flags);
			}
			ParticlesData = new byte[capacity * Updater.ParticleSize];
		}

		/// <summary>
		/// Appends an emitter at the position. When every slot is taken, emitters that can emit no
		/// more are dropped first; if none can be, the new emitter is not added.
		/// </summary>
		public void AddEmitter(Vector2D position)
		{
			if (EmittersCount == EmitterContexts.Length)
			{
				for (int i = 0; i < EmittersCount; i++)
					if (IsFinished(ref EmitterContexts[i]))
						RemoveEmitter(i--);
				if (EmittersCount == EmitterContexts.Length)
					return;
			}
			EmitterContexts[EmittersCount++] = new EmitterContext
			{
				EmitParticleCount = Emitter.InitialParticleCount,
				Position = position
			};
		}

		/// <summary>
		/// The last emitter takes the removed one's slot, the same way updaters remove particles, so
		/// birth emitters stay at their particle's index.
		/// </summary>
		public void RemoveEmitter(int index)
		{
			EmittersCount--;
			EmitterContexts[index] = EmitterContexts[EmittersCount];
		}

		private bool IsFinished(ref EmitterContext context)
		{
			return context.EmitParticleCount <= 0 &&
			       (Emitter.EmissionRate <= 0 || Emitter.Duration != -1 && context.ElapsedTime > Emitter.Duration);
		}
	}
}
