//Layer Updaters
namespace Evtero.Particles.Emotion
{
    /// <summary>
    /// Particles get radial, tangential and gravity acceleration, and their alpha and width (SizeX)
    /// change linearly over their life. Update first ages and compacts the live particles, then
    /// spawns new ones through InitParticle and StepParticle.
    /// </summary>
    public class LayerUpdater1179896 : LayerUpdater
    {
        /// <summary>
        /// Returns the size in bytes of one Particle1179720 as reported by Marshal.SizeOf. Update
        /// reads layer.ParticlesData as an array of that struct.
        /// </summary>
        public override int ParticleSize
        {
            get
            {
                return System.Runtime.InteropServices.Marshal.SizeOf(typeof(Particle1179720));
            }
        }

        public override unsafe void Update(Layer layer, System.Random random, Vector2D origin, Matrix2D transform, float frameTime)
        {
            // frameTime is scaled by 0.001, so it is taken as milliseconds: a 16 ms frame becomes
            // 0.016 s. Every lifetime, interval and velocity below is in seconds.
            float frameTimeInSeconds = frameTime * 0.001f;

            // Pinning the managed byte array stops the garbage collector from moving it while raw
            // pointers into it are in use. All particle reads and writes happen inside this block.
            fixed (byte* pParticlesData = layer.ParticlesData)
            {
                Particle1179720* pLayerParticles = (Particle1179720*) pParticlesData;

                // update particles
                for (int i = 0; i < layer.ParticlesCount; ++i)
                {
                    // A dead particle is removed by copying the last live particle into its slot
                    // and shrinking the count. Live particles stay packed in [0, ParticlesCount),
                    // but their order changes. The --i makes the loop check slot i again, since it
                    // now holds the moved particle. If the dead particle was the last one, it is
                    // copied onto itself and the loop ends.
                    if (!StepParticle(layer.Emitter, pLayerParticles + i, frameTimeInSeconds))
                    {
                        --layer.ParticlesCount;
                        *(pLayerParticles + i) = *(pLayerParticles + layer.ParticlesCount);
                        --i;
                    }
                }

                // generate new particles
                Emitter emitterDesc = layer.Emitter;
                // Each EmitterContext keeps its own ElapsedTime, EmitCount carry-over and
                // Position, while all of them share the one Emitter description. Only the first
                // EmittersCount entries are visited.
                EmitterContext[] emitters = layer.EmitterContexts;
                // The cap is clamped to the layer's Capacity so the spawn loop never writes past
                // that many slots. A negative ParticleLimit wraps to a large unsigned value and is
                // clamped the same way.
                uint particleLimit = (uint)emitterDesc.ParticleLimit;

                if (particleLimit > layer.Capacity)
                    particleLimit = layer.Capacity;

                // EmissionRate is used as the time in seconds between spawns, not as a count per
                // second: each spawn consumes emitRate from the accumulated time. A value of 0.02
                // gives about 50 particles per second per emitter.
                float emitRate = emitterDesc.EmissionRate;

                // Emission only runs with a positive interval; with 0 or less, nothing is spawned
                // this frame.
                if(emitRate > 0.0f)
                    for (int i = 0; i < layer.EmittersCount; ++i)
                    {
                        // ElapsedTime advances on every frame, including frames after Duration has
                        // passed.
                        float elapsedTime = (emitters[i].ElapsedTime += frameTimeInSeconds);

                        // A Duration of -1 means the emitter never stops. Otherwise it spawns only
                        // while its elapsed time is at most Duration, so with Duration 2 spawning
                        // ends once 2 s have accumulated. After that, EmitCount is no longer
                        // touched.
                        if (emitterDesc.Duration == -1.0f || elapsedTime <= emitterDesc.Duration)
                        {
                            // The remainder carried over from the previous frame is added so that
                            // fractional intervals are not lost. With a rate of 0.01, a carry of
                            // 0.004 plus a 0.025 s frame gives 0.029: enough for two spawns, with
                            // 0.009 left.
                            float emitCount = emitters[i].EmitCount + frameTimeInSeconds;

                            // Spawning also stops when the live count reaches the clamped limit;
                            // any unspent time stays in emitCount.
                            while (emitCount >= emitRate && layer.ParticlesCount < particleLimit)
                            {
                                emitCount -= emitRate;

                                // The new particle is written straight into the first free slot
                                // (index ParticlesCount), but it is not counted until StepParticle
                                // accepts it.
                                InitParticle(random, layer, ref emitters[i].Position, ref origin, ref transform, pLayerParticles + layer.ParticlesCount);

                                // After the subtraction, emitCount is the part of the frame left
                                // after this particle's spawn point, and the particle is aged by
                                // that much. In the example above, the first spawn is stepped by
                                // 0.019 s and the second by 0.009 s. A particle whose life is
                                // shorter than its step is never counted, and the next spawn
                                // reuses its slot.
                                if (StepParticle(emitterDesc, pLayerParticles + layer.ParticlesCount, emitCount))
                                    ++layer.ParticlesCount;
                            }
                            // This only fires when the loop stopped at the particle limit. The
                            // backlog is cut to less than one interval so a full layer does not
                            // save up a burst: 0.035 with a rate of 0.01 becomes 0.005.
                            if (emitCount >= emitRate)
                                emitCount %= emitRate;

                            // The remainder is stored back into the array element so the next
                            // frame continues from it.
                            emitters[i].EmitCount = emitCount;
                        }
                    }
            }
        }

