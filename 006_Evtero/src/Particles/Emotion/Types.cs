/*
 * Simulates 2D particle layers with six updater variants, each pairing a fixed-layout particle
 * struct with a LayerUpdater subclass, and the variants differ only in which per-particle
 * quantities they animate. Update converts the frame time to seconds and pins the layer's raw byte
 * buffer as an array of the variant's struct. It steps and compacts the live particles, then lets
 * each emitter context spawn new ones through InitParticle, advancing each new particle at once
 * with StepParticle by its leftover time. Particle count, buffer contents and each emitter's
 * ElapsedTime and EmitCount persist in the Layer between calls. ParticleSize must match the struct
 * that Update casts to, because it is the stride of that buffer.
 */
using System;
using System.Runtime.InteropServices;

using Evtero.Utils;
using OpenTK.Graphics.ES11;
using OpenTK.Graphics.ES20;
using OpenTK.Graphics;

namespace Evtero.Particles.Emotion {
    /// <summary>
    /// Sequential layout with 4-byte packing fixes the field order and the stride, which matters
    /// because Update reinterprets the raw ParticlesData bytes as an array of this struct. Adding
    /// or reordering fields changes what ParticleSize reports.
    /// </summary>
    [StructLayout (LayoutKind.Sequential, Pack = 4)]
    public struct Particle1310792 {
        /// <summary>
        /// Position and Direction live in the transformed space relative to origin, and Direction
        /// is a velocity in units per second because StepParticle multiplies it by seconds.
        /// EmitPosition is a copy of the emitter context position at spawn time.
        /// </summary>
        public Vector2D EmitPosition, Position, Direction;
        /// <summary>
        /// Each Delta field is a per-second rate chosen at spawn so that its paired value moves
        /// linearly from its start to its end value over LifeTime. RadialAccel and TangentialAccel
        /// are drawn once per particle and stay fixed.
        /// </summary>
        public float LifeTime, Rotate, DeltaRotate, SizeX, DeltaSizeX, RadialAccel, TangentialAccel;
    };
    /// <summary>
    /// Updater whose particles feel radial and tangential acceleration around the origin and change
    /// rotation and size, with no alpha.
    /// </summary>
    public class LayerUpdater1310840 : LayerUpdater {

        /// <summary>
        /// Computed from the struct layout with Marshal.SizeOf, so it follows any change to
        /// Particle1310792's fields automatically.
        /// </summary>
        public override int ParticleSize {
            get {
                return Marshal.SizeOf(typeof(Particle1310792));
            }
        }

