/*
 * Plugs the base braking behaviour into the classic reel engine unchanged, passing the engine and
 * config straight through.
 */
#region Using Directives

using Evtero.Entities;
using ReelsEngine;
using ReelsEngine.Systems;

#endregion

namespace SOLMETOR.Areas.Machine.Reels
{
    internal class ClassicBrakingSystem : BrakingSystem
    {
        public ClassicBrakingSystem(Engine engine, IReelsConfig config) : base(engine, config)
        {
        }
    }
}