        /// <summary>
        /// Ages one particle by timeInSeconds and returns false once its LifeTime drops below zero;
        /// in that case the other fields are left as they were. A LifeTime of exactly 0 still
        /// counts as alive. Update calls this both for the per-frame step and for the partial first
        /// step of new particles.
        /// </summary>
        protected unsafe bool StepParticle(Emitter description, Particle1179720* particle, float timeInSeconds)
        {
            particle->LifeTime -= timeInSeconds;
            if (particle->LifeTime >= 0)
            {

                Vector2D accel = Vector2D.Zero; // overall acceleration
                
                // Position is a local offset (EmitPosition is stored separately), so the radial
                // direction runs from that local zero point through the particle. At exactly zero
                // there is nothing to normalize, and only gravity applies.
                if (particle->Position.X != 0 || particle->Position.Y != 0)
                {
                    Vector2D radialDir;
                    Vector2D.Normalize(ref particle->Position, out radialDir);

                    // (y, -x) is the radial unit vector turned a quarter turn: radial (1, 0) gives
                    // tangent (0, -1). A positive TangentialAccel therefore always pushes
                    // particles around the zero point in the same sense.
                    Vector2D tangDir = new Vector2D(radialDir.Y, -radialDir.X);

                    // A positive RadialAccel pushes outward along the radial direction; a negative
                    // one pulls inward.
                    radialDir.X *= particle->RadialAccel;
                    radialDir.Y *= particle->RadialAccel;
                    tangDir.X   *= particle->TangentialAccel;
                    tangDir.Y   *= particle->TangentialAccel;

                    accel.X = radialDir.X + tangDir.X;
                    accel.Y = radialDir.Y + tangDir.Y;
                }

                // Gravity comes from the shared Emitter and is added on top of this particle's own
                // radial and tangential terms.
                accel.X += description.Gravity.X;
                accel.Y += description.Gravity.Y;

                // Velocity is updated before position, so the position step already uses the new
                // velocity. Direction is a velocity whose length starts as the speed chosen in
                // InitParticle.
                particle->Direction.X += accel.X * timeInSeconds;
                particle->Direction.Y += accel.Y * timeInSeconds;

                particle->Position.X += particle->Direction.X * timeInSeconds;
                particle->Position.Y += particle->Direction.Y * timeInSeconds;

                // Alpha and width change by their per-second deltas, which InitParticle set so
                // that each reaches its end value as LifeTime reaches 0.
                particle->ColorA += particle->DeltaColorA * timeInSeconds;

                particle->SizeX += particle->DeltaSizeX * timeInSeconds;

                return true;
            }
            else
                return false;

        }

        /// <summary>
        /// Fills one particle slot with randomized start values taken from the shared Emitter,
        /// drawing every random number from the caller's Random.
        /// </summary>
        protected unsafe void InitParticle(System.Random random, Layer layer, ref Vector2D position, ref Vector2D origin, ref Matrix2D transform, Particle1179720* particle)
        {
            // The context's position is only copied into EmitPosition; it is not mixed into the
            // Position computed below.
            particle->EmitPosition.X = position.X;
            particle->EmitPosition.Y = position.Y;

            Emitter description = layer.Emitter;

            // rand*2 - 1 maps NextDouble's [0, 1) to [-1, 1), so a PositionVariance.X of 5 places
            // the start up to 5 units either side of EmitterPosition.X.
            float rand = (float)random.NextDouble();
            float randPosition = description.PositionVariance.X * (rand*2 - 1);
            // Subtracting origin turns the emitter position into an offset from the origin passed
            // to Update, before the transform is applied.
            float matX = randPosition + description.EmitterPosition.X - origin.X;

            rand = (float)random.NextDouble();
            randPosition = description.PositionVariance.Y * (rand*2 - 1);
            float matY = randPosition + description.EmitterPosition.Y - origin.Y;

            // Only the four entries A, B, C and D of the matrix are used. The offset can be
            // rotated, scaled or skewed, but it is not translated.
            particle->Position.X = transform.A * matX + transform.B * matY;
            particle->Position.Y = transform.C * matX + transform.D * matY;

            // 1 - 2*NextDouble gives a value in (-1, 1]; this symmetric factor is used for every
            // variance from here on except lifetime.
            rand = 1f - (float)random.NextDouble()*2.0f;
            // Angle and AngleVariance are in degrees: an Angle of 90 with a variance of 15 picks a
            // heading between 75 and 105 degrees before conversion to radians.
            float newAngle = Evtero.Utils.MathHelper.ToRadians(description.Angle + description.AngleVariance*rand);
            float cosinus = Evtero.Utils.MathHelper.Cos(newAngle);
            float sinus = Evtero.Utils.MathHelper.Sin(newAngle);

            // The unit heading goes through the same 2x2 transform as the position, so emission
            // directions turn with the layer. It is then scaled by the randomized speed.
            particle->Direction.X = transform.A * cosinus + transform.B * sinus;
            particle->Direction.Y = transform.C * cosinus + transform.D * sinus;
            
            rand = 1f - (float)random.NextDouble()*2.0f;
            float newSpeed = description.Speed + description.SpeedVariance*rand;
            particle->Direction.X *= newSpeed;
            particle->Direction.Y *= newSpeed;

            rand = 1f - (float)random.NextDouble()*2.0f;
            // Radial and tangential accelerations are fixed per particle here, and StepParticle
            // applies them on every step.
            particle->RadialAccel = description.RadialAccel + description.RadialAccelVariance*rand;
            rand = 1f - (float)random.NextDouble()*2.0f;
            particle->TangentialAccel = description.TangentialAccel + description.TangentialAccelVariance*rand;

            // Lifetime variance is one-sided, because NextDouble in [0, 1) can only add: a
            // LifeTime of 2 with a variance of 1 gives from 2 up to just under 3 seconds.
            particle->LifeTime = description.LifeTime + description.LifeTimeVariance * (float)random.NextDouble();
            // Every delta is (end - start) / life, so the linear change completes exactly over the
            // lifetime. For example, alpha going from 1 to 0 over 2 s gives a DeltaColorA of -0.5
            // per second.
            float inverseLife = 1.0f / particle->LifeTime;

            // Only the alpha channel of these colors is used by this updater.
            var col0 = description.StartColor;
            var col1 = description.EndColor;

            rand = 1f - (float)random.NextDouble()*2.0f;
            particle->ColorA = col0.A + description.StartColorVariance.A*rand;
            rand = 1f - (float)random.NextDouble()*2.0f;
            // The end value gets its own random draw, so start and end alpha vary independently.
            particle->DeltaColorA =  (col1.A + description.EndColorVariance.A*rand - particle->ColorA)*inverseLife;
        
            rand = 1f - (float)random.NextDouble()*2.0f;
            // Only the X component of the size vectors is read; there is no Y size here.
            particle->SizeX = description.StartSize.X + description.StartSizeVariance.X*rand;
            rand = 1f - (float)random.NextDouble()*2.0f;
            particle->DeltaSizeX = (description.EndSize.X + description.EndSizeVariance.X*rand - particle->SizeX)*inverseLife;
        }
    }