        /// <summary>
        /// Advances all live particles by frameTime, removes the dead ones, then spawns new ones
        /// from each emitter context. It changes layer.ParticlesCount and the per-emitter
        /// ElapsedTime and EmitCount that carry over to the next call.
        /// </summary>
        public unsafe override void Update (Layer layer, Random random, Vector2D origin, Matrix2D transform, float frameTime) {
    // frameTime is taken in milliseconds, so a 16 ms frame becomes 0.016 s, the unit every
    // lifetime, velocity and rate below uses.
    float inSeconds = frameTime * 0.001f;
    // fixed pins the byte array so the garbage collector cannot move it while the typed pointer is
    // in use, and the pointer is valid only inside this block.
    fixed (byte* particlesBuffer = layer.ParticlesData) {
        var particles = (Particle1310792*) particlesBuffer;
        {
            // A dead particle is removed by copying the last live particle into its slot and
            // shrinking the count, so the array stays dense but particle order is not kept.
            for (var i = 0; i < layer.ParticlesCount; i++)
                if (!StepParticle(layer.Emitter, &particles[i], inSeconds)) {
                    layer.ParticlesCount--;
                    particles[i] = particles[layer.ParticlesCount];
                    // Stepping back makes the loop revisit this slot, so the particle just moved
                    // in is also stepped this frame. For example, with three live particles where
                    // slot 0 dies, slot 2 is copied into slot 0, the count becomes 2 and slot 0 is
                    // stepped again.
                    i--;
                }
        
            var description = layer.Emitter;
            var emittersValues = layer.EmitterContexts;
            // Spawning stops at the smaller of the emitter's ParticleLimit and layer.Capacity, so
            // ParticlesCount never grows past Capacity here.
            var particlesLimit = (uint) description.ParticleLimit;
            if (particlesLimit > layer.Capacity)
                 particlesLimit = layer.Capacity;
            // EmissionRate acts as the number of seconds between spawns rather than particles per
            // second: EmitCount accumulates elapsed seconds and one particle is spawned per whole
            // EmissionRate. Zero or less disables spawning and also stops ElapsedTime from
            // advancing.
            float emissionRate = description.EmissionRate;
            if (emissionRate > 0) {
                for (var i = 0; i < layer.EmittersCount; i++) {
                    // ElapsedTime is increased before the Duration check, so it keeps growing
                    // after the duration passes, and from then on the branch below stays closed
                    // until something resets it. A Duration of -1 keeps spawning indefinitely.
                    var elapsedTime = (emittersValues[i].ElapsedTime += (float) inSeconds);
                    if ((description.Duration == -1) || (elapsedTime <= description.Duration)) {
                        // emitCount is this emitter's unspent time from earlier frames plus this
                        // frame.
                        var emitCount = emittersValues[i].EmitCount + inSeconds;
                        // Example trace: EmissionRate 0.05, stored EmitCount 0.104, frame 0.016
                        // gives 0.12. The first spawn leaves 0.07, the second leaves 0.02, the
                        // loop stops, and 0.02 is saved for the next frame.
                        while ((emitCount >= emissionRate) && (layer.ParticlesCount < particlesLimit)) {
                            emitCount -= emissionRate;
                            // The particle is written into the first slot past ParticlesCount, and
                            // that slot only becomes live if the count is increased below.
                            InitParticle(random, layer, ref emittersValues[i].Position, ref origin, ref transform, &particles[layer.ParticlesCount]);
                            // The new particle is advanced by the time left after its own spawn
                            // slot, so the particles due earlier in the frame move further: in the
                            // trace above the first gets 0.07 s and the second 0.02 s. If its
                            // lifetime is shorter than that, the slot is not counted and the next
                            // spawn overwrites it.
                            if (StepParticle(description, &particles[layer.ParticlesCount], emitCount))
                                layer.ParticlesCount++;
                        }
                        // This holds only when the loop stopped at the particle limit. The modulo
                        // drops the whole intervals that could not be spawned, so they do not
                        // burst out once slots free up: 0.17 with a rate of 0.05 becomes 0.02.
                        if (emitCount >= emissionRate)
                            emitCount %= emissionRate;
                        // EmitCount is written back only while the emitter is within Duration, so
                        // after that it keeps its last value.
                        emittersValues[i].EmitCount = emitCount;
                    }
                }
            }
        }
    }
}
        /// <summary>
        /// Consumes timeInSeconds of LifeTime and returns false once it goes negative, leaving the
        /// other fields untouched; a particle at exactly zero is still alive and stepped. Otherwise
        /// it applies acceleration to velocity, then the updated velocity to position, and changes
        /// rotation and size linearly.
        /// </summary>
        protected unsafe bool StepParticle (Emitter description, Particle1310792* particle, float timeInSeconds) {
    particle->LifeTime -= timeInSeconds;
    if (particle->LifeTime >= 0) {
        Vector2D acceleration = Vector2D.Zero;
                    // Acceleration is measured from the origin through Position. At exactly the
                    // origin there is no direction to normalize, so the acceleration stays zero
                    // for that step.
                    if ((particle->Position.X != 0) || (particle->Position.Y != 0)) {
                        Vector2D normal;
                        Vector2D.Normalize (ref particle->Position, out normal);
                        var radial = normal;
                        // (normal.Y, -normal.X) is the normal turned a quarter turn, perpendicular
                        // to the radial direction. For example, normal (1, 0) gives (0, -1), so a
                        // positive TangentialAccel pushes the particle around the origin rather
                        // than away from it.
                        var tangaential = new Vector2D (normal.Y, -normal.X);
                        radial.X *= particle->RadialAccel;
                        radial.Y *= particle->RadialAccel;
                        tangaential.X *= particle->TangentialAccel;
                        tangaential.Y *= particle->TangentialAccel;
                        acceleration.X = radial.X + tangaential.X;
                        acceleration.Y = radial.Y + tangaential.Y;
                    }
                    // Velocity is updated before position, so the position step already uses this
                    // step's acceleration.
                    particle->Direction.X += acceleration.X * timeInSeconds;
                    particle->Direction.Y += acceleration.Y * timeInSeconds;
                    particle->Position.X += particle->Direction.X * timeInSeconds;
                    particle->Position.Y += particle->Direction.Y * timeInSeconds;
                    // Rotate and SizeX change at their constant spawn-time rates, reaching their
                    // sampled end values when LifeTime reaches zero.
                    particle->Rotate += particle->DeltaRotate * timeInSeconds;
                    particle->SizeX += particle->DeltaSizeX * timeInSeconds;
        return true;
    }
    return false;
}
/// <summary>
/// Fills every field of a new particle from the layer's Emitter with random variance. The order of
/// the random.NextDouble calls decides which random value each field receives, so reordering or
/// inserting calls changes the results produced by a seeded Random.
/// </summary>
protected unsafe void InitParticle (Random random, Layer layer, ref Vector2D position, ref Vector2D origin, ref Matrix2D transform, Particle1310792* particle) {
    // EmitPosition is copied from the emitter context position passed by reference from Update.
    particle->EmitPosition.X = position.X;
    particle->EmitPosition.Y = position.Y;
    var description = layer.Emitter;
    float u = (float) (random.NextDouble());
    // u * 2 - 1 maps [0, 1) to [-1, 1), so the offset spans plus or minus PositionVariance on each
    // axis independently.
    var vx = description.PositionVariance.X * (u * 2 - 1);
    // Subtracting origin makes Position relative to origin, the point that the radial acceleration
    // in StepParticle is measured from.
    var bx = vx + description.EmitterPosition.X - origin.X;
    float u1 = (float) (random.NextDouble());
    var vy = description.PositionVariance.Y * (u1 * 2 - 1);
    var by = vy + description.EmitterPosition.Y - origin.Y;
    // The 2x2 matrix A, B / C, D is applied with no translation term. With the identity (A = D =
    // 1, B = C = 0), Position equals (bx, by).
    particle->Position.X = transform.A * bx + transform.B * by;
    particle->Position.Y = transform.C * bx + transform.D * by;
    // 1 - 2r maps [0, 1) to (-1, 1], so AngleVariance can swing the heading either way around
    // Angle.
    u = 1 - (float) (random.NextDouble()) * 2;
    // The angle passes through ToRadians before Cos and Sin, and the resulting unit heading goes
    // through the same matrix as the position.
    var angle = MathHelper.ToRadians(description.Angle + description.AngleVariance * u);
    var cos = MathHelper.Cos(angle);
    var sin = MathHelper.Sin(angle);
    particle->Direction.X = transform.A * cos + transform.B * sin;
    particle->Direction.Y = transform.C * cos + transform.D * sin;
    u = 1 - (float) (random.NextDouble()) * 2;
    // Speed is applied after the transform, so any scale in the matrix also scales the velocity.
    var speed = description.Speed + description.SpeedVariance * u;
    particle->Direction.X *= speed;
    particle->Direction.Y *= speed;
    u = 1 - (float) (random.NextDouble()) * 2;
        // Radial and tangential accelerations are sampled once here and do not change over the
        // particle's life.
        particle->RadialAccel = description.RadialAccel + description.RadialAccelVariance * u;
        u = 1 - (float) (random.NextDouble()) * 2;
        particle->TangentialAccel = description.TangentialAccel + description.TangentialAccelVariance * u;
    // Lifetime variance uses r in [0, 1) without centring, so it only lengthens the life beyond
    // the base LifeTime, unlike the symmetric variances elsewhere.
    particle->LifeTime = description.LifeTime + description.LifeTimeVariance * (float) (random.NextDouble());
    // Taking the reciprocal once makes each Delta equal to (end - start) / LifeTime: size 10 to 30
    // over 2 s gives 10 per second. A LifeTime of zero makes the reciprocal infinite in float
    // arithmetic.
    var harLifeTime = 1 / particle->LifeTime;
    u = 1 - (float) (random.NextDouble()) * 2;
    particle->SizeX = description.StartSize.X + description.StartSizeVariance.X * u;
    u = 1 - (float) (random.NextDouble()) * 2;
    // The end size has its own independent variance sample, separate from the one used for the
    // start size.
    particle->DeltaSizeX = (description.EndSize.X + description.EndSizeVariance.X * u - particle->SizeX) * harLifeTime;
    u = 1 - (float) (random.NextDouble()) * 2;
    particle->Rotate = description.StartRotate + description.StartRotateVariance * u;
    u = 1 - (float) (random.NextDouble()) * 2;
    // Rotation follows the same start-to-end scheme as size, spread over the particle's LifeTime.
    particle->DeltaRotate = (description.EndRotate + description.EndRotateVariance * u - particle->Rotate) * harLifeTime;
}

