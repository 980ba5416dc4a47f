using System;
using Evtero;

namespace ReelsEngine
{
    /// <summary>
    /// The reel settings the systems run on. It passes the given config through; a subclass can
    /// derive its own layout from it.
    /// </summary>
    public class InternalReelsConfig : IReelsConfig
    {
        private readonly IReelsConfig _config;

        public InternalReelsConfig(IReelsConfig config)
        {
            _config = config;
        }

        public virtual Vector2D SlotSize => _config.SlotSize;
        public virtual Vector2D SymbolSize => _config.SymbolSize;
        public virtual Vector2D Offset => _config.Offset;
        public virtual float FPS => _config.FPS;

        public virtual int ReelCount => _config.ReelCount;
        public virtual int LineCount => _config.LineCount;

        /// <summary>
        /// Lines a subclass lays out beyond the given config's; none here.
        /// </summary>
        public virtual int AdditionalLines => 0;

        public virtual float SinScaleX => _config.SinScaleX;
        public virtual float SinScaleY => _config.SinScaleY;
        public virtual float SinOffset => _config.SinOffset;

        public virtual float BrakeVelocityMultiplier => _config.BrakeVelocityMultiplier;

        public virtual Func<float, float, float, float> GetStartEasing(int reelIndex)
        {
            return _config.GetStartEasing(reelIndex);
        }

        public virtual Func<float, float, float, float> GetStopEasing(int reelIndex)
        {
            return _config.GetStopEasing(reelIndex);
        }

        public virtual Func<float, float, float, float> GetStartTimeFunction(int reelIndex)
        {
            return _config.GetStartTimeFunction(reelIndex);
        }

        public virtual Func<float, float, float, float> GetStopTimeFunction(int reelIndex = 0)
        {
            return _config.GetStopTimeFunction(reelIndex);
        }
    }
}