    /// <summary>
    /// Particles move in straight lines at their spawn velocity while their red, green and blue
    /// channels and width change linearly. The spawn-and-compact cycle is the same as in
    /// LayerUpdater1179896, here over Particle1163272.
    /// </summary>
    public class LayerUpdater1163320 : LayerUpdater
    {
        /// <summary>
        /// Marshaled byte size of Particle1163272, the struct this class reads layer.ParticlesData
        /// as.
        /// </summary>
        public override int ParticleSize
        {
            get
            {
                return System.Runtime.InteropServices.Marshal.SizeOf(typeof(Particle1163272));
            }
        }

        public override unsafe void Update(Layer layer, System.Random random, Vector2D origin, Matrix2D transform, float frameTime)
        {
            // Converts the millisecond frame time to seconds, the unit of every rate and lifetime
            // in this class.
            float frameTimeInSeconds = frameTime * 0.001f;

            fixed (byte* pParticlesData = layer.ParticlesData)
            {
                // The typed pointer is only valid while the fixed block keeps the array pinned.
                Particle1163272* pLayerParticles = (Particle1163272*) pParticlesData;

                // update particles
                for (int i = 0; i < layer.ParticlesCount; ++i)
                {
                    // Swap-remove: the last live particle fills the dead particle's slot, and that
                    // slot is examined again.
                    if (!StepParticle(layer.Emitter, pLayerParticles + i, frameTimeInSeconds))
                    {
                        --layer.ParticlesCount;
                        *(pLayerParticles + i) = *(pLayerParticles + layer.ParticlesCount);
                        --i;
                    }
                }

                // generate new particles
                Emitter emitterDesc = layer.Emitter;
                EmitterContext[] emitters = layer.EmitterContexts;
                uint particleLimit = (uint)emitterDesc.ParticleLimit;

                // Keeps writes at index ParticlesCount inside the layer's Capacity.
                if (particleLimit > layer.Capacity)
                    particleLimit = layer.Capacity;

                float emitRate = emitterDesc.EmissionRate;

                if(emitRate > 0.0f)
                    for (int i = 0; i < layer.EmittersCount; ++i)
                    {
                        float elapsedTime = (emitters[i].ElapsedTime += frameTimeInSeconds);

                        // Emission is unlimited when Duration is -1; otherwise it ends after
                        // Duration seconds of accumulated elapsed time.
                        if (emitterDesc.Duration == -1.0f || elapsedTime <= emitterDesc.Duration)
                        {
                            float emitCount = emitters[i].EmitCount + frameTimeInSeconds;

                            // Each pass spends one interval of accumulated time. For example, 0.05
                            // s of accumulated time with a rate of 0.02 gives two spawns and
                            // leaves 0.01 s.
                            while (emitCount >= emitRate && layer.ParticlesCount < particleLimit)
                            {
                                emitCount -= emitRate;

                                InitParticle(random, layer, ref emitters[i].Position, ref origin, ref transform, pLayerParticles + layer.ParticlesCount);

                                // A new particle is aged by the rest of the frame after its spawn
                                // point. If that kills it, it is left uncounted and its slot is
                                // overwritten.
                                if (StepParticle(emitterDesc, pLayerParticles + layer.ParticlesCount, emitCount))
                                    ++layer.ParticlesCount;
                            }
                            // Caps the stored backlog below one interval when the limit blocked
                            // further spawns.
                            if (emitCount >= emitRate)
                                emitCount %= emitRate;

                            emitters[i].EmitCount = emitCount;
                        }
                    }
            }
        }