        public LayerUpdater1310840() {
        }
}

    /// <summary>
    /// The layout matches Particle1310792 up to DeltaSizeX, then carries alpha and Frame fields in
    /// place of the two accelerations.
    /// </summary>
    [StructLayout (LayoutKind.Sequential, Pack = 4)]
    public struct Particle1441800 {
        public Vector2D EmitPosition, Position, Direction;
        public float LifeTime, Rotate, DeltaRotate, SizeX, DeltaSizeX, ColorA, DeltaColorA, Frame;
    };
    /// <summary>
    /// Updater whose particles move in straight lines while fading alpha, rotating and resizing,
    /// with no acceleration of any kind.
    /// </summary>
    public class LayerUpdater1441816 : LayerUpdater {

        public override int ParticleSize {
            get {
                return Marshal.SizeOf(typeof(Particle1441800));
            }
        }

        /// <summary>
        /// Removal and spawning work exactly as in LayerUpdater1310840.Update; only the struct cast
        /// to differs, so changes to the scheme have to be repeated in every variant.
        /// </summary>
        public unsafe override void Update (Layer layer, Random random, Vector2D origin, Matrix2D transform, float frameTime) {
    float inSeconds = frameTime * 0.001f;
    fixed (byte* particlesBuffer = layer.ParticlesData) {
        var particles = (Particle1441800*) particlesBuffer;
        {
            // Same swap-with-last removal with a revisit of the filled slot as in the first
            // updater.
            for (var i = 0; i < layer.ParticlesCount; i++)
                if (!StepParticle(layer.Emitter, &particles[i], inSeconds)) {
                    layer.ParticlesCount--;
                    particles[i] = particles[layer.ParticlesCount];
                    i--;
                }
        
            var description = layer.Emitter;
            var emittersValues = layer.EmitterContexts;
            var particlesLimit = (uint) description.ParticleLimit;
            if (particlesLimit > layer.Capacity)
                 particlesLimit = layer.Capacity;
            float emissionRate = description.EmissionRate;
            if (emissionRate > 0) {
                for (var i = 0; i < layer.EmittersCount; i++) {
                    // As before, ElapsedTime keeps growing past Duration, and a Duration of -1
                    // spawns without end.
                    var elapsedTime = (emittersValues[i].ElapsedTime += (float) inSeconds);
                    if ((description.Duration == -1) || (elapsedTime <= description.Duration)) {
                        var emitCount = emittersValues[i].EmitCount + inSeconds;
                        // The leftover-time carry, the per-particle advance by the remainder and
                        // the modulo at the limit behave as in the first updater.
                        while ((emitCount >= emissionRate) && (layer.ParticlesCount < particlesLimit)) {
                            emitCount -= emissionRate;
                            InitParticle(random, layer, ref emittersValues[i].Position, ref origin, ref transform, &particles[layer.ParticlesCount]);
                            if (StepParticle(description, &particles[layer.ParticlesCount], emitCount))
                                layer.ParticlesCount++;
                        }
                        if (emitCount >= emissionRate)
                            emitCount %= emissionRate;
                        emittersValues[i].EmitCount = emitCount;
                    }
                }
            }
        }
    }
}
        /// <summary>
        /// The acceleration here stays zero, so Direction never changes and Position moves linearly
        /// with it.
        /// </summary>
        protected unsafe bool StepParticle (Emitter description, Particle1441800* particle, float timeInSeconds) {
    particle->LifeTime -= timeInSeconds;
    if (particle->LifeTime >= 0) {
        Vector2D acceleration = Vector2D.Zero;
                    particle->Direction.X += acceleration.X * timeInSeconds;
                    particle->Direction.Y += acceleration.Y * timeInSeconds;
                    particle->Position.X += particle->Direction.X * timeInSeconds;
                    particle->Position.Y += particle->Direction.Y * timeInSeconds;
                    // Alpha moves at the constant rate set in InitParticle and reaches the sampled
                    // end alpha when LifeTime hits zero.
                    particle->ColorA += particle->DeltaColorA * timeInSeconds;
                    particle->Rotate += particle->DeltaRotate * timeInSeconds;
                    particle->SizeX += particle->DeltaSizeX * timeInSeconds;
        return true;
    }
    return false;
}
/// <summary>
/// Fills the new particle like the first updater but samples alpha, and in this type it takes no
/// speed or acceleration from the emitter.
/// </summary>
protected unsafe void InitParticle (Random random, Layer layer, ref Vector2D position, ref Vector2D origin, ref Matrix2D transform, Particle1441800* particle) {
    particle->EmitPosition.X = position.X;
    particle->EmitPosition.Y = position.Y;
    var description = layer.Emitter;
    float u = (float) (random.NextDouble());
    var vx = description.PositionVariance.X * (u * 2 - 1);
    var bx = vx + description.EmitterPosition.X - origin.X;
    float u1 = (float) (random.NextDouble());
    var vy = description.PositionVariance.Y * (u1 * 2 - 1);
    var by = vy + description.EmitterPosition.Y - origin.Y;
    particle->Position.X = transform.A * bx + transform.B * by;
    particle->Position.Y = transform.C * bx + transform.D * by;
    u = 1 - (float) (random.NextDouble()) * 2;
    var angle = MathHelper.ToRadians(description.Angle + description.AngleVariance * u);
    var cos = MathHelper.Cos(angle);
    var sin = MathHelper.Sin(angle);
    // No speed factor is applied in this type, so Direction keeps the length of the transformed
    // unit heading, which is 1 under a pure rotation.
    particle->Direction.X = transform.A * cos + transform.B * sin;
    particle->Direction.Y = transform.C * cos + transform.D * sin;
    // As in the other variants, the lifetime is only extended by its variance, never shortened.
    particle->LifeTime = description.LifeTime + description.LifeTimeVariance * (float) (random.NextDouble());
    var harLifeTime = 1 / particle->LifeTime;
    var startColor = description.StartColor;
    var endColor = description.EndColor;
    u = 1 - (float) (random.NextDouble()) * 2;
    // Only the alpha channel of the start and end colours and their variances is used, each with a
    // symmetric spread of plus or minus the variance.
    particle->ColorA = startColor.A + description.StartColorVariance.A * u;
    u = 1 - (float) (random.NextDouble()) * 2;
    // The end alpha is sampled independently, then divided by LifeTime to give a per-second fade:
    // alpha 1 to 0 over 0.5 s gives -2 per second.
    particle->DeltaColorA = (endColor.A + description.EndColorVariance.A * u - particle->ColorA) * harLifeTime;
    u = 1 - (float) (random.NextDouble()) * 2;
    particle->SizeX = description.StartSize.X + description.StartSizeVariance.X * u;
    u = 1 - (float) (random.NextDouble()) * 2;
    particle->DeltaSizeX = (description.EndSize.X + description.EndSizeVariance.X * u - particle->SizeX) * harLifeTime;
    u = 1 - (float) (random.NextDouble()) * 2;
    particle->Rotate = description.StartRotate + description.StartRotateVariance * u;
    u = 1 - (float) (random.NextDouble()) * 2;
    particle->DeltaRotate = (description.EndRotate + description.EndRotateVariance * u - particle->Rotate) * harLifeTime;
}

