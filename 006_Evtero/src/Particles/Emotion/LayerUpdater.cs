/*
 * Advances a layer's particle pool each frame and then refills it from the layer's emitters. Each
 * concrete updater pins the layer's byte buffer and reads it as an array of one fixed particle
 * struct. StepParticle ages and moves every live particle, and expired ones are swap-removed so
 * the live records stay packed in the first ParticlesCount slots. Per-emitter contexts then accrue
 * frame time, and each whole EmissionRate interval builds a record in the next free slot with
 * InitParticle and steps it by the time left over, up to the lower of ParticleLimit and the layer
 * capacity. The updaters differ in which properties they animate: color channels, size, rotation,
 * frame, radial and tangential pull, and in the widest ones gravity, a magnetic point, viscosity,
 * edge bounces and a sampled color mask.
 */
using System;
using System.Runtime.InteropServices;
using Evtero.Utils;

namespace Evtero.Particles.Emotion
{
  /// <summary>
  /// Steps the particles of one layer layout per frame: ages, moves and removes them, then emits
  /// new ones from the layer's emitters.
  /// </summary>
  public abstract class LayerUpdater
  {
    /// <summary>
    /// Byte size of one particle record in the layer's buffer.
    /// </summary>
    public abstract int ParticleSize { get; }

    /// <summary>
    /// Steps all live particles by frameTime and then emits new ones; in every override shown,
    /// origin and transform are only used to place newly spawned particles, never to move ones
    /// already alive.
    /// </summary>
    public abstract void Update(Layer layer, Random random, Vector2D origin, Matrix2D transform, float frameTime);
  }

  /// <summary>
  /// Updater for the Particle1146888 record: particles move in a straight line while their green
  /// and blue channels and their width change linearly over each particle's life.
  /// </summary>
  public class LayerUpdater1146936 : LayerUpdater
  {
    /// <summary>
    /// Stride of one record in ParticlesData, computed by Marshal.SizeOf on every access; Update
    /// indexes the buffer up to Capacity - 1, so the layer has to size ParticlesData as Capacity
    /// records of this size.
    /// </summary>
    public override int ParticleSize => Marshal.SizeOf(typeof(Particle1146888));
    public override unsafe void Update(Layer layer, Random random, Vector2D origin, Matrix2D transform, float frameTime)
    {
      // Scales frameTime by 0.001 into the unit StepParticle integrates with; a frameTime of 16
      // becomes 0.016.
      float time = frameTime * 0.001f;
      // Pins the managed array so the raw pointer stays valid; all pointer access to particles
      // must stay inside this block.
      fixed (byte* particlesData = layer.ParticlesData)
      {
        Particle1146888* particles = (Particle1146888*) particlesData;
        // Update particles
        for (int i = 0; i < layer.ParticlesCount; i++)
          if (!StepParticle(layer.Emitter, &particles[i], time))
          {
            // Swap-remove: the expired slot is overwritten by the last live record and the count
            // shrinks, so live particles stay packed at the front but lose their order. With 5
            // live and slot 1 expired, the count drops to 4 and record 4 is copied into slot 1.
            layer.ParticlesCount--;
            particles[i] = particles[layer.ParticlesCount];
            // Stay on particle
            i--;
            // Because i was decremented, the loop's increment returns to the same index, so the
            // record moved in from the end is still stepped once this frame; when the expired
            // particle was itself the last one it is copied onto itself and the loop ends.
            continue;
          }
        // Emit particles
        Emitter description = layer.Emitter;
        // EmitterContexts carries per-emitter state across frames: accumulated ElapsedTime, the
        // leftover emission time in EmitCount, and the spawn Position passed to InitParticle.
        EmitterContext[] emitterContexts = layer.EmitterContexts;
        // A negative ParticleLimit wraps to a very large unsigned value in this cast and is then
        // cut back by the capacity check, so the effective limit never exceeds the layer's
        // Capacity.
        uint particleCount = (uint) description.ParticleLimit;
        if (particleCount > layer.Capacity)
          particleCount = layer.Capacity;
        // EmissionRate is used as the time between emissions, not a count per second: one particle
        // is produced each time the accrued time reaches it. Zero or a negative value skips all
        // emission, including the modulo below.
        float emissionRate = description.EmissionRate;
        if (emissionRate > 0)
          for (int emitterIndex = 0; emitterIndex < layer.EmittersCount; emitterIndex++)
          {
            EmitterContext context = emitterContexts[emitterIndex];
            // ElapsedTime grows every frame, including frames after the emitter's Duration has
            // passed.
            float elapsedTime = context.ElapsedTime += time;
            // Duration -1 means the emitter runs indefinitely; otherwise, once its accumulated
            // time exceeds Duration it emits nothing more and its EmitCount stays frozen.
            if (description.Duration != -1 && elapsedTime > description.Duration)
            {
              // Writes the context with its advanced ElapsedTime back into the array before
              // skipping emission for this emitter.
              emitterContexts[emitterIndex] = context;
              continue;
            }
            // Adds this frame's time to the carry from earlier frames. Example: rate 0.05, carry
            // 0.02 and a 0.04 frame give 0.06, so one particle is emitted and 0.01 is carried on.
            float secToEmit = context.EmitCount + time;
            while (secToEmit >= emissionRate && layer.ParticlesCount < particleCount)
            {
              secToEmit -= emissionRate;
              // Builds the record directly in the first free slot; it only becomes live when
              // ParticlesCount is incremented below.
              InitParticle(random, layer, ref context.Position, ref origin, ref transform, &particles[layer.ParticlesCount]);
              // Steps the new particle by the time still pending after its emission, so particles
              // spawned earlier in a long frame start older and further along. If that step
              // already ends its life the count is not raised and the next emission reuses the
              // same slot.
              if (StepParticle(description, &particles[layer.ParticlesCount], secToEmit))
                layer.ParticlesCount++;
            }
            // A backlog at least one interval long remains only when the particle limit stopped
            // the loop; the modulo drops whole unemitted intervals, so 0.17 with rate 0.05 becomes
            // 0.02 and a slot freed later does not release a burst of stored-up particles.
            if (secToEmit >= emissionRate)
              secToEmit %= emissionRate;
            context.EmitCount = secToEmit;
            // Saves the carry and elapsed time for the next frame.
            emitterContexts[emitterIndex] = context;
          }
      }
    }

    /// <summary>
    /// Integrates one particle over timeInSeconds with a simple Euler step and returns false once
    /// LifeTime falls below zero; a LifeTime of exactly zero still survives this step. An expired
    /// particle returns before any other field is advanced.
    /// </summary>
    protected unsafe bool StepParticle(Emitter description, Particle1146888* particle, float timeInSeconds)
    {
      particle->LifeTime -= timeInSeconds;
      if (particle->LifeTime < 0)
        return false;
      // Acceleration is zero for this layout, so Direction keeps the velocity set at spawn and the
      // motion is a straight line.
      Vector2D acceleration = Vector2D.Zero;
      particle->Direction.X += acceleration.X * timeInSeconds;
      particle->Direction.Y += acceleration.Y * timeInSeconds;
      // Direction holds the velocity, the transformed unit direction times the sampled speed, in
      // units per second.
      particle->Position.X += particle->Direction.X * timeInSeconds;
      particle->Position.Y += particle->Direction.Y * timeInSeconds;
      // Each animated value moves by the per-second delta computed in InitParticle, so it reaches
      // its sampled end value as LifeTime reaches zero.
      particle->ColorG += particle->DeltaColorG * timeInSeconds;
      particle->ColorB += particle->DeltaColorB * timeInSeconds;
      particle->SizeX += particle->DeltaSizeX * timeInSeconds;
      return true;
    }