        protected unsafe bool StepParticle(Emitter description, Particle1163272* particle, float timeInSeconds)
        {
            // The life check comes first; an expired particle is reported dead without being moved
            // or recolored.
            particle->LifeTime -= timeInSeconds;
            if (particle->LifeTime >= 0)
            {

                // accel stays zero because this class has no gravity or radial terms, so the
                // velocity update leaves Direction unchanged.
                Vector2D accel = Vector2D.Zero; // overall acceleration

                particle->Direction.X += accel.X * timeInSeconds;
                particle->Direction.Y += accel.Y * timeInSeconds;

                particle->Position.X += particle->Direction.X * timeInSeconds;
                particle->Position.Y += particle->Direction.Y * timeInSeconds;

                // Each color channel changes independently by its own per-second delta.
                particle->ColorR += particle->DeltaColorR * timeInSeconds;
                particle->ColorG += particle->DeltaColorG * timeInSeconds;
                particle->ColorB += particle->DeltaColorB * timeInSeconds;

                particle->SizeX += particle->DeltaSizeX * timeInSeconds;

                return true;
            }
            else
                return false;

        }

        /// <summary>
        /// Same placement and heading logic as the other InitParticle methods, but with no radial
        /// or tangential acceleration and with all three color channels randomized.
        /// </summary>
        protected unsafe void InitParticle(System.Random random, Layer layer, ref Vector2D position, ref Vector2D origin, ref Matrix2D transform, Particle1163272* particle)
        {
            particle->EmitPosition.X = position.X;
            particle->EmitPosition.Y = position.Y;

            Emitter description = layer.Emitter;

            // Two separate draws, one per axis, so X and Y scatter independently within
            // PositionVariance.
            float rand = (float)random.NextDouble();
            float randPosition = description.PositionVariance.X * (rand*2 - 1);
            float matX = randPosition + description.EmitterPosition.X - origin.X;

            rand = (float)random.NextDouble();
            randPosition = description.PositionVariance.Y * (rand*2 - 1);
            float matY = randPosition + description.EmitterPosition.Y - origin.Y;

            particle->Position.X = transform.A * matX + transform.B * matY;
            particle->Position.Y = transform.C * matX + transform.D * matY;

            rand = 1f - (float)random.NextDouble()*2.0f;
            float newAngle = Evtero.Utils.MathHelper.ToRadians(description.Angle + description.AngleVariance*rand);
            float cosinus = Evtero.Utils.MathHelper.Cos(newAngle);
            float sinus = Evtero.Utils.MathHelper.Sin(newAngle);

            // The transformed unit heading times the chosen speed becomes the particle's constant
            // velocity.
            particle->Direction.X = transform.A * cosinus + transform.B * sinus;
            particle->Direction.Y = transform.C * cosinus + transform.D * sinus;
            
            rand = 1f - (float)random.NextDouble()*2.0f;
            float newSpeed = description.Speed + description.SpeedVariance*rand;
            particle->Direction.X *= newSpeed;
            particle->Direction.Y *= newSpeed;

            // The random lifetime ranges from LifeTime up to LifeTime + LifeTimeVariance; the
            // variance is never subtracted.
            particle->LifeTime = description.LifeTime + description.LifeTimeVariance * (float)random.NextDouble();
            float inverseLife = 1.0f / particle->LifeTime;

            var col0 = description.StartColor;
            var col1 = description.EndColor;

            // R, G and B each draw a start and an end value, six draws in all. For example, R
            // going from 1 to 0.2 over 4 s gives a DeltaColorR of -0.2 per second.
            rand = 1f - (float)random.NextDouble()*2.0f;
            particle->ColorR = col0.R + description.StartColorVariance.R*rand;
            rand = 1f - (float)random.NextDouble()*2.0f;
            particle->DeltaColorR = (col1.R + description.EndColorVariance.R*rand - particle->ColorR)*inverseLife;
        
            rand = 1f - (float)random.NextDouble()*2.0f;
            particle->ColorG = col0.G + description.StartColorVariance.G*rand;
            rand = 1f - (float)random.NextDouble()*2.0f;
            particle->DeltaColorG = (col1.G + description.EndColorVariance.G*rand - particle->ColorG)*inverseLife;
        
            rand = 1f - (float)random.NextDouble()*2.0f;
            particle->ColorB = col0.B + description.StartColorVariance.B*rand;
            rand = 1f - (float)random.NextDouble()*2.0f;
            particle->DeltaColorB = (col1.B + description.EndColorVariance.B*rand - particle->ColorB)*inverseLife;
        
            // Width uses the same start/end scheme; Y size is ignored.
            rand = 1f - (float)random.NextDouble()*2.0f;
            particle->SizeX = description.StartSize.X + description.StartSizeVariance.X*rand;
            rand = 1f - (float)random.NextDouble()*2.0f;
            particle->DeltaSizeX = (description.EndSize.X + description.EndSizeVariance.X*rand-particle->SizeX)*inverseLife;
        }
    }

    /// <summary>
    /// Particles fall under the Emitter's Gravity while their alpha, rotation and width change
    /// linearly; there are no radial or tangential terms. The update and spawn cycle otherwise
    /// matches the classes above.
    /// </summary>
    public class LayerUpdater1441976 : LayerUpdater
    {
        /// <summary>
        /// Marshaled byte size of Particle1441800, the element type of the pinned buffer.
        /// </summary>
        public override int ParticleSize
        {
            get
            {
                return System.Runtime.InteropServices.Marshal.SizeOf(typeof(Particle1441800));
            }
        }