        public LayerUpdater1441816() {
        }
}

    [StructLayout (LayoutKind.Sequential, Pack = 4)]
    public struct Particle5636104 {
        public Vector2D EmitPosition, Position, Direction;
        public float LifeTime, Rotate, DeltaRotate, SizeX, DeltaSizeX, ColorA, DeltaColorA, Frame, FrameSpeed;
    };
    /// <summary>
    /// Updater with straight-line motion, alpha fade, rotation, size and a per-particle animation
    /// frame counter.
    /// </summary>
    public class LayerUpdater5636120 : LayerUpdater {

        public override int ParticleSize {
            get {
                return Marshal.SizeOf(typeof(Particle5636104));
            }
        }

        /// <summary>
        /// The same removal and emission scheme as the earlier updaters, applied to
        /// Particle5636104.
        /// </summary>
        public unsafe override void Update (Layer layer, Random random, Vector2D origin, Matrix2D transform, float frameTime) {
    float inSeconds = frameTime * 0.001f;
    fixed (byte* particlesBuffer = layer.ParticlesData) {
        var particles = (Particle5636104*) particlesBuffer;
        {
            for (var i = 0; i < layer.ParticlesCount; i++)
                if (!StepParticle(layer.Emitter, &particles[i], inSeconds)) {
                    layer.ParticlesCount--;
                    particles[i] = particles[layer.ParticlesCount];
                    i--;
                }
        
            var description = layer.Emitter;
            var emittersValues = layer.EmitterContexts;
            var particlesLimit = (uint) description.ParticleLimit;
            if (particlesLimit > layer.Capacity)
                 particlesLimit = layer.Capacity;
            float emissionRate = description.EmissionRate;
            if (emissionRate > 0) {
                for (var i = 0; i < layer.EmittersCount; i++) {
                    var elapsedTime = (emittersValues[i].ElapsedTime += (float) inSeconds);
                    if ((description.Duration == -1) || (elapsedTime <= description.Duration)) {
                        var emitCount = emittersValues[i].EmitCount + inSeconds;
                        // Spawning is limited by the clamped particle limit and by whole
                        // EmissionRate intervals, as in the first updater.
                        while ((emitCount >= emissionRate) && (layer.ParticlesCount < particlesLimit)) {
                            emitCount -= emissionRate;
                            InitParticle(random, layer, ref emittersValues[i].Position, ref origin, ref transform, &particles[layer.ParticlesCount]);
                            if (StepParticle(description, &particles[layer.ParticlesCount], emitCount))
                                layer.ParticlesCount++;
                        }
                        if (emitCount >= emissionRate)
                            emitCount %= emissionRate;
                        emittersValues[i].EmitCount = emitCount;
                    }
                }
            }
        }
    }
}
        /// <summary>
        /// Steps like LayerUpdater1441816 with zero acceleration, and also advances Frame.
        /// </summary>
        protected unsafe bool StepParticle (Emitter description, Particle5636104* particle, float timeInSeconds) {
    particle->LifeTime -= timeInSeconds;
    if (particle->LifeTime >= 0) {
        Vector2D acceleration = Vector2D.Zero;
                    particle->Direction.X += acceleration.X * timeInSeconds;
                    particle->Direction.Y += acceleration.Y * timeInSeconds;
                    particle->Position.X += particle->Direction.X * timeInSeconds;
                    particle->Position.Y += particle->Direction.Y * timeInSeconds;
                    particle->ColorA += particle->DeltaColorA * timeInSeconds;
                    particle->Rotate += particle->DeltaRotate * timeInSeconds;
                    particle->SizeX += particle->DeltaSizeX * timeInSeconds;
        // Frame grows by FrameSpeed per second and is neither wrapped nor clamped here: FrameSpeed
        // 12 over 0.016 s adds 0.192.
        particle->Frame += timeInSeconds * particle->FrameSpeed;
        return true;
    }
    return false;
}
/// <summary>
/// Same sampling as LayerUpdater1441816.InitParticle with two extra random draws at the end for the
/// frame fields.
/// </summary>
protected unsafe void InitParticle (Random random, Layer layer, ref Vector2D position, ref Vector2D origin, ref Matrix2D transform, Particle5636104* particle) {
    particle->EmitPosition.X = position.X;
    particle->EmitPosition.Y = position.Y;
    var description = layer.Emitter;
    float u = (float) (random.NextDouble());
    var vx = description.PositionVariance.X * (u * 2 - 1);
    var bx = vx + description.EmitterPosition.X - origin.X;
    float u1 = (float) (random.NextDouble());
    var vy = description.PositionVariance.Y * (u1 * 2 - 1);
    var by = vy + description.EmitterPosition.Y - origin.Y;
    particle->Position.X = transform.A * bx + transform.B * by;
    particle->Position.Y = transform.C * bx + transform.D * by;
    u = 1 - (float) (random.NextDouble()) * 2;
    var angle = MathHelper.ToRadians(description.Angle + description.AngleVariance * u);
    var cos = MathHelper.Cos(angle);
    var sin = MathHelper.Sin(angle);
    // As in LayerUpdater1441816, no speed factor is applied, so the velocity is the transformed
    // unit heading.
    particle->Direction.X = transform.A * cos + transform.B * sin;
    particle->Direction.Y = transform.C * cos + transform.D * sin;
    particle->LifeTime = description.LifeTime + description.LifeTimeVariance * (float) (random.NextDouble());
    // Reciprocal lifetime used to turn each sampled end value into a per-second rate.
    var harLifeTime = 1 / particle->LifeTime;
    var startColor = description.StartColor;
    var endColor = description.EndColor;
    u = 1 - (float) (random.NextDouble()) * 2;
    particle->ColorA = startColor.A + description.StartColorVariance.A * u;
    u = 1 - (float) (random.NextDouble()) * 2;
    particle->DeltaColorA = (endColor.A + description.EndColorVariance.A * u - particle->ColorA) * harLifeTime;
    u = 1 - (float) (random.NextDouble()) * 2;
    particle->SizeX = description.StartSize.X + description.StartSizeVariance.X * u;
    u = 1 - (float) (random.NextDouble()) * 2;
    particle->DeltaSizeX = (description.EndSize.X + description.EndSizeVariance.X * u - particle->SizeX) * harLifeTime;
    u = 1 - (float) (random.NextDouble()) * 2;
    particle->Rotate = description.StartRotate + description.StartRotateVariance * u;
    u = 1 - (float) (random.NextDouble()) * 2;
    particle->DeltaRotate = (description.EndRotate + description.EndRotateVariance * u - particle->Rotate) * harLifeTime;
    u = 1 - (float) (random.NextDouble()) * 2;
    // The starting frame is spread symmetrically by StartFrameVariance.
    particle->Frame = description.StartFrame + description.StartFrameVariance * u;
    u = 1 - (float) (random.NextDouble()) * 2;
    // FrameSpeed is sampled on its own and does not depend on LifeTime, so a particle's final
    // frame varies with how long it lives.
    particle->FrameSpeed = description.FrameSpeed + description.FrameSpeedVariance * u;
}