    /// <summary>
    /// Fills each field this layout animates from the emitter description, drawing one NextDouble
    /// per varied property. The call order fixes which random value feeds which property, so
    /// reordering the blocks changes the results for a seeded Random.
    /// </summary>
    protected unsafe void InitParticle(Random random, Layer layer, ref Vector2D position, ref Vector2D origin, ref Matrix2D transform, Particle1146888* particle)
    {
      // Copies the emitter context's Position into EmitPosition; the particle's own Position below
      // is computed from the description and origin instead.
      particle->EmitPosition.X = position.X;
      particle->EmitPosition.Y = position.Y;
      Emitter description = layer.Emitter;
      // Position
      {
        // random1 * 2 - 1 maps NextDouble's [0, 1) onto [-1, 1), so the spawn point falls up to
        // PositionVariance on either side of EmitterPosition.
        float random1 = (float) random.NextDouble();
        // The offset is taken relative to origin before transforming; with EmitterPosition.X 100,
        // origin.X 40 and zero variance, x is 60.
        float x = description.PositionVariance.X * (random1 * 2 - 1) + description.EmitterPosition.X - origin.X;
        float random2 = (float) random.NextDouble();
        float y = description.PositionVariance.Y * (random2 * 2 - 1) + description.EmitterPosition.Y - origin.Y;
        // Applies the 2x2 matrix A B / C D with no translation, so the result is the
        // origin-relative point in the transformed frame; the identity matrix leaves (60, y)
        // unchanged.
        particle->Position.X = transform.A * x + transform.B * y;
        particle->Position.Y = transform.C * x + transform.D * y;
      }
      // Direction
      {
        // 1 - NextDouble() * 2 yields (-1, 1], spreading the angle up to AngleVariance either side
        // of Angle.
        float random2 = 1 - (float) random.NextDouble() * 2;
        // Angle and AngleVariance are combined before conversion, so both are given in the unit
        // ToRadians converts from.
        float angle = MathHelper.ToRadians(description.Angle + description.AngleVariance * random2);
        float x = MathHelper.Cos(angle);
        float y = MathHelper.Sin(angle);
        // The unit direction goes through the same matrix as the position, so a rotating or
        // scaling transform also turns and stretches launch directions.
        particle->Direction.X = transform.A * x + transform.B * y;
        particle->Direction.Y = transform.C * x + transform.D * y;
      }
      // Speed
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        // Example: Speed 50, SpeedVariance 10 and random2 -0.5 give a speed of 45 applied to the
        // direction vector.
        float speed = description.Speed + description.SpeedVariance * random2;
        particle->Direction.X *= speed;
        particle->Direction.Y *= speed;
      }
      // Life time varies only upward, landing in [LifeTime, LifeTime + LifeTimeVariance).
      particle->LifeTime = description.LifeTime + description.LifeTimeVariance * (float) random.NextDouble();
      // Shared reciprocal that turns each end-minus-start difference below into a per-second rate
      // for StepParticle.
      float invLifeTime = 1 / particle->LifeTime;
      ColorF startColor = description.StartColor;
      ColorF endColor = description.EndColor;