        public override unsafe void Update(Layer layer, System.Random random, Vector2D origin, Matrix2D transform, float frameTime)
        {
            // Converts milliseconds to seconds.
            float frameTimeInSeconds = frameTime * 0.001f;

            fixed (byte* pParticlesData = layer.ParticlesData)
            {
                Particle1441800* pLayerParticles = (Particle1441800*) pParticlesData;

                // update particles
                for (int i = 0; i < layer.ParticlesCount; ++i)
                {
                    // A particle that expires is replaced by the last live one, and the index is
                    // rechecked.
                    if (!StepParticle(layer.Emitter, pLayerParticles + i, frameTimeInSeconds))
                    {
                        --layer.ParticlesCount;
                        *(pLayerParticles + i) = *(pLayerParticles + layer.ParticlesCount);
                        --i;
                    }
                }

                // generate new particles
                Emitter emitterDesc = layer.Emitter;
                EmitterContext[] emitters = layer.EmitterContexts;
                uint particleLimit = (uint)emitterDesc.ParticleLimit;

                if (particleLimit > layer.Capacity)
                    particleLimit = layer.Capacity;

                float emitRate = emitterDesc.EmissionRate;

                if(emitRate > 0.0f)
                    for (int i = 0; i < layer.EmittersCount; ++i)
                    {
                        float elapsedTime = (emitters[i].ElapsedTime += frameTimeInSeconds);

                        // Once elapsed time exceeds a limited Duration, this emitter stops
                        // spawning, and its EmitCount keeps the last stored value.
                        if (emitterDesc.Duration == -1.0f || elapsedTime <= emitterDesc.Duration)
                        {
                            float emitCount = emitters[i].EmitCount + frameTimeInSeconds;

                            while (emitCount >= emitRate && layer.ParticlesCount < particleLimit)
                            {
                                emitCount -= emitRate;

                                InitParticle(random, layer, ref emitters[i].Position, ref origin, ref transform, pLayerParticles + layer.ParticlesCount);

                                // Sub-frame aging: earlier spawns in the loop get a longer first
                                // step than later ones.
                                if (StepParticle(emitterDesc, pLayerParticles + layer.ParticlesCount, emitCount))
                                    ++layer.ParticlesCount;
                            }
                            // Only reached when the particle limit stopped the loop; it drops
                            // whole intervals from the backlog.
                            if (emitCount >= emitRate)
                                emitCount %= emitRate;

                            emitters[i].EmitCount = emitCount;
                        }
                    }
            }
        }

        /// <summary>
        /// Applies gravity only, then moves the particle and advances its alpha, rotation and
        /// width.
        /// </summary>
        protected unsafe bool StepParticle(Emitter description, Particle1441800* particle, float timeInSeconds)
        {
            particle->LifeTime -= timeInSeconds;
            if (particle->LifeTime >= 0)
            {

                Vector2D accel = Vector2D.Zero; // overall acceleration

                // Gravity is the only acceleration, so every particle in the layer bends the same
                // way.
                accel.X += description.Gravity.X;
                accel.Y += description.Gravity.Y;

                particle->Direction.X += accel.X * timeInSeconds;
                particle->Direction.Y += accel.Y * timeInSeconds;

                particle->Position.X += particle->Direction.X * timeInSeconds;
                particle->Position.Y += particle->Direction.Y * timeInSeconds;

                particle->ColorA += particle->DeltaColorA * timeInSeconds;

                // Rotate changes at a constant rate chosen so that it reaches the randomized end
                // rotation when the particle dies.
                particle->Rotate += particle->DeltaRotate * timeInSeconds;

                particle->SizeX += particle->DeltaSizeX * timeInSeconds;

                return true;
            }
            else
                return false;

        }

        /// <summary>
        /// Adds a random start rotation and end rotation on top of the position, heading, speed,
        /// lifetime, alpha and width setup used by the other updaters.
        /// </summary>
        protected unsafe void InitParticle(System.Random random, Layer layer, ref Vector2D position, ref Vector2D origin, ref Matrix2D transform, Particle1441800* particle)
        {
            particle->EmitPosition.X = position.X;
            particle->EmitPosition.Y = position.Y;

            Emitter description = layer.Emitter;

            float rand = (float)random.NextDouble();
            float randPosition = description.PositionVariance.X * (rand*2 - 1);
            float matX = randPosition + description.EmitterPosition.X - origin.X;

            rand = (float)random.NextDouble();
            randPosition = description.PositionVariance.Y * (rand*2 - 1);
            float matY = randPosition + description.EmitterPosition.Y - origin.Y;

            particle->Position.X = transform.A * matX + transform.B * matY;
            particle->Position.Y = transform.C * matX + transform.D * matY;

            rand = 1f - (float)random.NextDouble()*2.0f;
            float newAngle = Evtero.Utils.MathHelper.ToRadians(description.Angle + description.AngleVariance*rand);
            float cosinus = Evtero.Utils.MathHelper.Cos(newAngle);
            float sinus = Evtero.Utils.MathHelper.Sin(newAngle);

            particle->Direction.X = transform.A * cosinus + transform.B * sinus;
            particle->Direction.Y = transform.C * cosinus + transform.D * sinus;
            
            rand = 1f - (float)random.NextDouble()*2.0f;
            float newSpeed = description.Speed + description.SpeedVariance*rand;
            particle->Direction.X *= newSpeed;
            particle->Direction.Y *= newSpeed;

            particle->LifeTime = description.LifeTime + description.LifeTimeVariance * (float)random.NextDouble();
            // Shared by all three deltas below, so alpha, width and rotation all finish together
            // at the end of life.
            float inverseLife = 1.0f / particle->LifeTime;

            var col0 = description.StartColor;
            var col1 = description.EndColor;

            rand = 1f - (float)random.NextDouble()*2.0f;
            particle->ColorA = col0.A + description.StartColorVariance.A*rand;
            rand = 1f - (float)random.NextDouble()*2.0f;
            particle->DeltaColorA = (col1.A + description.EndColorVariance.A*rand - particle->ColorA)*inverseLife;
        
            rand = 1f - (float)random.NextDouble()*2.0f;
            particle->SizeX = description.StartSize.X + description.StartSizeVariance.X*rand;
            rand = 1f - (float)random.NextDouble()*2.0f;
            particle->DeltaSizeX = (description.EndSize.X + description.EndSizeVariance.X*rand - particle->SizeX)*inverseLife;

            // For example, a StartRotate of 0 and an EndRotate of 360 over 3 s give a DeltaRotate
            // of 120 units per second, in whatever unit StartRotate uses.
            rand = 1f - (float)random.NextDouble()*2.0f;
            particle->Rotate = description.StartRotate + description.StartRotateVariance*rand;
            rand = 1f - (float)random.NextDouble()*2.0f;
            particle->DeltaRotate = (description.EndRotate + description.EndRotateVariance*rand - particle->Rotate)*inverseLife;
        }
    }