        public LayerUpdater5636120() {
        }
}

    [StructLayout (LayoutKind.Sequential, Pack = 4)]
    public struct Particle1310728 {
        public Vector2D EmitPosition, Position, Direction;
        public float LifeTime, Rotate, DeltaRotate, SizeX, DeltaSizeX;
    };
    /// <summary>
    /// Updater whose particles are pulled by the emitter's constant gravity and change rotation and
    /// size, with no alpha.
    /// </summary>
    public class LayerUpdater1310904 : LayerUpdater {

        public override int ParticleSize {
            get {
                return Marshal.SizeOf(typeof(Particle1310728));
            }
        }

        /// <summary>
        /// The same removal and emission scheme as the other updaters, for Particle1310728.
        /// </summary>
        public unsafe override void Update (Layer layer, Random random, Vector2D origin, Matrix2D transform, float frameTime) {
    float inSeconds = frameTime * 0.001f;
    fixed (byte* particlesBuffer = layer.ParticlesData) {
        var particles = (Particle1310728*) particlesBuffer;
        {
            for (var i = 0; i < layer.ParticlesCount; i++)
                if (!StepParticle(layer.Emitter, &particles[i], inSeconds)) {
                    layer.ParticlesCount--;
                    particles[i] = particles[layer.ParticlesCount];
                    i--;
                }
        
            var description = layer.Emitter;
            var emittersValues = layer.EmitterContexts;
            var particlesLimit = (uint) description.ParticleLimit;
            if (particlesLimit > layer.Capacity)
                 particlesLimit = layer.Capacity;
            float emissionRate = description.EmissionRate;
            if (emissionRate > 0) {
                for (var i = 0; i < layer.EmittersCount; i++) {
                    var elapsedTime = (emittersValues[i].ElapsedTime += (float) inSeconds);
                    if ((description.Duration == -1) || (elapsedTime <= description.Duration)) {
                        // Leftover emission time is carried per emitter context exactly as in the
                        // first updater.
                        var emitCount = emittersValues[i].EmitCount + inSeconds;
                        while ((emitCount >= emissionRate) && (layer.ParticlesCount < particlesLimit)) {
                            emitCount -= emissionRate;
                            InitParticle(random, layer, ref emittersValues[i].Position, ref origin, ref transform, &particles[layer.ParticlesCount]);
                            if (StepParticle(description, &particles[layer.ParticlesCount], emitCount))
                                layer.ParticlesCount++;
                        }
                        if (emitCount >= emissionRate)
                            emitCount %= emissionRate;
                        emittersValues[i].EmitCount = emitCount;
                    }
                }
            }
        }
    }
}
        /// <summary>
        /// Steps like the first updater but uses a uniform gravity vector in place of
        /// origin-relative accelerations.
        /// </summary>
        protected unsafe bool StepParticle (Emitter description, Particle1310728* particle, float timeInSeconds) {
    particle->LifeTime -= timeInSeconds;
    if (particle->LifeTime >= 0) {
        Vector2D acceleration = Vector2D.Zero;
                    // Gravity comes from the Emitter, is the same for every particle and is not
                    // passed through the transform matrix, unlike spawn positions and headings.
                    // With Gravity (0, -100) and a 0.016 s step, Direction.Y drops by 1.6.
                    acceleration.X += description.Gravity.X;
                    acceleration.Y += description.Gravity.Y;
                    particle->Direction.X += acceleration.X * timeInSeconds;
                    particle->Direction.Y += acceleration.Y * timeInSeconds;
                    // Position moves with the velocity already updated by gravity in this step.
                    particle->Position.X += particle->Direction.X * timeInSeconds;
                    particle->Position.Y += particle->Direction.Y * timeInSeconds;
                    particle->Rotate += particle->DeltaRotate * timeInSeconds;
                    particle->SizeX += particle->DeltaSizeX * timeInSeconds;
        return true;
    }
    return false;
}
/// <summary>
/// Samples position, heading, speed, lifetime, size and rotation like the first updater, without
/// drawing accelerations.
/// </summary>
protected unsafe void InitParticle (Random random, Layer layer, ref Vector2D position, ref Vector2D origin, ref Matrix2D transform, Particle1310728* particle) {
    particle->EmitPosition.X = position.X;
    particle->EmitPosition.Y = position.Y;
    var description = layer.Emitter;
    float u = (float) (random.NextDouble());
    var vx = description.PositionVariance.X * (u * 2 - 1);
    var bx = vx + description.EmitterPosition.X - origin.X;
    float u1 = (float) (random.NextDouble());
    var vy = description.PositionVariance.Y * (u1 * 2 - 1);
    var by = vy + description.EmitterPosition.Y - origin.Y;
    particle->Position.X = transform.A * bx + transform.B * by;
    particle->Position.Y = transform.C * bx + transform.D * by;
    u = 1 - (float) (random.NextDouble()) * 2;
    var angle = MathHelper.ToRadians(description.Angle + description.AngleVariance * u);
    var cos = MathHelper.Cos(angle);
    var sin = MathHelper.Sin(angle);
    particle->Direction.X = transform.A * cos + transform.B * sin;
    particle->Direction.Y = transform.C * cos + transform.D * sin;
    u = 1 - (float) (random.NextDouble()) * 2;
    // Speed scales the transformed unit heading, so matrix scale also affects velocity.
    var speed = description.Speed + description.SpeedVariance * u;
    particle->Direction.X *= speed;
    particle->Direction.Y *= speed;
    particle->LifeTime = description.LifeTime + description.LifeTimeVariance * (float) (random.NextDouble());
    // Reciprocal lifetime shared by the size and rotation rate calculations below.
    var harLifeTime = 1 / particle->LifeTime;
    u = 1 - (float) (random.NextDouble()) * 2;
    particle->SizeX = description.StartSize.X + description.StartSizeVariance.X * u;
    u = 1 - (float) (random.NextDouble()) * 2;
    particle->DeltaSizeX = (description.EndSize.X + description.EndSizeVariance.X * u - particle->SizeX) * harLifeTime;
    u = 1 - (float) (random.NextDouble()) * 2;
    particle->Rotate = description.StartRotate + description.StartRotateVariance * u;
    u = 1 - (float) (random.NextDouble()) * 2;
    particle->DeltaRotate = (description.EndRotate + description.EndRotateVariance * u - particle->Rotate) * harLifeTime;
}

