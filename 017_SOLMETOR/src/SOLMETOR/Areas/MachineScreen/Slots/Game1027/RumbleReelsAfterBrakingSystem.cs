/*
 * Clears the Rumble icon info on symbol entities before running the classic after-braking
 * handling. The constructor resolves four component indexes, builds a filter from them and keeps
 * the matching entity holder; every Update writes (-1, -1) into each held symbol's Rumble info and
 * only then calls the base Update.
 */
using Evtero;
using Evtero.Entities;
using ReelsEngine;
using ReelsEngine.Components;
using SOLMETOR.Areas.Machine.Reels;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1027
{
    /// <summary>
    /// Система за обработка на събитии след спиране на рийлсите след стоп - специфична за Rumble
    /// Преди базовата обработка нулира информацията за Rumble иконите
    /// </summary>
	internal class RumbleReelsAfterBrakingSystem : ClassicAfterBrakingSystem
    {
        private readonly Index _afterBrakingIndex;
        private readonly Index _finalPositionIndex;
        private readonly Index _reelIndex;
        private readonly Index _positionIndex;
        /// <summary>
        /// Index of the Rumble icon info component, registered under the name RumbleReelsReelEngine
        /// defines and stored as a Point.
        /// </summary>
        private readonly Index _rumbleIconInfo;

        private readonly Evtero.Utils.IArrayHolder<Entity> _symbols;

        public RumbleReelsAfterBrakingSystem(
          Engine engine,
          InternalReelsConfig config,
          IIconEnumerator enumerator,
          IEntityCache entityCache)
          : base(engine, config, enumerator, entityCache)
        {
            _afterBrakingIndex = engine.GetComponentIndex(ComponentNames.AfterBraking);
            _finalPositionIndex = engine.GetComponentIndex(ComponentNames.FinalPosition);
            _reelIndex = engine.GetComponentIndex(ComponentNames.ReelIndex);
            _positionIndex = engine.GetComponentIndex(ComponentNames.Position);
            _rumbleIconInfo = engine.GetComponentIndex(RumbleReelsReelEngine.RumbleIconInfo);

            Filter symbolFilter = engine.GetFilterByIndex(_afterBrakingIndex, _finalPositionIndex, _reelIndex, _positionIndex);
            _symbols = engine.GetEntities(symbolFilter);
        }

        public override void Update(GameTime time)
        {
            foreach (Entity symbol in _symbols.Array)
            {
                // (-1, -1) serves as the reset value, and it is written before base.Update so the
                // base handling in the same frame works on cleared info.
                symbol.Set<Point>(_rumbleIconInfo, new Point(-1, -1));
            }

            base.Update(time);
        }
    }
}