    /// <summary>
    /// Particles keep their spawn velocity, with no acceleration, while alpha, rotation and width
    /// change linearly and a Frame value advances at a per-particle speed.
    /// </summary>
    public class LayerUpdater5636152 : LayerUpdater
    {
        /// <summary>
        /// Marshaled byte size of Particle5636104.
        /// </summary>
        public override int ParticleSize
        {
            get
            {
                return System.Runtime.InteropServices.Marshal.SizeOf(typeof(Particle5636104));
            }
        }

        public override unsafe void Update(Layer layer, System.Random random, Vector2D origin, Matrix2D transform, float frameTime)
        {
            // Converts milliseconds to seconds.
            float frameTimeInSeconds = frameTime * 0.001f;

            fixed (byte* pParticlesData = layer.ParticlesData)
            {
                Particle5636104* pLayerParticles = (Particle5636104*) pParticlesData;

                // update particles
                for (int i = 0; i < layer.ParticlesCount; ++i)
                {
                    // Dead particles are swapped out with the last live one, keeping the live
                    // range packed.
                    if (!StepParticle(layer.Emitter, pLayerParticles + i, frameTimeInSeconds))
                    {
                        --layer.ParticlesCount;
                        *(pLayerParticles + i) = *(pLayerParticles + layer.ParticlesCount);
                        --i;
                    }
                }

                // generate new particles
                Emitter emitterDesc = layer.Emitter;
                EmitterContext[] emitters = layer.EmitterContexts;
                uint particleLimit = (uint)emitterDesc.ParticleLimit;

                if (particleLimit > layer.Capacity)
                    particleLimit = layer.Capacity;

                float emitRate = emitterDesc.EmissionRate;

                if(emitRate > 0.0f)
                    for (int i = 0; i < layer.EmittersCount; ++i)
                    {
                        float elapsedTime = (emitters[i].ElapsedTime += frameTimeInSeconds);

                        if (emitterDesc.Duration == -1.0f || elapsedTime <= emitterDesc.Duration)
                        {
                            float emitCount = emitters[i].EmitCount + frameTimeInSeconds;

                            // Stops when the accumulated time runs out or the layer is full.
                            while (emitCount >= emitRate && layer.ParticlesCount < particleLimit)
                            {
                                emitCount -= emitRate;

                                InitParticle(random, layer, ref emitters[i].Position, ref origin, ref transform, pLayerParticles + layer.ParticlesCount);

                                // The new particle is counted only if it survives its catch-up
                                // step.
                                if (StepParticle(emitterDesc, pLayerParticles + layer.ParticlesCount, emitCount))
                                    ++layer.ParticlesCount;
                            }
                            if (emitCount >= emitRate)
                                emitCount %= emitRate;

                            emitters[i].EmitCount = emitCount;
                        }
                    }
            }
        }

        /// <summary>
        /// Moves the particle in a straight line and advances its alpha, rotation, width and frame.
        /// </summary>
        protected unsafe bool StepParticle(Emitter description, Particle5636104* particle, float timeInSeconds)
        {
            particle->LifeTime -= timeInSeconds;
            if (particle->LifeTime >= 0)
            {

                Vector2D accel = Vector2D.Zero; // overall acceleration

                particle->Direction.X += accel.X * timeInSeconds;
                particle->Direction.Y += accel.Y * timeInSeconds;

                particle->Position.X += particle->Direction.X * timeInSeconds;
                particle->Position.Y += particle->Direction.Y * timeInSeconds;

                particle->ColorA += particle->DeltaColorA * timeInSeconds;

                particle->Rotate += particle->DeltaRotate * timeInSeconds;

                particle->SizeX += particle->DeltaSizeX * timeInSeconds;
                // Frame grows by FrameSpeed per second, with no wrap or clamp in this method: a
                // FrameSpeed of 12 over 0.5 s adds 6.
                particle->Frame += timeInSeconds * particle->FrameSpeed;

                return true;
            }
            else
                return false;

        }

