/*
 * Moves every entity that has both Position and Velocity by adding its velocity to its position
 * once per Update. Velocity is therefore in units per Update, not per unit of time. It is the
 * value BrakingSystem and AfterBrakingSystem write or remove.
 */
using Evtero;
using Evtero.Entities;
using Evtero.Utils;
using ReelsEngine.Components;

namespace ReelsEngine.Systems
{
    public class MovementSystem : AbstractSystem
    {
        #region Fields

        private Index positionIndex;
        private Index velocityIndex;
        private Filter speedFilter;
        private IArrayHolder<Entity> movable;

        #endregion

        #region Construction

        public MovementSystem(Engine engine) : base(engine)
        {
            positionIndex = engine.GetComponentIndex(ComponentNames.Position);
            velocityIndex = engine.GetComponentIndex(ComponentNames.Velocity);

            speedFilter = engine.GetFilterByIndex(positionIndex, velocityIndex);
            movable = engine.GetEntities(speedFilter);
        }
        #endregion

        public override void Update(GameTime time)
        {
            var movableArray = movable.Array;
            for (var i = 0; i < movableArray.Length; i++)
            {
                var position = movableArray[i].Get<Vector2D>(positionIndex);
                var velocity = movableArray[i].Get<Vector2D>(velocityIndex);
                // The position read out is changed locally and then written back with Set, so the
                // new value reaches the entity.
                position.X += velocity.X;
                position.Y += velocity.Y;
                movableArray[i].Set(positionIndex, position);
            }
        }
    }
}