        public LayerUpdater1310904() {
        }
}

    [StructLayout (LayoutKind.Sequential, Pack = 4)]
    public struct Particle1179720 {
        public Vector2D EmitPosition, Position, Direction;
        public float LifeTime, RadialAccel, TangentialAccel, SizeX, DeltaSizeX, ColorA, DeltaColorA;
    };
    /// <summary>
    /// Updater with origin-relative radial and tangential acceleration, alpha fade and size, with
    /// no rotation.
    /// </summary>
    public class LayerUpdater1179768 : LayerUpdater {

        public override int ParticleSize {
            get {
                return Marshal.SizeOf(typeof(Particle1179720));
            }
        }

        /// <summary>
        /// The same removal and emission scheme as the other updaters, for Particle1179720.
        /// </summary>
        public unsafe override void Update (Layer layer, Random random, Vector2D origin, Matrix2D transform, float frameTime) {
    float inSeconds = frameTime * 0.001f;
    fixed (byte* particlesBuffer = layer.ParticlesData) {
        var particles = (Particle1179720*) particlesBuffer;
        {
            for (var i = 0; i < layer.ParticlesCount; i++)
                if (!StepParticle(layer.Emitter, &particles[i], inSeconds)) {
                    layer.ParticlesCount--;
                    particles[i] = particles[layer.ParticlesCount];
                    i--;
                }
        
            var description = layer.Emitter;
            var emittersValues = layer.EmitterContexts;
            var particlesLimit = (uint) description.ParticleLimit;
            if (particlesLimit > layer.Capacity)
                 particlesLimit = layer.Capacity;
            float emissionRate = description.EmissionRate;
            if (emissionRate > 0) {
                for (var i = 0; i < layer.EmittersCount; i++) {
                    var elapsedTime = (emittersValues[i].ElapsedTime += (float) inSeconds);
                    if ((description.Duration == -1) || (elapsedTime <= description.Duration)) {
                        var emitCount = emittersValues[i].EmitCount + inSeconds;
                        while ((emitCount >= emissionRate) && (layer.ParticlesCount < particlesLimit)) {
                            emitCount -= emissionRate;
                            InitParticle(random, layer, ref emittersValues[i].Position, ref origin, ref transform, &particles[layer.ParticlesCount]);
                            // A newly spawned particle is counted only if it outlives its leftover
                            // time, as in the first updater.
                            if (StepParticle(description, &particles[layer.ParticlesCount], emitCount))
                                layer.ParticlesCount++;
                        }
                        if (emitCount >= emissionRate)
                            emitCount %= emissionRate;
                        emittersValues[i].EmitCount = emitCount;
                    }
                }
            }
        }
    }
}
        /// <summary>
        /// Same radial and tangential force model as the first updater, with alpha added and
        /// rotation left out.
        /// </summary>
        protected unsafe bool StepParticle (Emitter description, Particle1179720* particle, float timeInSeconds) {
    particle->LifeTime -= timeInSeconds;
    if (particle->LifeTime >= 0) {
        Vector2D acceleration = Vector2D.Zero;
                    // At exactly the origin the force is skipped for this step, since the zero
                    // position has no direction.
                    if ((particle->Position.X != 0) || (particle->Position.Y != 0)) {
                        Vector2D normal;
                        Vector2D.Normalize (ref particle->Position, out normal);
                        var radial = normal;
                        // This perpendicular has the same orientation as in the first updater, so
                        // TangentialAccel has the same sign convention.
                        var tangaential = new Vector2D (normal.Y, -normal.X);
                        radial.X *= particle->RadialAccel;
                        radial.Y *= particle->RadialAccel;
                        tangaential.X *= particle->TangentialAccel;
                        tangaential.Y *= particle->TangentialAccel;
                        acceleration.X = radial.X + tangaential.X;
                        acceleration.Y = radial.Y + tangaential.Y;
                    }
                    particle->Direction.X += acceleration.X * timeInSeconds;
                    particle->Direction.Y += acceleration.Y * timeInSeconds;
                    particle->Position.X += particle->Direction.X * timeInSeconds;
                    particle->Position.Y += particle->Direction.Y * timeInSeconds;
                    // Alpha and size both change linearly at their spawn-time rates.
                    particle->ColorA += particle->DeltaColorA * timeInSeconds;
                    particle->SizeX += particle->DeltaSizeX * timeInSeconds;
        return true;
    }
    return false;
}
/// <summary>
/// Combines the first updater's speed and acceleration sampling with the alpha sampling of
/// LayerUpdater1441816.
/// </summary>
protected unsafe void InitParticle (Random random, Layer layer, ref Vector2D position, ref Vector2D origin, ref Matrix2D transform, Particle1179720* particle) {
    particle->EmitPosition.X = position.X;
    particle->EmitPosition.Y = position.Y;
    var description = layer.Emitter;
    float u = (float) (random.NextDouble());
    var vx = description.PositionVariance.X * (u * 2 - 1);
    var bx = vx + description.EmitterPosition.X - origin.X;
    float u1 = (float) (random.NextDouble());
    var vy = description.PositionVariance.Y * (u1 * 2 - 1);
    var by = vy + description.EmitterPosition.Y - origin.Y;
    particle->Position.X = transform.A * bx + transform.B * by;
    particle->Position.Y = transform.C * bx + transform.D * by;
    u = 1 - (float) (random.NextDouble()) * 2;
    var angle = MathHelper.ToRadians(description.Angle + description.AngleVariance * u);
    var cos = MathHelper.Cos(angle);
    var sin = MathHelper.Sin(angle);
    particle->Direction.X = transform.A * cos + transform.B * sin;
    particle->Direction.Y = transform.C * cos + transform.D * sin;
    u = 1 - (float) (random.NextDouble()) * 2;
    var speed = description.Speed + description.SpeedVariance * u;
    particle->Direction.X *= speed;
    particle->Direction.Y *= speed;
    u = 1 - (float) (random.NextDouble()) * 2;
        // The accelerations are drawn after speed and before lifetime, so the order of random
        // draws differs from types that skip them.
        particle->RadialAccel = description.RadialAccel + description.RadialAccelVariance * u;
        u = 1 - (float) (random.NextDouble()) * 2;
        particle->TangentialAccel = description.TangentialAccel + description.TangentialAccelVariance * u;
    particle->LifeTime = description.LifeTime + description.LifeTimeVariance * (float) (random.NextDouble());
    // Reciprocal lifetime used for both the alpha and the size rates.
    var harLifeTime = 1 / particle->LifeTime;
    var startColor = description.StartColor;
    var endColor = description.EndColor;
    u = 1 - (float) (random.NextDouble()) * 2;
    particle->ColorA = startColor.A + description.StartColorVariance.A * u;
    u = 1 - (float) (random.NextDouble()) * 2;
    // The alpha fade rate is (end alpha - start alpha) / LifeTime, reaching the end alpha when the
    // particle expires.
    particle->DeltaColorA = (endColor.A + description.EndColorVariance.A * u - particle->ColorA) * harLifeTime;
    u = 1 - (float) (random.NextDouble()) * 2;
    particle->SizeX = description.StartSize.X + description.StartSizeVariance.X * u;
    u = 1 - (float) (random.NextDouble()) * 2;
    particle->DeltaSizeX = (description.EndSize.X + description.EndSizeVariance.X * u - particle->SizeX) * harLifeTime;
}