        /// <summary>
        /// Sets up everything the other updaters do, apart from acceleration and RGB, and adds a
        /// start frame and a frame speed.
        /// </summary>
        protected unsafe void InitParticle(System.Random random, Layer layer, ref Vector2D position, ref Vector2D origin, ref Matrix2D transform, Particle5636104* particle)
        {
            particle->EmitPosition.X = position.X;
            particle->EmitPosition.Y = position.Y;

            Emitter description = layer.Emitter;

            float rand = (float)random.NextDouble();
            float randPosition = description.PositionVariance.X * (rand*2 - 1);
            float matX = randPosition + description.EmitterPosition.X - origin.X;

            rand = (float)random.NextDouble();
            randPosition = description.PositionVariance.Y * (rand*2 - 1);
            float matY = randPosition + description.EmitterPosition.Y - origin.Y;

            particle->Position.X = transform.A * matX + transform.B * matY;
            particle->Position.Y = transform.C * matX + transform.D * matY;

            rand = 1f - (float)random.NextDouble()*2.0f;
            float newAngle = Evtero.Utils.MathHelper.ToRadians(description.Angle + description.AngleVariance*rand);
            float cosinus = Evtero.Utils.MathHelper.Cos(newAngle);
            float sinus = Evtero.Utils.MathHelper.Sin(newAngle);

            particle->Direction.X = transform.A * cosinus + transform.B * sinus;
            particle->Direction.Y = transform.C * cosinus + transform.D * sinus;
            
            rand = 1f - (float)random.NextDouble()*2.0f;
            float newSpeed = description.Speed + description.SpeedVariance*rand;
            particle->Direction.X *= newSpeed;
            particle->Direction.Y *= newSpeed;

            // The lifetime is only extended by its variance, never shortened.
            particle->LifeTime = description.LifeTime + description.LifeTimeVariance * (float)random.NextDouble();
            float inverseLife = 1.0f / particle->LifeTime;

            var col0 = description.StartColor;
            var col1 = description.EndColor;

            rand = 1f - (float)random.NextDouble()*2.0f;
            particle->ColorA = col0.A + description.StartColorVariance.A*rand;
            rand = 1f - (float)random.NextDouble()*2.0f;
            particle->DeltaColorA = (col1.A + description.EndColorVariance.A*rand - particle->ColorA)*inverseLife;
        
            rand = 1f - (float)random.NextDouble()*2.0f;
            particle->SizeX = description.StartSize.X + description.StartSizeVariance.X*rand;
            rand = 1f - (float)random.NextDouble()*2.0f;
            particle->DeltaSizeX = (description.EndSize.X + description.EndSizeVariance.X*rand - particle->SizeX)*inverseLife;

            // Start and end rotation are drawn separately, and the delta spreads the difference
            // over the lifetime.
            rand = 1f - (float)random.NextDouble()*2.0f;
            particle->Rotate = description.StartRotate + description.StartRotateVariance*rand;
            rand = 1f - (float)random.NextDouble()*2.0f;
            particle->DeltaRotate = (description.EndRotate + description.EndRotateVariance*rand - particle->Rotate)*inverseLife;

            // Frame is a start value plus a constant rate, not a start/end pair, so it does not
            // use inverseLife.
            rand = 1f - (float)random.NextDouble()*2.0f;
            particle->Frame = description.StartFrame + description.StartFrameVariance*rand;
            rand = 1f - (float)random.NextDouble()*2.0f;
            particle->FrameSpeed = description.FrameSpeed + description.FrameSpeedVariance*rand;
        }
    }

    /// <summary>
    /// Particles fall under gravity while their alpha and width change linearly and their Frame
    /// advances; there is no rotation.
    /// </summary>
    public class LayerUpdater5374136 : LayerUpdater
    {
        /// <summary>
        /// Marshaled byte size of Particle5373960.
        /// </summary>
        public override int ParticleSize
        {
            get
            {
                return System.Runtime.InteropServices.Marshal.SizeOf(typeof(Particle5373960));
            }
        }

        public override unsafe void Update(Layer layer, System.Random random, Vector2D origin, Matrix2D transform, float frameTime)
        {
            // Converts milliseconds to seconds.
            float frameTimeInSeconds = frameTime * 0.001f;

            fixed (byte* pParticlesData = layer.ParticlesData)
            {
                Particle5373960* pLayerParticles = (Particle5373960*) pParticlesData;

                // update particles
                for (int i = 0; i < layer.ParticlesCount; ++i)
                {
                    // Expired particles are removed by moving the last live one into their slot.
                    if (!StepParticle(layer.Emitter, pLayerParticles + i, frameTimeInSeconds))
                    {
                        --layer.ParticlesCount;
                        *(pLayerParticles + i) = *(pLayerParticles + layer.ParticlesCount);
                        --i;
                    }
                }

                // generate new particles
                Emitter emitterDesc = layer.Emitter;
                EmitterContext[] emitters = layer.EmitterContexts;
                uint particleLimit = (uint)emitterDesc.ParticleLimit;

                if (particleLimit > layer.Capacity)
                    particleLimit = layer.Capacity;

                float emitRate = emitterDesc.EmissionRate;

                if(emitRate > 0.0f)
                    for (int i = 0; i < layer.EmittersCount; ++i)
                    {
                        float elapsedTime = (emitters[i].ElapsedTime += frameTimeInSeconds);

                        // Duration -1 means endless emission; any other value limits spawning to
                        // that many elapsed seconds.
                        if (emitterDesc.Duration == -1.0f || elapsedTime <= emitterDesc.Duration)
                        {
                            float emitCount = emitters[i].EmitCount + frameTimeInSeconds;

                            while (emitCount >= emitRate && layer.ParticlesCount < particleLimit)
                            {
                                emitCount -= emitRate;

                                InitParticle(random, layer, ref emitters[i].Position, ref origin, ref transform, pLayerParticles + layer.ParticlesCount);

                                // Ages the fresh particle by the time left after its spawn point;
                                // a particle that does not survive stays uncounted.
                                if (StepParticle(emitterDesc, pLayerParticles + layer.ParticlesCount, emitCount))
                                    ++layer.ParticlesCount;
                            }
                            if (emitCount >= emitRate)
                                emitCount %= emitRate;

                            emitters[i].EmitCount = emitCount;
                        }
                    }
            }
        }

