/*
 * Shakes the symbols of one reel vertically before a spin. StartShake attaches a velocity
 * interpolation to every entity on that reel. Update then steps each one a frame at a time, adds
 * its value to the entity position, and removes the component once it is done. When all lines of a
 * reel have finished, ShakeComplete reports that reel, and the reel engine folds it into its own
 * all-done signal.
 */
using System;
using Evtero;
using Evtero.Entities;
using Evtero.Utils;
using ReelsEngine;
using ReelsEngine.BaseGame.StateMachine;
using ReelsEngine.Components;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1027
{
    internal class RumbleReelsShakingSystem : AbstractSystem
    {
        /// <summary>
        /// This precision is used for the first integration in GenerateInterpolation, which gives
        /// the curve's base length.
        /// </summary>
        private const float INTEGRATION_PRECISION = 0.0001f;
        
        private readonly Index _reelIndex;
        private readonly Index _positionIndex;
        private readonly Index _shakingIndex;
        
        /// <summary>
        /// _entities holds all entities with a position; _shakeEntities holds only those that also
        /// carry the shaking component, so Update touches nothing outside an active shake.
        /// </summary>
        private readonly IArrayHolder<Entity> _entities;
        private readonly IArrayHolder<Entity> _shakeEntities;
        private InternalReelsConfig _config;
        private IntegrationHelper _integrationHelper;
        /// <summary>
        /// Per-reel count of entities whose shake has finished. Completion is signalled when a
        /// reel's count reaches LineCount, so each shaken reel is expected to hold exactly
        /// LineCount entities.
        /// </summary>
        private readonly int[] _shakeStopedLinesCount;
        
        public event Action<int> ShakeComplete;


        public RumbleReelsShakingSystem(Engine engine, InternalReelsConfig config) : base(engine)
        {
            _config = config;
            _integrationHelper = new IntegrationHelper();
            _shakeStopedLinesCount = new int[config.ReelCount];
            
            _reelIndex = engine.GetComponentIndex(ComponentNames.ReelIndex);
            _positionIndex = engine.GetComponentIndex(ComponentNames.Position);
            _shakingIndex = engine.GetComponentIndex(RumbleReelsReelEngine.RumbleShakingComponent);
            
            var entityFilter = engine.GetFilterByIndex(_positionIndex);
            var entityShakeFilter = engine.GetFilterByIndex(_positionIndex, _shakingIndex);
            
            _entities = engine.GetEntities(entityFilter);
            _shakeEntities = engine.GetEntities(entityShakeFilter);
        }

        public void StartShake(int shakeReel, Vector2D velocity)
        {
            for (int i = 0; i < _config.ReelCount; i++)
            {
                // The counters of every reel are cleared here, not only those of shakeReel.
                _shakeStopedLinesCount[i] = 0;
            }
            
            foreach (var entity in _entities.Array)
            {
                var reel = entity.Get<int>(_reelIndex);

                if (reel != shakeReel) continue;

                // The amplitude 8 is in symbol heights, since GenerateInterpolation multiplies it
                // by SymbolSize.Y.
                var interpolation = GenerateInterpolation(ExtraShake, 8, velocity);
                entity.AddComponent(RumbleReelsReelEngine.RumbleShakingComponent, interpolation);
            }
        }
        
        public override void Update(GameTime time)
        {
            foreach (var entity in _shakeEntities.Array)
            {
                var shakeComponent = entity.Get<VelocityInterpolation>(_shakingIndex);
                var reel = entity.Get<int>(_reelIndex);
                
                if (!shakeComponent.IsDone)
                {
                    // The interpolation advances one step per update call, so the shake length is
                    // counted in frames rather than elapsed time.
                    shakeComponent.Step(1);
                    var position = entity.Get<Vector2D>(_positionIndex);
                    position.X += shakeComponent.Value.X;
                    position.Y += shakeComponent.Value.Y;
                    entity.Set(_positionIndex, position);
                }
                else
                {
                    // Removing the component takes the entity out of the shake filter, so a
                    // finished entity is not counted again on later updates.
                    entity.RemoveComponent(RumbleReelsReelEngine.RumbleShakingComponent);
                    if (++_shakeStopedLinesCount[reel] == _config.LineCount)
                        ShakeComplete?.Invoke(reel);
                }
            }
        }
        
        /// <summary>
        /// Builds one entity's shake and fits its time factor so the shake lasts about as long as
        /// the reel takes to travel ampliture symbol heights at speed.Y.
        /// </summary>
        public VelocityInterpolation GenerateInterpolation(Func<Vector2D, Vector2D, float, Vector2D> func, float ampliture, Vector2D speed)
        {
            var helperInterpolation = new VelocityInterpolation()
                .WithParameters(1, Vector2D.One, Vector2D.Zero, func)
                .WithTimeFunction(_config.GetStopTimeFunction());
            
            float time = _integrationHelper.Integrate(helperInterpolation, INTEGRATION_PRECISION);

            // Количество времени за которое тряска проходит дистанцию
            float speedTime = new Vector2D(0, _config.SymbolSize.Y * ampliture).Y / Math.Abs(speed.Y);
            
            // Корректировка длины анимации так, чтобы длительность общей анимации совпадала со временем за которое
            // проходит дистанцию - дистанция вычисляется для 1-го круга, поэтому будет переиметь лишь на то, 
            // что основная тряска(speed * 2) проходит быстрее чем это расчетное время
            var factor = speedTime / time;

            // Корректировка длительности анимации анимации(которая есть функция таймфактора) для того, чтобы дистанция
            // для будущей корректировки скорости так же совпадала
            helperInterpolation = new VelocityInterpolation()
                .WithParameters(1, Vector2D.One, Vector2D.Zero, func)
                .WithTimeFunction(_config.GetStopTimeFunction());

            // The second integration uses 1/factor in place of the fixed precision, and factor is
            // recomputed from its result. For example, SymbolSize.Y 100, ampliture 8 and speed.Y
            // -400 give speedTime = 800 / 400 = 2. The sign of speed is dropped in that division,
            // and a speed.Y of 0 gives infinity.
            float v = _integrationHelper.Integrate(helperInterpolation, 1/factor);
            factor = speedTime / v;
            
            // Only the Y velocity is set, keeping speed's sign, so the X position never changes.
            return new VelocityInterpolation()
                .WithParameters(factor, new Vector2D(0, speed.Y), Vector2D.Zero, func)
                .WithTimeFunction(_config.GetStopTimeFunction());
        }

        public Vector2D ExtraShake(Vector2D v1, Vector2D v2, float t)
        {
            // A period of 20 makes sin(20πt) complete ten full cycles per unit of t, crossing zero
            // every 0.05.
            return Shake(v1, v2, t, 20, 1);
        }

        public Vector2D Shake(Vector2D v1, Vector2D v2, float t, int period, int sign)
        {
            // Both components of v1 are scaled by the same sine, so the zero X of the velocity
            // stays zero; sign -1 would invert the phase.
            return new Vector2D((float)(v1.X * Math.Sin(t * Math.PI * period) * sign), (float)(v1.Y * Math.Sin(t * Math.PI * period) * sign));
        }
        
    }
}