        public LayerUpdater1179768() {
        }
}

    [StructLayout (LayoutKind.Sequential, Pack = 4)]
    public struct Particle5373960 {
        public Vector2D EmitPosition, Position, Direction;
        public float LifeTime, Rotate, DeltaRotate, SizeX, DeltaSizeX, ColorA, DeltaColorA, Frame, FrameSpeed;
    };
    /// <summary>
    /// Updater with straight-line motion at a sampled speed, alpha fade, rotation, size and frame
    /// animation.
    /// </summary>
    public class LayerUpdater5374008 : LayerUpdater {

        public override int ParticleSize {
            get {
                return Marshal.SizeOf(typeof(Particle5373960));
            }
        }

        /// <summary>
        /// The same removal and emission scheme as the other updaters, for Particle5373960.
        /// </summary>
        public unsafe override void Update (Layer layer, Random random, Vector2D origin, Matrix2D transform, float frameTime) {
    float inSeconds = frameTime * 0.001f;
    fixed (byte* particlesBuffer = layer.ParticlesData) {
        var particles = (Particle5373960*) particlesBuffer;
        {
            for (var i = 0; i < layer.ParticlesCount; i++)
                if (!StepParticle(layer.Emitter, &particles[i], inSeconds)) {
                    layer.ParticlesCount--;
                    particles[i] = particles[layer.ParticlesCount];
                    i--;
                }
        
            var description = layer.Emitter;
            var emittersValues = layer.EmitterContexts;
            var particlesLimit = (uint) description.ParticleLimit;
            if (particlesLimit > layer.Capacity)
                 particlesLimit = layer.Capacity;
            float emissionRate = description.EmissionRate;
            if (emissionRate > 0) {
                for (var i = 0; i < layer.EmittersCount; i++) {
                    var elapsedTime = (emittersValues[i].ElapsedTime += (float) inSeconds);
                    if ((description.Duration == -1) || (elapsedTime <= description.Duration)) {
                        var emitCount = emittersValues[i].EmitCount + inSeconds;
                        // Each whole EmissionRate of accumulated time yields one spawn until the
                        // clamped limit is reached.
                        while ((emitCount >= emissionRate) && (layer.ParticlesCount < particlesLimit)) {
                            emitCount -= emissionRate;
                            InitParticle(random, layer, ref emittersValues[i].Position, ref origin, ref transform, &particles[layer.ParticlesCount]);
                            if (StepParticle(description, &particles[layer.ParticlesCount], emitCount))
                                layer.ParticlesCount++;
                        }
                        if (emitCount >= emissionRate)
                            emitCount %= emissionRate;
                        emittersValues[i].EmitCount = emitCount;
                    }
                }
            }
        }
    }
}
        /// <summary>
        /// Identical stepping to LayerUpdater5636120: zero acceleration, linear alpha, rotation and
        /// size, and Frame advancing by FrameSpeed.
        /// </summary>
        protected unsafe bool StepParticle (Emitter description, Particle5373960* particle, float timeInSeconds) {
    particle->LifeTime -= timeInSeconds;
    if (particle->LifeTime >= 0) {
        Vector2D acceleration = Vector2D.Zero;
                    particle->Direction.X += acceleration.X * timeInSeconds;
                    particle->Direction.Y += acceleration.Y * timeInSeconds;
                    particle->Position.X += particle->Direction.X * timeInSeconds;
                    particle->Position.Y += particle->Direction.Y * timeInSeconds;
                    particle->ColorA += particle->DeltaColorA * timeInSeconds;
                    particle->Rotate += particle->DeltaRotate * timeInSeconds;
                    particle->SizeX += particle->DeltaSizeX * timeInSeconds;
        // Frame is left unbounded here, the same as in LayerUpdater5636120.
        particle->Frame += timeInSeconds * particle->FrameSpeed;
        return true;
    }
    return false;
}
/// <summary>
/// Same as LayerUpdater5636120.InitParticle except that a speed is drawn and applied after the
/// heading, which shifts every later random draw by one.
/// </summary>
protected unsafe void InitParticle (Random random, Layer layer, ref Vector2D position, ref Vector2D origin, ref Matrix2D transform, Particle5373960* particle) {
    particle->EmitPosition.X = position.X;
    particle->EmitPosition.Y = position.Y;
    var description = layer.Emitter;
    float u = (float) (random.NextDouble());
    var vx = description.PositionVariance.X * (u * 2 - 1);
    var bx = vx + description.EmitterPosition.X - origin.X;
    float u1 = (float) (random.NextDouble());
    var vy = description.PositionVariance.Y * (u1 * 2 - 1);
    var by = vy + description.EmitterPosition.Y - origin.Y;
    particle->Position.X = transform.A * bx + transform.B * by;
    particle->Position.Y = transform.C * bx + transform.D * by;
    u = 1 - (float) (random.NextDouble()) * 2;
    var angle = MathHelper.ToRadians(description.Angle + description.AngleVariance * u);
    var cos = MathHelper.Cos(angle);
    var sin = MathHelper.Sin(angle);
    particle->Direction.X = transform.A * cos + transform.B * sin;
    particle->Direction.Y = transform.C * cos + transform.D * sin;
    u = 1 - (float) (random.NextDouble()) * 2;
    // Speed is spread symmetrically by SpeedVariance and multiplies the transformed heading.
    var speed = description.Speed + description.SpeedVariance * u;
    particle->Direction.X *= speed;
    particle->Direction.Y *= speed;
    particle->LifeTime = description.LifeTime + description.LifeTimeVariance * (float) (random.NextDouble());
    // Reciprocal lifetime shared by the alpha, size and rotation rates.
    var harLifeTime = 1 / particle->LifeTime;
    var startColor = description.StartColor;
    var endColor = description.EndColor;
    u = 1 - (float) (random.NextDouble()) * 2;
    particle->ColorA = startColor.A + description.StartColorVariance.A * u;
    u = 1 - (float) (random.NextDouble()) * 2;
    particle->DeltaColorA = (endColor.A + description.EndColorVariance.A * u - particle->ColorA) * harLifeTime;
    u = 1 - (float) (random.NextDouble()) * 2;
    particle->SizeX = description.StartSize.X + description.StartSizeVariance.X * u;
    u = 1 - (float) (random.NextDouble()) * 2;
    particle->DeltaSizeX = (description.EndSize.X + description.EndSizeVariance.X * u - particle->SizeX) * harLifeTime;
    u = 1 - (float) (random.NextDouble()) * 2;
    particle->Rotate = description.StartRotate + description.StartRotateVariance * u;
    u = 1 - (float) (random.NextDouble()) * 2;
    particle->DeltaRotate = (description.EndRotate + description.EndRotateVariance * u - particle->Rotate) * harLifeTime;
    u = 1 - (float) (random.NextDouble()) * 2;
    particle->Frame = description.StartFrame + description.StartFrameVariance * u;
    u = 1 - (float) (random.NextDouble()) * 2;
    // FrameSpeed is the final random draw and, as in LayerUpdater5636120, does not depend on
    // LifeTime.
    particle->FrameSpeed = description.FrameSpeed + description.FrameSpeedVariance * u;
}

        public LayerUpdater5374008() {
        }
}
}