        /// <summary>
        /// Applies gravity, moves the particle, and advances its alpha, width and frame.
        /// </summary>
        protected unsafe bool StepParticle(Emitter description, Particle5373960* particle, float timeInSeconds)
        {
            particle->LifeTime -= timeInSeconds;
            if (particle->LifeTime >= 0)
            {

                Vector2D accel = Vector2D.Zero; // overall acceleration

                // Gravity from the shared Emitter is the only acceleration term.
                accel.X += description.Gravity.X;
                accel.Y += description.Gravity.Y;

                particle->Direction.X += accel.X * timeInSeconds;
                particle->Direction.Y += accel.Y * timeInSeconds;

                particle->Position.X += particle->Direction.X * timeInSeconds;
                particle->Position.Y += particle->Direction.Y * timeInSeconds;

                particle->ColorA += particle->DeltaColorA * timeInSeconds;

                particle->SizeX += particle->DeltaSizeX * timeInSeconds;
                // Frame advances linearly with time at this particle's FrameSpeed.
                particle->Frame += timeInSeconds * particle->FrameSpeed;

                return true;
            }
            else
                return false;

        }

        /// <summary>
        /// Same setup as LayerUpdater5636152's InitParticle without the rotation draws, so this
        /// type uses fewer random numbers per spawn.
        /// </summary>
        protected unsafe void InitParticle(System.Random random, Layer layer, ref Vector2D position, ref Vector2D origin, ref Matrix2D transform, Particle5373960* particle)
        {
            particle->EmitPosition.X = position.X;
            particle->EmitPosition.Y = position.Y;

            Emitter description = layer.Emitter;

            float rand = (float)random.NextDouble();
            float randPosition = description.PositionVariance.X * (rand*2 - 1);
            float matX = randPosition + description.EmitterPosition.X - origin.X;

            rand = (float)random.NextDouble();
            randPosition = description.PositionVariance.Y * (rand*2 - 1);
            float matY = randPosition + description.EmitterPosition.Y - origin.Y;

            particle->Position.X = transform.A * matX + transform.B * matY;
            particle->Position.Y = transform.C * matX + transform.D * matY;

            rand = 1f - (float)random.NextDouble()*2.0f;
            float newAngle = Evtero.Utils.MathHelper.ToRadians(description.Angle + description.AngleVariance*rand);
            float cosinus = Evtero.Utils.MathHelper.Cos(newAngle);
            float sinus = Evtero.Utils.MathHelper.Sin(newAngle);

            particle->Direction.X = transform.A * cosinus + transform.B * sinus;
            particle->Direction.Y = transform.C * cosinus + transform.D * sinus;
            
            rand = 1f - (float)random.NextDouble()*2.0f;
            float newSpeed = description.Speed + description.SpeedVariance*rand;
            particle->Direction.X *= newSpeed;
            particle->Direction.Y *= newSpeed;

            particle->LifeTime = description.LifeTime + description.LifeTimeVariance * (float)random.NextDouble();
            // This one inverse scales the alpha and width deltas so both end together when
            // LifeTime reaches 0.
            float inverseLife = 1.0f / particle->LifeTime;

            var col0 = description.StartColor;
            var col1 = description.EndColor;

            rand = 1f - (float)random.NextDouble()*2.0f;
            particle->ColorA = col0.A + description.StartColorVariance.A*rand;
            rand = 1f - (float)random.NextDouble()*2.0f;
            particle->DeltaColorA = (col1.A + description.EndColorVariance.A*rand - particle->ColorA)*inverseLife;
        
            rand = 1f - (float)random.NextDouble()*2.0f;
            particle->SizeX = description.StartSize.X + description.StartSizeVariance.X*rand;
            rand = 1f - (float)random.NextDouble()*2.0f;
            particle->DeltaSizeX = (description.EndSize.X + description.EndSizeVariance.X*rand - particle->SizeX)*inverseLife;

            // A start frame with a symmetric variance, then a per-particle frame rate that
            // StepParticle applies every second of life.
            rand = 1f - (float)random.NextDouble()*2.0f;
            particle->Frame = description.StartFrame + description.StartFrameVariance*rand;
            rand = 1f - (float)random.NextDouble()*2.0f;
            particle->FrameSpeed = description.FrameSpeed + description.FrameSpeedVariance*rand;
        }
    }

}
