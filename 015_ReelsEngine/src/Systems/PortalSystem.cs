/*
 * Wraps moving symbols around the slot window so a reel loops. When a symbol moving in some
 * direction passes the window edge, it is shifted back by the slot size plus one symbol size. On
 * each Update, RelocatedFlag is set to 1 for a forward wrap, -1 for a backward wrap, and 0
 * otherwise.
 */
using Evtero;
using Evtero.Entities;
using Evtero.Utils;
using ReelsEngine.Components;

namespace ReelsEngine.Systems
{
    public class PortalSystem : AbstractSystem
    {
        #region Fields

        private Index relocatedFlagIndex;
        private Index positionIndex;
        private Index velocityIndex;

        private Filter movableFilter;
        private IArrayHolder<Entity> movable;

        private InternalReelsConfig config;

        #endregion

        #region Construction

        public PortalSystem(Engine entitiesEngine, InternalReelsConfig config) : base(entitiesEngine)
        {
            this.config = config;
            relocatedFlagIndex = entitiesEngine.GetComponentIndex(ComponentNames.RelocatedFlag);
            positionIndex = entitiesEngine.GetComponentIndex(ComponentNames.Position);
            velocityIndex = entitiesEngine.GetComponentIndex(ComponentNames.Velocity);

            movableFilter = entitiesEngine.GetFilterByIndex(positionIndex, velocityIndex);
            movable = entitiesEngine.GetEntities(movableFilter);
        }

        #endregion

        public override void Update(GameTime time)
        {
            var movableArray = movable.Array;
            for (var i = 0; i < movableArray.Length; i++)
            {
                var velocity = movableArray[i].Get<Vector2D>(velocityIndex);
                var position = movableArray[i].Get<Vector2D>(positionIndex);

                int relocated = 0;
                // Only the direction of travel is checked. With SlotSize.X 500 and SymbolSize.X
                // 100, a symbol at 510 moving right goes to -90, just inside the left threshold of
                // -100.
                if (velocity.X > 0 && position.X > config.SlotSize.X)
                {
                    position.X -= config.SlotSize.X + config.SymbolSize.X;
                    relocated = 1;
                }
                else if (velocity.X < 0 && position.X < -config.SymbolSize.X)
                {
                    position.X += config.SlotSize.X + config.SymbolSize.X;
                    relocated = -1;
                }
                // The vertical thresholds are shifted by Offset.Y, and a vertical wrap overwrites
                // the horizontal flag. With SlotSize.Y 300, SymbolSize.Y 100 and offset 0, a
                // symbol at 305 moving down goes to -95.
                if (velocity.Y > 0 && position.Y > config.SlotSize.Y + config.Offset.Y)
                {
                    position.Y -= config.SlotSize.Y + config.SymbolSize.Y;
                    relocated = 1;
                }
                else if (velocity.Y < 0 && position.Y < -config.SymbolSize.Y + config.Offset.Y)
                {
                    position.Y += config.SlotSize.Y + config.SymbolSize.Y;
                    relocated = -1;
                }

                // The flag is written on every Update, including 0, so it reflects only the latest
                // pass; AfterBrakingSystem removes it when the symbol stops.
                movableArray[i].Set(relocatedFlagIndex, relocated);

                movableArray[i].Set(positionIndex, position);
            }
        }
    }
}