      // Color G
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        // Start green is the description's start color plus a symmetric random share of
        // StartColorVariance.G.
        particle->ColorG = startColor.G + description.StartColorVariance.G * random2;
      }
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        // The end value is sampled with its own random draw and never stored; only the rate is
        // kept. Start 0.2, end 1.0 and a 2 second life give 0.4 per second, so ColorG reaches 1.0
        // as the life runs out.
        particle->DeltaColorG = (endColor.G + description.EndColorVariance.G * random2 - particle->ColorG) * invLifeTime;
      }

      // Color B
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        // Blue follows the same start-plus-variance rule as green, using the B channel of the
        // start color and its variance.
        particle->ColorB = startColor.B + description.StartColorVariance.B * random2;
      }
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        particle->DeltaColorB = (endColor.B + description.EndColorVariance.B * random2 - particle->ColorB) * invLifeTime;
      }

      // Size X
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        // Width uses only the X component of StartSize; this layout has no separate height.
        particle->SizeX = description.StartSize.X + description.StartSizeVariance.X * random2;
      }
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        // DeltaSizeX may be negative, shrinking the particle over its life when the sampled end
        // size is smaller.
        particle->DeltaSizeX = (description.EndSize.X + description.EndSizeVariance.X * random2 - particle->SizeX) * invLifeTime;
      }

    }

  }
  /// <summary>
  /// Updater for the Particle1212424 record: same flow as LayerUpdater1146936, but the green and
  /// alpha channels are animated instead of green and blue, alongside width and straight-line
  /// motion.
  /// </summary>
  public class LayerUpdater1212472 : LayerUpdater
  {
    /// <summary>
    /// Record stride for this layout; the layer buffer must hold Capacity records of it for the
    /// slot indexing in Update.
    /// </summary>
    public override int ParticleSize => Marshal.SizeOf(typeof(Particle1212424));
    public override unsafe void Update(Layer layer, Random random, Vector2D origin, Matrix2D transform, float frameTime)
    {
      // Frame time scaled by 0.001 before it is used for aging and for emission intervals.
      float time = frameTime * 0.001f;
      fixed (byte* particlesData = layer.ParticlesData)
      {
        Particle1212424* particles = (Particle1212424*) particlesData;
        // Update particles
        for (int i = 0; i < layer.ParticlesCount; i++)
          if (!StepParticle(layer.Emitter, &particles[i], time))
          {
            // Dead particles are replaced by the last live record, keeping the live range
            // contiguous.
            layer.ParticlesCount--;
            particles[i] = particles[layer.ParticlesCount];
            // Stay on particle
            i--;
            // With i already decremented, the loop revisits this slot so the moved record is
            // stepped this frame.
            continue;
          }
        // Emit particles
        Emitter description = layer.Emitter;
        EmitterContext[] emitterContexts = layer.EmitterContexts;
        // The particle limit is bounded by Capacity, which keeps writes to
        // particles[layer.ParticlesCount] inside the buffer.
        uint particleCount = (uint) description.ParticleLimit;
        if (particleCount > layer.Capacity)
          particleCount = layer.Capacity;
        // Emission interval; a non-positive value turns off emission for every emitter of the
        // layer.
        float emissionRate = description.EmissionRate;
        if (emissionRate > 0)
          for (int emitterIndex = 0; emitterIndex < layer.EmittersCount; emitterIndex++)
          {
            EmitterContext context = emitterContexts[emitterIndex];
            float elapsedTime = context.ElapsedTime += time;
            // A finite Duration stops emission once exceeded; the ElapsedTime increase above is
            // still kept.
            if (description.Duration != -1 && elapsedTime > description.Duration)
            {
              emitterContexts[emitterIndex] = context;
              continue;
            }
            // Leftover time from previous frames plus this frame decides how many particles are
            // due now.
            float secToEmit = context.EmitCount + time;
            while (secToEmit >= emissionRate && layer.ParticlesCount < particleCount)
            {
              secToEmit -= emissionRate;
              // The context's Position is passed by reference only to be copied into EmitPosition.
              InitParticle(random, layer, ref context.Position, ref origin, ref transform, &particles[layer.ParticlesCount]);
              // The new particle is aged by the remaining pending time; it is only kept if it
              // survives that step.
              if (StepParticle(description, &particles[layer.ParticlesCount], secToEmit))
                layer.ParticlesCount++;
            }
            // Trims the backlog left when the particle limit cut emission short, keeping only the
            // fraction of one interval.
            if (secToEmit >= emissionRate)
              secToEmit %= emissionRate;
            context.EmitCount = secToEmit;
            emitterContexts[emitterIndex] = context;
          }
      }
    }

    /// <summary>
    /// Returns false when the particle's remaining life goes negative, leaving all its other fields
    /// untouched.
    /// </summary>
    protected unsafe bool StepParticle(Emitter description, Particle1212424* particle, float timeInSeconds)
    {
      particle->LifeTime -= timeInSeconds;
      if (particle->LifeTime < 0)
        return false;
      Vector2D acceleration = Vector2D.Zero;
      particle->Direction.X += acceleration.X * timeInSeconds;
      particle->Direction.Y += acceleration.Y * timeInSeconds;
      particle->Position.X += particle->Direction.X * timeInSeconds;
      particle->Position.Y += particle->Direction.Y * timeInSeconds;
      particle->ColorG += particle->DeltaColorG * timeInSeconds;
      // Alpha changes linearly so it reaches the sampled end alpha when LifeTime reaches zero.
      particle->ColorA += particle->DeltaColorA * timeInSeconds;
      particle->SizeX += particle->DeltaSizeX * timeInSeconds;
      return true;
    }

    /// <summary>
    /// Initialises a Particle1212424 record; its random draw order is position X, position Y,
    /// angle, speed, life time, then a start and end draw each for green, alpha and width.
    /// </summary>
    protected unsafe void InitParticle(Random random, Layer layer, ref Vector2D position, ref Vector2D origin, ref Matrix2D transform, Particle1212424* particle)
    {
      particle->EmitPosition.X = position.X;
      particle->EmitPosition.Y = position.Y;
      Emitter description = layer.Emitter;
      // Position
      {
        float random1 = (float) random.NextDouble();
        float x = description.PositionVariance.X * (random1 * 2 - 1) + description.EmitterPosition.X - origin.X;
        float random2 = (float) random.NextDouble();
        float y = description.PositionVariance.Y * (random2 * 2 - 1) + description.EmitterPosition.Y - origin.Y;
        particle->Position.X = transform.A * x + transform.B * y;
        particle->Position.Y = transform.C * x + transform.D * y;
      }
      // Direction
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        float angle = MathHelper.ToRadians(description.Angle + description.AngleVariance * random2);
        float x = MathHelper.Cos(angle);
        float y = MathHelper.Sin(angle);
        particle->Direction.X = transform.A * x + transform.B * y;
        particle->Direction.Y = transform.C * x + transform.D * y;
      }
      // Speed
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        float speed = description.Speed + description.SpeedVariance * random2;
        particle->Direction.X *= speed;
        particle->Direction.Y *= speed;
      }
      // Life time is base plus an upward-only random share of LifeTimeVariance.
      particle->LifeTime = description.LifeTime + description.LifeTimeVariance * (float) random.NextDouble();
      float invLifeTime = 1 / particle->LifeTime;
      ColorF startColor = description.StartColor;
      ColorF endColor = description.EndColor;

      // Color G
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        particle->ColorG = startColor.G + description.StartColorVariance.G * random2;
      }
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        particle->DeltaColorG = (endColor.G + description.EndColorVariance.G * random2 - particle->ColorG) * invLifeTime;
      }

      // Color A
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        // Start alpha comes from StartColor.A with a symmetric variance of StartColorVariance.A.
        particle->ColorA = startColor.A + description.StartColorVariance.A * random2;
      }
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        // Rate of change of alpha per second: the sampled end alpha minus the start, times the
        // reciprocal life time.
        particle->DeltaColorA = (endColor.A + description.EndColorVariance.A * random2 - particle->ColorA) * invLifeTime;
      }

      // Size X
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        particle->SizeX = description.StartSize.X + description.StartSizeVariance.X * random2;
      }
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        particle->DeltaSizeX = (description.EndSize.X + description.EndSizeVariance.X * random2 - particle->SizeX) * invLifeTime;
      }

    }

  }
  /// <summary>
  /// Updater for the Particle5505032 record: straight-line motion with width, rotation and an
  /// animation frame counter; no color channel is animated.
  /// </summary>
  public class LayerUpdater5505080 : LayerUpdater
  {
    /// <summary>
    /// Stride of the Particle5505032 record used to size and index the layer buffer.
    /// </summary>
    public override int ParticleSize => Marshal.SizeOf(typeof(Particle5505032));
    public override unsafe void Update(Layer layer, Random random, Vector2D origin, Matrix2D transform, float frameTime)
    {
      // Converts frameTime to the seconds scale used for aging and emission intervals.
      float time = frameTime * 0.001f;
      fixed (byte* particlesData = layer.ParticlesData)
      {
        Particle5505032* particles = (Particle5505032*) particlesData;
        // Update particles
        for (int i = 0; i < layer.ParticlesCount; i++)
          if (!StepParticle(layer.Emitter, &particles[i], time))
          {
            // Swap-remove keeps the first ParticlesCount records live; order of particles is not
            // preserved.
            layer.ParticlesCount--;
            particles[i] = particles[layer.ParticlesCount];
            // Stay on particle
            i--;
            continue;
          }
        // Emit particles
        Emitter description = layer.Emitter;
        EmitterContext[] emitterContexts = layer.EmitterContexts;
        // Effective limit is the smaller of ParticleLimit and the buffer Capacity.
        uint particleCount = (uint) description.ParticleLimit;
        if (particleCount > layer.Capacity)
          particleCount = layer.Capacity;
        float emissionRate = description.EmissionRate;
        if (emissionRate > 0)
          for (int emitterIndex = 0; emitterIndex < layer.EmittersCount; emitterIndex++)
          {
            EmitterContext context = emitterContexts[emitterIndex];
            float elapsedTime = context.ElapsedTime += time;
            // Once elapsed time exceeds a finite Duration the emitter is skipped; -1 disables the
            // check.
            if (description.Duration != -1 && elapsedTime > description.Duration)
            {
              emitterContexts[emitterIndex] = context;
              continue;
            }
            // Unspent time carried from earlier frames is added to this frame's time.
            float secToEmit = context.EmitCount + time;
            while (secToEmit >= emissionRate && layer.ParticlesCount < particleCount)
            {
              secToEmit -= emissionRate;
              // InitParticle writes the slot just past the live range; this is within the buffer
              // because the loop condition keeps ParticlesCount below the limit.
              InitParticle(random, layer, ref context.Position, ref origin, ref transform, &particles[layer.ParticlesCount]);
              if (StepParticle(description, &particles[layer.ParticlesCount], secToEmit))
                layer.ParticlesCount++;
            }
            // Drops whole intervals left over when the limit stopped emission.
            if (secToEmit >= emissionRate)
              secToEmit %= emissionRate;
            context.EmitCount = secToEmit;
            emitterContexts[emitterIndex] = context;
          }
      }
    }

    /// <summary>
    /// Ages, moves, rotates, resizes and advances the frame of one particle; returns false only
    /// when LifeTime becomes negative.
    /// </summary>
    protected unsafe bool StepParticle(Emitter description, Particle5505032* particle, float timeInSeconds)
    {
      particle->LifeTime -= timeInSeconds;
      if (particle->LifeTime < 0)
        return false;
      Vector2D acceleration = Vector2D.Zero;
      particle->Direction.X += acceleration.X * timeInSeconds;
      particle->Direction.Y += acceleration.Y * timeInSeconds;
      particle->Position.X += particle->Direction.X * timeInSeconds;
      particle->Position.Y += particle->Direction.Y * timeInSeconds;
      // Rotate moves toward its sampled end rotation at a constant rate over the particle's life.
      particle->Rotate += particle->DeltaRotate * timeInSeconds;
      particle->SizeX += particle->DeltaSizeX * timeInSeconds;
      // Frame advances at FrameSpeed per second and is kept fractional; unlike the other values it
      // is not tied to the life time and no wrap is applied here.
      particle->Frame += timeInSeconds * particle->FrameSpeed;
      return true;
    }

    /// <summary>
    /// Initialises a Particle5505032 record with position, velocity, life time, width, rotation and
    /// frame values drawn from the description.
    /// </summary>
    protected unsafe void InitParticle(Random random, Layer layer, ref Vector2D position, ref Vector2D origin, ref Matrix2D transform, Particle5505032* particle)
    {
      particle->EmitPosition.X = position.X;
      particle->EmitPosition.Y = position.Y;
      Emitter description = layer.Emitter;
      // Position
      {
        float random1 = (float) random.NextDouble();
        float x = description.PositionVariance.X * (random1 * 2 - 1) + description.EmitterPosition.X - origin.X;
        float random2 = (float) random.NextDouble();
        float y = description.PositionVariance.Y * (random2 * 2 - 1) + description.EmitterPosition.Y - origin.Y;
        particle->Position.X = transform.A * x + transform.B * y;
        particle->Position.Y = transform.C * x + transform.D * y;
      }
      // Direction
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        float angle = MathHelper.ToRadians(description.Angle + description.AngleVariance * random2);
        float x = MathHelper.Cos(angle);
        float y = MathHelper.Sin(angle);
        particle->Direction.X = transform.A * x + transform.B * y;
        particle->Direction.Y = transform.C * x + transform.D * y;
      }
      // Speed
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        float speed = description.Speed + description.SpeedVariance * random2;
        particle->Direction.X *= speed;
        particle->Direction.Y *= speed;
      }
      particle->LifeTime = description.LifeTime + description.LifeTimeVariance * (float) random.NextDouble();
      // Reciprocal life time used for the width and rotation deltas; the frame speed below does
      // not use it.
      float invLifeTime = 1 / particle->LifeTime;
      // Size X
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        particle->SizeX = description.StartSize.X + description.StartSizeVariance.X * random2;
      }
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        particle->DeltaSizeX = (description.EndSize.X + description.EndSizeVariance.X * random2 - particle->SizeX) * invLifeTime;
      }
      // Rotate
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        // Start rotation with a symmetric random spread of StartRotateVariance.
        particle->Rotate = description.StartRotate + description.StartRotateVariance * random2;
      }
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        // Rotation rate per second; start 0, end 90 and a 3 second life give 30 per second.
        particle->DeltaRotate = (description.EndRotate + description.EndRotateVariance * random2 - particle->Rotate) * invLifeTime;
      }
      // Frame
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        // Start frame is randomised around StartFrame, letting particles begin at different points
        // of their animation.
        particle->Frame = description.StartFrame + description.StartFrameVariance * random2;
      }
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        // FrameSpeed is taken as a rate directly from the description plus variance, not derived
        // from end minus start like the other deltas.
        particle->FrameSpeed = description.FrameSpeed + description.FrameSpeedVariance * random2;
      }

    }

  }
  /// <summary>
  /// Updater for the Particle1441864 record with radial and tangential acceleration, animating
  /// alpha, rotation and width. Its InitParticle has no speed step, so launch velocity keeps the
  /// length the transform gives a unit vector.
  /// </summary>
  public class LayerUpdater1441880 : LayerUpdater
  {
    /// <summary>
    /// Stride of Particle1441864, a layout shared with LayerUpdater1441912.
    /// </summary>
    public override int ParticleSize => Marshal.SizeOf(typeof(Particle1441864));
    public override unsafe void Update(Layer layer, Random random, Vector2D origin, Matrix2D transform, float frameTime)
    {
      // Frame time scaled by 0.001 into the step unit.
      float time = frameTime * 0.001f;
      fixed (byte* particlesData = layer.ParticlesData)
      {
        Particle1441864* particles = (Particle1441864*) particlesData;
        // Update particles
        for (int i = 0; i < layer.ParticlesCount; i++)
          if (!StepParticle(layer.Emitter, &particles[i], time))
          {
            // Removes an expired particle by moving the last live record into its slot.
            layer.ParticlesCount--;
            particles[i] = particles[layer.ParticlesCount];
            // Stay on particle
            i--;
            continue;
          }
        // Emit particles
        Emitter description = layer.Emitter;
        EmitterContext[] emitterContexts = layer.EmitterContexts;
        // The cast and capacity clamp keep emission from writing past the buffer.
        uint particleCount = (uint) description.ParticleLimit;
        if (particleCount > layer.Capacity)
          particleCount = layer.Capacity;
        float emissionRate = description.EmissionRate;
        // Emission is skipped entirely for a non-positive interval.
        if (emissionRate > 0)
          for (int emitterIndex = 0; emitterIndex < layer.EmittersCount; emitterIndex++)
          {
            EmitterContext context = emitterContexts[emitterIndex];
            float elapsedTime = context.ElapsedTime += time;
            // A finite Duration ends emission once the emitter's accumulated time exceeds it.
            if (description.Duration != -1 && elapsedTime > description.Duration)
            {
              emitterContexts[emitterIndex] = context;
              continue;
            }
            // EmitCount holds time left over from earlier frames toward the next emission.
            float secToEmit = context.EmitCount + time;
            while (secToEmit >= emissionRate && layer.ParticlesCount < particleCount)
            {
              secToEmit -= emissionRate;
              InitParticle(random, layer, ref context.Position, ref origin, ref transform, &particles[layer.ParticlesCount]);
              // The freshly built particle is stepped by the pending time, so its radial pull
              // already acts from its spawn point.
              if (StepParticle(description, &particles[layer.ParticlesCount], secToEmit))
                layer.ParticlesCount++;
            }
            // Keeps only a partial interval after the limit halted emission.
            if (secToEmit >= emissionRate)
              secToEmit %= emissionRate;
            context.EmitCount = secToEmit;
            emitterContexts[emitterIndex] = context;
          }
      }
    }

    /// <summary>
    /// Adds acceleration from the particle's position relative to (0, 0), which InitParticle places
    /// at origin, before moving it; returns false when its life has run out.
    /// </summary>
    protected unsafe bool StepParticle(Emitter description, Particle1441864* particle, float timeInSeconds)
    {
      particle->LifeTime -= timeInSeconds;
      if (particle->LifeTime < 0)
        return false;
      Vector2D acceleration = Vector2D.Zero;
      // At exactly (0, 0) there is no radial direction, so the particle gets no acceleration for
      // this step.
      if (particle->Position.X != 0 || particle->Position.Y != 0)
      {
        // Unit vector from (0, 0) toward the particle; a positive RadialAccel pushes it outward, a
        // negative one pulls it inward.
        Vector2D.Normalize(ref particle->Position, out Vector2D radial);
        // (y, -x) is perpendicular to the radial vector; radial (1, 0) gives tangential (0, -1),
        // so TangentialAccel swirls the particle around (0, 0).
        var tangential = new Vector2D(radial.Y, -radial.X);
        radial.X *= particle->RadialAccel;
        radial.Y *= particle->RadialAccel;
        tangential.X *= particle->TangentialAccel;
        tangential.Y *= particle->TangentialAccel;
        // Total acceleration is the scaled radial part plus the scaled tangential part; velocity
        // is updated before position, so the new velocity is used for this step's move.
        acceleration.X = radial.X + tangential.X;
        acceleration.Y = radial.Y + tangential.Y;
      }
      particle->Direction.X += acceleration.X * timeInSeconds;
      particle->Direction.Y += acceleration.Y * timeInSeconds;
      particle->Position.X += particle->Direction.X * timeInSeconds;
      particle->Position.Y += particle->Direction.Y * timeInSeconds;
      // Alpha, rotation and width follow the per-second deltas set when the particle was spawned.
      particle->ColorA += particle->DeltaColorA * timeInSeconds;
      particle->Rotate += particle->DeltaRotate * timeInSeconds;
      particle->SizeX += particle->DeltaSizeX * timeInSeconds;
      return true;
    }

    /// <summary>
    /// Initialises a Particle1441864 record: position, unit launch direction, per-particle radial
    /// and tangential acceleration, life time, alpha, width and rotation.
    /// </summary>
    protected unsafe void InitParticle(Random random, Layer layer, ref Vector2D position, ref Vector2D origin, ref Matrix2D transform, Particle1441864* particle)
    {
      particle->EmitPosition.X = position.X;
      particle->EmitPosition.Y = position.Y;
      Emitter description = layer.Emitter;
      // Position
      {
        float random1 = (float) random.NextDouble();
        float x = description.PositionVariance.X * (random1 * 2 - 1) + description.EmitterPosition.X - origin.X;
        float random2 = (float) random.NextDouble();
        float y = description.PositionVariance.Y * (random2 * 2 - 1) + description.EmitterPosition.Y - origin.Y;
        particle->Position.X = transform.A * x + transform.B * y;
        particle->Position.Y = transform.C * x + transform.D * y;
      }
      // Direction
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        float angle = MathHelper.ToRadians(description.Angle + description.AngleVariance * random2);
        float x = MathHelper.Cos(angle);
        float y = MathHelper.Sin(angle);
        // Without a speed block after this, the transformed unit vector is the initial velocity;
        // with the identity transform the particle starts at 1 unit per second.
        particle->Direction.X = transform.A * x + transform.B * y;
        particle->Direction.Y = transform.C * x + transform.D * y;
      }
      // Radial and tangential acceleration
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        // Each particle gets its own radial acceleration, base plus a symmetric share of
        // RadialAccelVariance.
        particle->RadialAccel = description.RadialAccel + description.RadialAccelVariance * random2;
      }
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        // Tangential acceleration is sampled with a separate random draw from the radial one.
        particle->TangentialAccel = description.TangentialAccel + description.TangentialAccelVariance * random2;
      }
      particle->LifeTime = description.LifeTime + description.LifeTimeVariance * (float) random.NextDouble();
      // The reciprocal converts end-minus-start differences into per-second rates for alpha, width
      // and rotation.
      float invLifeTime = 1 / particle->LifeTime;
      ColorF startColor = description.StartColor;
      ColorF endColor = description.EndColor;
      // Color A
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        particle->ColorA = startColor.A + description.StartColorVariance.A * random2;
      }
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        // Rate of change of alpha so that it arrives at the sampled end alpha when life runs out.
        particle->DeltaColorA = (endColor.A + description.EndColorVariance.A * random2 - particle->ColorA) * invLifeTime;
      }
      // Size X
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        particle->SizeX = description.StartSize.X + description.StartSizeVariance.X * random2;
      }
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        particle->DeltaSizeX = (description.EndSize.X + description.EndSizeVariance.X * random2 - particle->SizeX) * invLifeTime;
      }
      // Rotate
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        particle->Rotate = description.StartRotate + description.StartRotateVariance * random2;
      }
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        // Rotation rate per second from start toward a randomised end rotation.
        particle->DeltaRotate = (description.EndRotate + description.EndRotateVariance * random2 - particle->Rotate) * invLifeTime;
      }

    }

  }
  /// <summary>
  /// Updater sharing the Particle1441864 record and the radial and tangential step with
  /// LayerUpdater1441880; its InitParticle also applies a sampled speed to the launch direction.
  /// </summary>
  public class LayerUpdater1441912 : LayerUpdater
  {
    public override int ParticleSize => Marshal.SizeOf(typeof(Particle1441864));
    public override unsafe void Update(Layer layer, Random random, Vector2D origin, Matrix2D transform, float frameTime)
    {
      // Frame time scaled by 0.001 for aging, motion and emission intervals.
      float time = frameTime * 0.001f;
      fixed (byte* particlesData = layer.ParticlesData)
      {
        Particle1441864* particles = (Particle1441864*) particlesData;
        // Update particles
        for (int i = 0; i < layer.ParticlesCount; i++)
          if (!StepParticle(layer.Emitter, &particles[i], time))
          {
            // Swap-remove of an expired particle, keeping live records in the first ParticlesCount
            // slots.
            layer.ParticlesCount--;
            particles[i] = particles[layer.ParticlesCount];
            // Stay on particle
            i--;
            continue;
          }
        // Emit particles
        Emitter description = layer.Emitter;
        EmitterContext[] emitterContexts = layer.EmitterContexts;
        // Limit taken from the description and clamped to the layer's Capacity.
        uint particleCount = (uint) description.ParticleLimit;
        if (particleCount > layer.Capacity)
          particleCount = layer.Capacity;
        float emissionRate = description.EmissionRate;
        if (emissionRate > 0)
          for (int emitterIndex = 0; emitterIndex < layer.EmittersCount; emitterIndex++)
          {
            EmitterContext context = emitterContexts[emitterIndex];
            float elapsedTime = context.ElapsedTime += time;
            // Finite Duration stops this emitter after it has run longer than Duration.
            if (description.Duration != -1 && elapsedTime > description.Duration)
            {
              emitterContexts[emitterIndex] = context;
              continue;
            }
            float secToEmit = context.EmitCount + time;
            // Emits while at least one full interval is pending and a slot below the limit is
            // free.
            while (secToEmit >= emissionRate && layer.ParticlesCount < particleCount)
            {
              secToEmit -= emissionRate;
              InitParticle(random, layer, ref context.Position, ref origin, ref transform, &particles[layer.ParticlesCount]);
              // A new particle whose life ends within the pending time is not counted, and its
              // slot is reused.
              if (StepParticle(description, &particles[layer.ParticlesCount], secToEmit))
                layer.ParticlesCount++;
            }
            // Discards whole intervals that could not be emitted because the limit was reached.
            if (secToEmit >= emissionRate)
              secToEmit %= emissionRate;
            context.EmitCount = secToEmit;
            emitterContexts[emitterIndex] = context;
          }
      }
    }

    /// <summary>
    /// Same integration as in LayerUpdater1441880: radial and tangential pull, then velocity,
    /// position, alpha, rotation and width.
    /// </summary>
    protected unsafe bool StepParticle(Emitter description, Particle1441864* particle, float timeInSeconds)
    {
      particle->LifeTime -= timeInSeconds;
      if (particle->LifeTime < 0)
        return false;
      Vector2D acceleration = Vector2D.Zero;
      // The zero position is skipped since it has no direction to normalise.
      if (particle->Position.X != 0 || particle->Position.Y != 0)
      {
        Vector2D.Normalize(ref particle->Position, out Vector2D radial);
        // Tangential vector is the radial unit vector turned a quarter turn.
        var tangential = new Vector2D(radial.Y, -radial.X);
        radial.X *= particle->RadialAccel;
        radial.Y *= particle->RadialAccel;
        tangential.X *= particle->TangentialAccel;
        tangential.Y *= particle->TangentialAccel;
        acceleration.X = radial.X + tangential.X;
        acceleration.Y = radial.Y + tangential.Y;
      }
      particle->Direction.X += acceleration.X * timeInSeconds;
      particle->Direction.Y += acceleration.Y * timeInSeconds;
      particle->Position.X += particle->Direction.X * timeInSeconds;
      particle->Position.Y += particle->Direction.Y * timeInSeconds;
      particle->ColorA += particle->DeltaColorA * timeInSeconds;
      particle->Rotate += particle->DeltaRotate * timeInSeconds;
      particle->SizeX += particle->DeltaSizeX * timeInSeconds;
      return true;
    }

    /// <summary>
    /// Initialises a Particle1441864 record; differs from LayerUpdater1441880 only by the speed
    /// block, which consumes one extra random draw and shifts all later draws.
    /// </summary>
    protected unsafe void InitParticle(Random random, Layer layer, ref Vector2D position, ref Vector2D origin, ref Matrix2D transform, Particle1441864* particle)
    {
      particle->EmitPosition.X = position.X;
      particle->EmitPosition.Y = position.Y;
      Emitter description = layer.Emitter;
      // Position
      {
        float random1 = (float) random.NextDouble();
        float x = description.PositionVariance.X * (random1 * 2 - 1) + description.EmitterPosition.X - origin.X;
        float random2 = (float) random.NextDouble();
        float y = description.PositionVariance.Y * (random2 * 2 - 1) + description.EmitterPosition.Y - origin.Y;
        particle->Position.X = transform.A * x + transform.B * y;
        particle->Position.Y = transform.C * x + transform.D * y;
      }
      // Direction
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        float angle = MathHelper.ToRadians(description.Angle + description.AngleVariance * random2);
        float x = MathHelper.Cos(angle);
        float y = MathHelper.Sin(angle);
        particle->Direction.X = transform.A * x + transform.B * y;
        particle->Direction.Y = transform.C * x + transform.D * y;
      }
      // Speed
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        float speed = description.Speed + description.SpeedVariance * random2;
        // Scales the unit direction so its length becomes the sampled speed times the transform's
        // scale.
        particle->Direction.X *= speed;
        particle->Direction.Y *= speed;
      }
      // Radial and tangential acceleration
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        // Per-particle radial acceleration with symmetric variance.
        particle->RadialAccel = description.RadialAccel + description.RadialAccelVariance * random2;
      }
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        // Per-particle tangential acceleration with its own random draw.
        particle->TangentialAccel = description.TangentialAccel + description.TangentialAccelVariance * random2;
      }
      particle->LifeTime = description.LifeTime + description.LifeTimeVariance * (float) random.NextDouble();
      // Reciprocal of the randomised life time used by all deltas below.
      float invLifeTime = 1 / particle->LifeTime;
      ColorF startColor = description.StartColor;
      ColorF endColor = description.EndColor;

      // Color A
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        particle->ColorA = startColor.A + description.StartColorVariance.A * random2;
      }
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        // Per-second alpha change toward the sampled end alpha.
        particle->DeltaColorA = (endColor.A + description.EndColorVariance.A * random2 - particle->ColorA) * invLifeTime;
      }

      // Size X
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        particle->SizeX = description.StartSize.X + description.StartSizeVariance.X * random2;
      }
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        // Per-second width change toward the sampled end width.
        particle->DeltaSizeX = (description.EndSize.X + description.EndSizeVariance.X * random2 - particle->SizeX) * invLifeTime;
      }

      // Rotate
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        particle->Rotate = description.StartRotate + description.StartRotateVariance * random2;
      }
      {
        float random2 = 1 - (float) random.NextDouble() * 2;
        // Per-second rotation change toward the sampled end rotation.
        particle->DeltaRotate = (description.EndRotate + description.EndRotateVariance * random2 - particle->Rotate) * invLifeTime;
      }

    }

  }
    /// <summary>
    /// Updater for the Particle7848008 record with the fullest physics: radial and tangential pull,
    /// gravity, a magnetic point, viscosity and edge reflection, plus all four color channels,
    /// width, height, rotation and frame. It also spawns pending one-shot particles before timed
    /// emission.
    /// </summary>
    public class LayerUpdater7864316 : LayerUpdater
    {
          /// <summary>
          /// The record size is computed once when the updater is constructed and returned from
          /// then on.
          /// </summary>
          public override Int32 ParticleSize
        {
            get;
        } = Marshal.SizeOf(typeof(Particle7848008));

        
        public override unsafe void Update(Layer layer, Random random, Vector2D origin, Matrix2D transform, float frameTime)
        {
            // Frame time in the step unit; used for aging here and for the viscosity exponent in
            // StepParticle.
            Single timeInSeconds = frameTime * 0.001f;

            fixed (Byte* pointer = layer.ParticlesData)
            {
                Particle7848008* particle = (Particle7848008*) pointer;

                for (Int32 i = 0; i < layer.ParticlesCount; ++i)
                {
                    if (!StepParticle(layer.Emitter, (particle + i), timeInSeconds))
                    {
                        // Expired particle replaced by the last live record; the count shrinks by
                        // one.
                        layer.ParticlesCount--;
                        *(particle + i) = *(particle + layer.ParticlesCount);
                        // Revisit this index so the moved record is still stepped this frame.
                        --i;
                    }
                }
                
                Emitter description = layer.Emitter;
                EmitterContext[] contexts = layer.EmitterContexts;
                // Negative limits wrap large and are then clamped to Capacity.
                UInt32 capacity = (UInt32) description.ParticleLimit;

                if (capacity > layer.Capacity)
                {
                    capacity = layer.Capacity;
                }

                // Spawns the pending one-shot particles counted in EmitParticleCount first,
                // whatever EmissionRate is; these are not stepped this frame, and any the limit
                // blocks stay pending for later frames.
                for (Int32 i = 0; i < layer.EmittersCount; i++)
                {
                    // Each spawn uses one slot and one pending count; the loop stops at the limit
                    // or when none are pending.
                    while (contexts[i].EmitParticleCount > 0 && layer.ParticlesCount < capacity)
                    {
                        InitParticle(random, layer, ref contexts[i].Position, ref origin, ref transform, (particle + layer.ParticlesCount));
                        layer.ParticlesCount++;
                        contexts[i].EmitParticleCount--;
                    }
                }
                
                // Timed emission runs after the one-shot spawns and so only uses slots they left
                // free.
                Single emitRate = description.EmissionRate;

                if (emitRate > 0)
                {
                    for (Int32 i = 0; i < layer.EmittersCount; i++)
                    {
                        // Updates the array element in place, so the expired-duration branch below
                        // can skip without writing anything back.
                        Single emitterElapsedTime = (contexts[i].ElapsedTime += timeInSeconds);

                        // Duration -1 never expires; otherwise emission stops once elapsed time
                        // exceeds Duration.
                        if (description.Duration != -1 && emitterElapsedTime > description.Duration)
                        {
                            continue;
                        }

                        Single emitCount = contexts[i].EmitCount + timeInSeconds;
                        // Emits one particle per whole interval of accrued time while slots below
                        // the limit remain.
                        while (emitCount >= emitRate && layer.ParticlesCount < capacity)
                        {
                            emitCount -= emitRate;
                            
                            InitParticle(random, layer, ref contexts[i].Position, ref origin, ref transform, (particle + layer.ParticlesCount));
                            
                            // Ages the new particle by the time still pending; it is only counted
                            // if it survives.
                            if (StepParticle(description, (particle + layer.ParticlesCount), emitCount))
                            { 
                                layer.ParticlesCount++;
                            }
                        }

                        // Trims a backlog left by the particle limit to under one interval.
                        if (emitCount >= emitRate)
                        {
                            emitCount %= emitRate;
                        }

                        // Stores the remaining partial interval for the next frame.
                        contexts[i].EmitCount = emitCount;
                    }
                }
            }
        }

        /// <summary>
        /// Integrates one particle: summed acceleration, velocity update, viscosity damping, move,
        /// reflection at the four edges, then colors, rotation, size and frame. Returns false
        /// without touching anything else once LifeTime is negative.
        /// </summary>
        protected unsafe Boolean StepParticle(Emitter description, Particle7848008* particle, Single timeInSeconds)
        {
            particle->LifeTime -= timeInSeconds;

            if (particle->LifeTime >= 0.0f)
            {
                Vector2D acceleration = Vector2D.Zero;

                if (particle->Position.X != 0.0f || particle->Position.Y != 0.0f)
                {
                    Vector2D direction;

                    Vector2D.Normalize(ref particle->Position, out direction);
                    // Starts the acceleration as the radial unit vector times the particle's
                    // RadialAccel.
                    Vector2D.Multiply(ref direction, particle->RadialAccel, out acceleration);

                    // Perpendicular to the radial vector, scaled next by TangentialAccel to swirl
                    // around (0, 0).
                    Vector2D tangitial = new Vector2D(direction.Y, -direction.X);

                    tangitial.X *= particle->TangentialAccel;
                    tangitial.Y *= particle->TangentialAccel;

                    acceleration.X += tangitial.X;
                    acceleration.Y += tangitial.Y;
                }

                // Gravity is a constant acceleration from the description, the same for every
                // particle of the layer.
                acceleration.X += description.Gravity.X;
                acceleration.Y += description.Gravity.Y;

                // Pull toward MagneticPoint grows linearly with distance; point (100, 0), position
                // (40, 0) and force 0.5 add 30 to acceleration X.
                Single dx = description.MagneticPoint.X - particle->Position.X;
                Single dy = description.MagneticPoint.Y - particle->Position.Y;

                if (dx != 0.0f || dy != 0.0f)
                {
                    acceleration.X += dx * description.MagneticForce;
                    acceleration.Y += dy * description.MagneticForce;
                }

                particle->Direction.X += acceleration.X * timeInSeconds;
                particle->Direction.Y += acceleration.Y * timeInSeconds;

                // Damping is the viscosity factor raised to the whole milliseconds in the step;
                // 0.0165 seconds gives exponent 16, and a step under one millisecond gives
                // exponent 0.
                Single viscosity = MathHelper.Power(description.Viscosity, (Int32) (timeInSeconds * 1000.0f));

                particle->Direction.X *= viscosity;
                particle->Direction.Y *= viscosity;

                particle->Position.X += particle->Direction.X * timeInSeconds;
                particle->Position.Y += particle->Direction.Y * timeInSeconds;

                // Mirrors an overshoot back inside the edge: LeftEdge 0 and X -3 give X 3. The
                // velocity is scaled by the edge's bounce factor and its X component reversed.
                if (particle->Position.X < description.LeftEdge)
                {
                    particle->Position.X = description.LeftEdge * 2.0f - particle->Position.X;
                    Vector2D.Multiply(ref particle->Direction, description.LeftEdgeBounce, out particle->Direction);
                    particle->Direction.X = -particle->Direction.X;
                }

                if (particle->Position.X > description.RightEdge)
                {
                    particle->Position.X = description.RightEdge * 2.0f - particle->Position.X;
                    Vector2D.Multiply(ref particle->Direction, description.RightEdgeBounce, out particle->Direction);
                    particle->Direction.X = -particle->Direction.X;
                }

                // Bottom is tested with greater-than and top with less-than, so Y grows toward
                // BottomEdge.
                if (particle->Position.Y > description.BottomEdge)
                {
                    particle->Position.Y = description.BottomEdge * 2.0f - particle->Position.Y;
                    Vector2D.Multiply(ref particle->Direction, description.BottomEdgeBounce, out particle->Direction);
                    particle->Direction.Y = -particle->Direction.Y;
                }

                if (particle->Position.Y < description.TopEdge)
                {
                    particle->Position.Y = description.TopEdge * 2.0f - particle->Position.Y;
                    Vector2D.Multiply(ref particle->Direction, description.TopEdgeBounce, out particle->Direction);
                    particle->Direction.Y = -particle->Direction.Y;
                }


                // All four color channels follow their per-second deltas toward the sampled end
                // colors.
                particle->ColorR += particle->DeltaColorR * timeInSeconds;
                particle->ColorG += particle->DeltaColorG * timeInSeconds;
                particle->ColorB += particle->DeltaColorB * timeInSeconds;
                particle->ColorA += particle->DeltaColorA * timeInSeconds;

                particle->Rotate += particle->DeltaRotate * timeInSeconds;

                particle->SizeX += particle->DeltaSizeX * timeInSeconds;
                // Height is animated separately from width in this layout.
                particle->SizeY += particle->DeltaSizeY * timeInSeconds;
                // Frame advances at its own FrameSpeed, independent of the life time.
                particle->Frame += timeInSeconds * particle->FrameSpeed;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Initialises every field of a Particle7848008 record from the description; the NextDouble
        /// draws run in a fixed order, so moving one statement changes which value each property
        /// receives for a seeded Random.
        /// </summary>
        protected unsafe void InitParticle(Random random, Layer layer, ref Vector2D position, ref Vector2D origin, ref Matrix2D transform, Particle7848008* particle)
        {
            particle->EmitPosition.X = position.X;
            particle->EmitPosition.Y = position.Y;
            
            Emitter description = layer.Emitter;

            // Raw samples in [0, 1) for the X and Y position spread.
            Single x = ((Single) random.NextDouble());
            Single offsetX = description.PositionVariance.X * (x * 2.0f - 1.0f);
            Single localX = offsetX + description.EmitterPosition.X - origin.X;
            Single y = ((Single) random.NextDouble());
            Single offsetY = description.PositionVariance.Y * (y * 2.0f - 1.0f);
            Single localY = offsetY + description.EmitterPosition.Y - origin.Y;

            // Origin-relative offset transformed by the 2x2 matrix; no translation is applied.
            particle->Position.X = transform.A * localX + transform.B * localY;
            particle->Position.Y = transform.C * localX + transform.D * localY;

            Single angleRnd = 1.0f - ((Single) random.NextDouble() * 2.0f);
            Single angle = MathHelper.ToRadians(description.Angle + description.AngleVariance * angleRnd);
            Single dirX = MathHelper.Cos(angle);
            Single dirY = MathHelper.Sin(angle);

            // Launch direction goes through the same matrix as the position.
            particle->Direction.X = transform.A * dirX + transform.B * dirY;
            particle->Direction.Y = transform.C * dirX + transform.D * dirY;

            Single speedRnd = 1.0f - ((Single) random.NextDouble() * 2.0f);
            Single speed = description.Speed + description.SpeedVariance * speedRnd;

            particle->Direction.X *= speed;
            particle->Direction.Y *= speed;

            // Both acceleration samples are drawn before either is assigned, fixing their order in
            // the random sequence.
            Single radialAccelRnd = 1.0f - ((Single) random.NextDouble() * 2.0f);
            Single tangentialAccelRnd = 1.0f - ((Single) random.NextDouble() * 2.0f);

            particle->RadialAccel = description.RadialAccel + description.RadialAccelVariance * radialAccelRnd;
            particle->TangentialAccel = description.TangentialAccel + description.TangentialAccelVariance * tangentialAccelRnd;

            // Life time is varied only upward from LifeTime.
            particle->LifeTime = description.LifeTime + description.LifeTimeVariance * ((Single) random.NextDouble());
            // Reciprocal life time; each delta below is the sampled end minus the start, times
            // this value.
            Single particleTime = 1.0f / particle->LifeTime;

            ColorF start = description.StartColor;
            ColorF end = description.EndColor;
            
            Single startColorRndRed = 1.0f - ((Single) random.NextDouble() * 2.0f);
            // Red start value; each channel takes its own pair of start and end draws.
            particle->ColorR = start.R + description.StartColorVariance.R * startColorRndRed;
            Single endColorRndRed = 1.0f - ((Single) random.NextDouble() * 2.0f);
            particle->DeltaColorR = (end.R + description.EndColorVariance.R * endColorRndRed - particle->ColorR) * particleTime;

            Single startColorRndGeen = 1.0f - ((Single) random.NextDouble() * 2.0f);
            particle->ColorG = start.G + description.StartColorVariance.G * startColorRndGeen;
            Single endColorRndGeen = 1.0f - ((Single) random.NextDouble() * 2.0f);
            particle->DeltaColorG = (end.G + description.EndColorVariance.G * endColorRndGeen - particle->ColorG) * particleTime;

            Single startColorRndBlue = 1.0f - ((Single) random.NextDouble() * 2.0f);
            particle->ColorB = start.B + description.StartColorVariance.B * startColorRndBlue;
            Single endColorRndBlue = 1.0f - ((Single) random.NextDouble() * 2.0f);
            particle->DeltaColorB = (end.B + description.EndColorVariance.B * endColorRndBlue - particle->ColorB) * particleTime;

            Single startColorRndAlpha = 1.0f - ((Single) random.NextDouble() * 2.0f);
            particle->ColorA = start.A + description.StartColorVariance.A * startColorRndAlpha;
            Single endColorRndAlpha = 1.0f - ((Single) random.NextDouble() * 2.0f);
            particle->DeltaColorA = (end.A + description.EndColorVariance.A * endColorRndAlpha - particle->ColorA) * particleTime;

            Single startSizeRndWidth = 1.0f - ((Single) random.NextDouble() * 2.0f);
            // Width and height are sampled independently, so particles need not keep their aspect
            // ratio.
            particle->SizeX = description.StartSize.X + description.StartSizeVariance.X * startSizeRndWidth;
            Single endSizeRndWidth = 1.0f - ((Single) random.NextDouble() * 2.0f);
            particle->DeltaSizeX = ((description.EndSize.X + description.EndSizeVariance.X * endSizeRndWidth) - particle->SizeX) * particleTime;

            Single startSizeRndHeight = 1.0f - ((Single) random.NextDouble() * 2.0f);
            particle->SizeY = description.StartSize.Y + description.StartSizeVariance.Y * startSizeRndHeight;
            Single endSizeRndHeight = 1.0f - ((Single) random.NextDouble() * 2.0f);
            particle->DeltaSizeY = ((description.EndSize.Y + description.EndSizeVariance.Y * endSizeRndHeight) - particle->SizeY) * particleTime;

            Single startRotateRnd = 1.0f - ((Single) random.NextDouble() * 2.0f);
            // Start rotation and a rotation rate toward a randomised end rotation.
            particle->Rotate = description.StartRotate + description.StartRotateVariance * startRotateRnd;
            Single endRotateRnd = 1.0f - ((Single) random.NextDouble() * 2.0f);
            particle->DeltaRotate = ((description.EndRotate + description.EndRotateVariance * endRotateRnd) - particle->Rotate) * particleTime;

            Single startFrameRnd = 1.0f - ((Single) random.NextDouble() * 2.0f);
            // Start frame with symmetric variance; frame speed below is a direct rate.
            particle->Frame = description.StartFrame + description.StartFrameVariance * startFrameRnd;

            Single frameSpeedRnd = 1.0f - ((Single) random.NextDouble() * 2.0f);
            particle->FrameSpeed = description.FrameSpeed + description.FrameSpeedVariance * frameSpeedRnd;
        }
    }

    /// <summary>
    /// Updater for the Particle7585864 record: same physics and emission as LayerUpdater7864316
    /// without rotation, and start and end colors are tinted by a color mask pixel chosen from the
    /// particle's random spawn offset.
    /// </summary>
    public class LayerUpdater15990780 : LayerUpdater
    {
          /// <summary>
          /// Record size computed once at construction and returned on every access.
          /// </summary>
          public override Int32 ParticleSize
        {
            get;
        } = Marshal.SizeOf(typeof(Particle7585864));

        
        public override unsafe void Update(Layer layer, Random random, Vector2D origin, Matrix2D transform, float frameTime)
        {
            // Frame time in the step unit.
            Single timeInSeconds = frameTime * 0.001f;

            fixed (Byte* pointer = layer.ParticlesData)
            {
                Particle7585864* particle = (Particle7585864*) pointer;

                for (Int32 i = 0; i < layer.ParticlesCount; ++i)
                {
                    if (!StepParticle(layer.Emitter, (particle + i), timeInSeconds))
                    {
                        // Swap-remove keeps live records packed at the front of the buffer.
                        layer.ParticlesCount--;
                        *(particle + i) = *(particle + layer.ParticlesCount);
                        // Revisit this index so the record moved in from the end is stepped this
                        // frame.
                        --i;
                    }
                }
                
                Emitter description = layer.Emitter;
                EmitterContext[] contexts = layer.EmitterContexts;
                // Limit clamped to the buffer Capacity.
                UInt32 capacity = (UInt32) description.ParticleLimit;

                if (capacity > layer.Capacity)
                {
                    capacity = layer.Capacity;
                }

                // One-shot pending particles are spawned first without being stepped; any blocked
                // by the limit stay pending.
                for (Int32 i = 0; i < layer.EmittersCount; i++)
                {
                    while (contexts[i].EmitParticleCount > 0 && layer.ParticlesCount < capacity)
                    {
                        InitParticle(random, layer, ref contexts[i].Position, ref origin, ref transform, (particle + layer.ParticlesCount));
                        layer.ParticlesCount++;
                        contexts[i].EmitParticleCount--;
                    }
                }
                
                Single emitRate = description.EmissionRate;

                if (emitRate > 0)
                {
                    for (Int32 i = 0; i < layer.EmittersCount; i++)
                    {
                        // ElapsedTime is advanced directly in the array.
                        Single emitterElapsedTime = (contexts[i].ElapsedTime += timeInSeconds);

                        // A finite Duration ends timed emission for this emitter once exceeded.
                        if (description.Duration != -1 && emitterElapsedTime > description.Duration)
                        {
                            continue;
                        }

                        Single emitCount = contexts[i].EmitCount + timeInSeconds;
                        // One particle per full interval while free slots remain below the limit.
                        while (emitCount >= emitRate && layer.ParticlesCount < capacity)
                        {
                            emitCount -= emitRate;
                            
                            InitParticle(random, layer, ref contexts[i].Position, ref origin, ref transform, (particle + layer.ParticlesCount));
                            
                            // Ages the new particle by the leftover time and keeps it only if it
                            // survives.
                            if (StepParticle(description, (particle + layer.ParticlesCount), emitCount))
                            { 
                                layer.ParticlesCount++;
                            }
                        }

                        // Drops whole intervals that the limit prevented from being emitted.
                        if (emitCount >= emitRate)
                        {
                            emitCount %= emitRate;
                        }

                        contexts[i].EmitCount = emitCount;
                    }
                }
            }
        }

        /// <summary>
        /// Same integration as LayerUpdater7864316 minus rotation: forces, viscosity, move, edge
        /// reflection, then colors, size and frame.
        /// </summary>
        protected unsafe Boolean StepParticle(Emitter description, Particle7585864* particle, Single timeInSeconds)
        {
            particle->LifeTime -= timeInSeconds;

            if (particle->LifeTime >= 0.0f)
            {
                Vector2D acceleration = Vector2D.Zero;

                if (particle->Position.X != 0.0f || particle->Position.Y != 0.0f)
                {
                    Vector2D direction;

                    // Radial unit vector from (0, 0), which InitParticle places at origin.
                    Vector2D.Normalize(ref particle->Position, out direction);
                    Vector2D.Multiply(ref direction, particle->RadialAccel, out acceleration);

                    Vector2D tangitial = new Vector2D(direction.Y, -direction.X);

                    tangitial.X *= particle->TangentialAccel;
                    tangitial.Y *= particle->TangentialAccel;

                    acceleration.X += tangitial.X;
                    acceleration.Y += tangitial.Y;
                }

                // Constant gravity from the description added to the summed acceleration.
                acceleration.X += description.Gravity.X;
                acceleration.Y += description.Gravity.Y;

                Single dx = description.MagneticPoint.X - particle->Position.X;
                Single dy = description.MagneticPoint.Y - particle->Position.Y;

                // Magnetic pull proportional to the offset from MagneticPoint.
                if (dx != 0.0f || dy != 0.0f)
                {
                    acceleration.X += dx * description.MagneticForce;
                    acceleration.Y += dy * description.MagneticForce;
                }

                particle->Direction.X += acceleration.X * timeInSeconds;
                particle->Direction.Y += acceleration.Y * timeInSeconds;

                // Viscosity raised to the step's truncated whole milliseconds damps the velocity.
                Single viscosity = MathHelper.Power(description.Viscosity, (Int32) (timeInSeconds * 1000.0f));

                particle->Direction.X *= viscosity;
                particle->Direction.Y *= viscosity;

                particle->Position.X += particle->Direction.X * timeInSeconds;
                particle->Position.Y += particle->Direction.Y * timeInSeconds;

                // Reflects position across the left edge and scales and flips the velocity using
                // LeftEdgeBounce.
                if (particle->Position.X < description.LeftEdge)
                {
                    particle->Position.X = description.LeftEdge * 2.0f - particle->Position.X;
                    Vector2D.Multiply(ref particle->Direction, description.LeftEdgeBounce, out particle->Direction);
                    particle->Direction.X = -particle->Direction.X;
                }

                if (particle->Position.X > description.RightEdge)
                {
                    particle->Position.X = description.RightEdge * 2.0f - particle->Position.X;
                    Vector2D.Multiply(ref particle->Direction, description.RightEdgeBounce, out particle->Direction);
                    particle->Direction.X = -particle->Direction.X;
                }

                // Y above BottomEdge is mirrored back, so larger Y lies toward the bottom.
                if (particle->Position.Y > description.BottomEdge)
                {
                    particle->Position.Y = description.BottomEdge * 2.0f - particle->Position.Y;
                    Vector2D.Multiply(ref particle->Direction, description.BottomEdgeBounce, out particle->Direction);
                    particle->Direction.Y = -particle->Direction.Y;
                }

                if (particle->Position.Y < description.TopEdge)
                {
                    particle->Position.Y = description.TopEdge * 2.0f - particle->Position.Y;
                    Vector2D.Multiply(ref particle->Direction, description.TopEdgeBounce, out particle->Direction);
                    particle->Direction.Y = -particle->Direction.Y;
                }
                
                // Color channels move linearly toward their mask-tinted end values.
                particle->ColorR += particle->DeltaColorR * timeInSeconds;
                particle->ColorG += particle->DeltaColorG * timeInSeconds;
                particle->ColorB += particle->DeltaColorB * timeInSeconds;
                particle->ColorA += particle->DeltaColorA * timeInSeconds;
                particle->SizeX += particle->DeltaSizeX * timeInSeconds;
                particle->SizeY += particle->DeltaSizeY * timeInSeconds;
                particle->Frame += timeInSeconds * particle->FrameSpeed;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Initialises a Particle7585864 record; the raw X and Y position samples are reused to
        /// pick the mask pixel, tying the particle's tint to where it spawned within the variance
        /// box.
        /// </summary>
        protected unsafe void InitParticle(Random random, Layer layer, ref Vector2D position, ref Vector2D origin, ref Matrix2D transform, Particle7585864* particle)
        {
            particle->EmitPosition.X = position.X;
            particle->EmitPosition.Y = position.Y;
            
            Emitter description = layer.Emitter;

            Single x = ((Single) random.NextDouble());
            Single offsetX = description.PositionVariance.X * (x * 2.0f - 1.0f);
            Single localX = offsetX + description.EmitterPosition.X - origin.X;
            Single y = ((Single) random.NextDouble());
            Single offsetY = description.PositionVariance.Y * (y * 2.0f - 1.0f);
            Single localY = offsetY + description.EmitterPosition.Y - origin.Y;

            particle->Position.X = transform.A * localX + transform.B * localY;
            particle->Position.Y = transform.C * localX + transform.D * localY;

            Single angleRnd = 1.0f - ((Single) random.NextDouble() * 2.0f);
            Single angle = MathHelper.ToRadians(description.Angle + description.AngleVariance * angleRnd);
            Single dirX = MathHelper.Cos(angle);
            Single dirY = MathHelper.Sin(angle);

            particle->Direction.X = transform.A * dirX + transform.B * dirY;
            particle->Direction.Y = transform.C * dirX + transform.D * dirY;

            Single speedRnd = 1.0f - ((Single) random.NextDouble() * 2.0f);
            Single speed = description.Speed + description.SpeedVariance * speedRnd;

            particle->Direction.X *= speed;
            particle->Direction.Y *= speed;

            Single radialAccelRnd = 1.0f - ((Single) random.NextDouble() * 2.0f);
            Single tangentialAccelRnd = 1.0f - ((Single) random.NextDouble() * 2.0f);

            particle->RadialAccel = description.RadialAccel + description.RadialAccelVariance * radialAccelRnd;
            particle->TangentialAccel = description.TangentialAccel + description.TangentialAccelVariance * tangentialAccelRnd;

            particle->LifeTime = description.LifeTime + description.LifeTimeVariance * ((Single) random.NextDouble());
            Single particleTime = 1.0f / particle->LifeTime;

            ColorF start = description.StartColor;
            ColorF end = description.EndColor;

            // Maps the [0, 1) sample onto a mask column; width 64 and x 0.5 give column 31, and
            // because x stays below 1 the column stays under ColorMaskWidth - 1.
            Int32 maskX =(Int32) (x * (layer.ColorMaskWidth - 1));
            // Row is chosen the same way from the Y sample and ColorMaskHeight.
            Int32 maskY = (Int32) (y * (layer.ColorMaskHeight - 1));

            // ColorMask is read as packed 32-bit pixels through a raw pointer.
            UInt32* maskColorPointer = (UInt32*) (void*) (IntPtr) layer.ColorMask;

            // Row-major offset: column plus row times ColorMaskWidth pixels.
            maskColorPointer += maskX + maskY * layer.ColorMaskWidth;

            // Unpacks the pixel into float channels so it can scale the description colors.
            ColorF maskColor = new ColorF(new Color(*maskColorPointer));

            // The mask scales the base start and end colors before variance is added, so the
            // variance terms below are not tinted.
            start.R *= maskColor.R;
            start.G *= maskColor.G;
            start.B *= maskColor.B;
            start.A *= maskColor.A;

            end.R *= maskColor.R;
            end.G *= maskColor.G;
            end.B *= maskColor.B;
            end.A *= maskColor.A;

            Single startColorRndRed = 1.0f - ((Single) random.NextDouble() * 2.0f);
            particle->ColorR = start.R + description.StartColorVariance.R * startColorRndRed;
            Single endColorRndRed = 1.0f - ((Single) random.NextDouble() * 2.0f);
            // Red rate per second toward the tinted end red, including its random end variance.
            particle->DeltaColorR = (end.R + description.EndColorVariance.R * endColorRndRed - particle->ColorR) * particleTime;

            Single startColorRndGeen = 1.0f - ((Single) random.NextDouble() * 2.0f);
            particle->ColorG = start.G + description.StartColorVariance.G * startColorRndGeen;
            Single endColorRndGeen = 1.0f - ((Single) random.NextDouble() * 2.0f);
            particle->DeltaColorG = (end.G + description.EndColorVariance.G * endColorRndGeen - particle->ColorG) * particleTime;

            Single startColorRndBlue = 1.0f - ((Single) random.NextDouble() * 2.0f);
            particle->ColorB = start.B + description.StartColorVariance.B * startColorRndBlue;
            Single endColorRndBlue = 1.0f - ((Single) random.NextDouble() * 2.0f);
            particle->DeltaColorB = (end.B + description.EndColorVariance.B * endColorRndBlue - particle->ColorB) * particleTime;

            Single startColorRndAlpha = 1.0f - ((Single) random.NextDouble() * 2.0f);
            particle->ColorA = start.A + description.StartColorVariance.A * startColorRndAlpha;
            Single endColorRndAlpha = 1.0f - ((Single) random.NextDouble() * 2.0f);
            // Alpha is tinted by the mask's alpha like the other channels.
            particle->DeltaColorA = (end.A + description.EndColorVariance.A * endColorRndAlpha - particle->ColorA) * particleTime;

            Single startSizeRndWidth = 1.0f - ((Single) random.NextDouble() * 2.0f);
            particle->SizeX = description.StartSize.X + description.StartSizeVariance.X * startSizeRndWidth;
            Single endSizeRndWidth = 1.0f - ((Single) random.NextDouble() * 2.0f);
            particle->DeltaSizeX = ((description.EndSize.X + description.EndSizeVariance.X * endSizeRndWidth) - particle->SizeX) * particleTime;

            Single startSizeRndHeight = 1.0f - ((Single) random.NextDouble() * 2.0f);
            particle->SizeY = description.StartSize.Y + description.StartSizeVariance.Y * startSizeRndHeight;
            Single endSizeRndHeight = 1.0f - ((Single) random.NextDouble() * 2.0f);
            // Height delta sampled independently of width.
            particle->DeltaSizeY = ((description.EndSize.Y + description.EndSizeVariance.Y * endSizeRndHeight) - particle->SizeY) * particleTime;

            Single startFrameRnd = 1.0f - ((Single) random.NextDouble() * 2.0f);
            particle->Frame = description.StartFrame + description.StartFrameVariance * startFrameRnd;

            Single frameSpeedRnd = 1.0f - ((Single) random.NextDouble() * 2.0f);
            // Frame speed is a direct rate with symmetric variance.
            particle->FrameSpeed = description.FrameSpeed + description.FrameSpeedVariance * frameSpeedRnd;
        }
    }
}
