/*
 * Plays shake offsets on reel entities. On each update, every entity with both Position and
 * Shaking advances its ShakingComponent by a fixed step of 1, whatever time has passed. The
 * current value is subtracted from the entity's position, and the Shaking component is removed
 * once the shake reports that it is complete.
 */
#region Using Directives

using Evtero;
using Evtero.Entities;
using Evtero.Utils;
using ReelsEngine;

#endregion

namespace SOLMETOR.Areas.Machine.Reels
{
	public class ClassicShakingSystem : AbstractSystem
	{
		private readonly Index _positionIndex;
		private readonly Index _shakingIndex;
		private readonly IArrayHolder<Entity> _entities;

		public ClassicShakingSystem(Engine engine) : base(engine)
		{
			_positionIndex = engine.GetComponentIndex(ReelsEngine.Components.ComponentNames.Position);
			_shakingIndex = engine.GetComponentIndex(ClassicReelEngine.ShakingComponentName);

			Filter filter = engine.GetFilterByIndex(_positionIndex, _shakingIndex);
			_entities = engine.GetEntities(filter);
		}

		public override void Update(GameTime time)
		{
			foreach (var entity in _entities.Array)
			{
				var shaking = entity.Get<ShakingComponent>(_shakingIndex);

				shaking.Step(1f);

				var position = entity.Get<Vector2D>(_positionIndex);

				// The new position is written back into the same component, so each step's offset
				// is added on top of the earlier ones.
				entity.Set(_positionIndex, position - shaking.Value);

				if (shaking.IsComplete)
				{
					entity.RemoveComponent(ClassicReelEngine.ShakingComponentName);
				}
			}
		}
	}
}
