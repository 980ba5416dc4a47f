/*
 * Applies, after braking, the enumeration offset that LongClassicBrakingSystem records on each
 * symbol. Every entity matched by the filter built from the final enumeration, offset and final
 * position components has its final enumeration moved forward by the offset and its final position
 * moved up by that many symbol heights. The offset component is then removed, and the base
 * after-braking logic runs last.
 */
using SOLMETOR.Areas.Machine.Reels;
using Evtero.Entities;
using ReelsEngine;
using ReelsEngine.Components;

namespace SOLMETOR.Areas.MachineScreen.Slots.Core.ClassicLongIcons
{
	class LongClassicAfterBrakingSystem : ClassicAfterBrakingSystem
	{
		private readonly IReelsConfig _config;
		private readonly Index _finalEnumerationOffset;
		private readonly Index _finalEnumeration;
		private readonly Index _finalPosition;
		private readonly Evtero.Utils.IArrayHolder<Entity> _finalEnumSymbols;

		public LongClassicAfterBrakingSystem(Engine engine, InternalReelsConfig config, IIconEnumerator enumerator, IEntityCache entityCache) : base(engine, config, enumerator, entityCache)
		{
			_config = config;
			_finalEnumerationOffset = engine.GetComponentIndex(LongClassicAfterBrakingComponentNames.FinalEnumerationOffset);
			_finalEnumeration = engine.GetComponentIndex(ComponentNames.FinalEnumerationIndex);
			_finalPosition = engine.GetComponentIndex(ComponentNames.FinalPosition);
			// The filter is built from exactly the three components the update reads and writes.
			var eFilter = engine.GetFilterByIndex(_finalEnumeration, _finalEnumerationOffset, _finalPosition);
			_finalEnumSymbols = engine.GetEntities(eFilter);
		}

		public override void Update(Evtero.GameTime time)
		{
			foreach (var symbol in _finalEnumSymbols.Array)
			{
				var oldEnum = symbol.Get<uint>(_finalEnumeration);
				var offset = symbol.Get<int>(_finalEnumerationOffset);
				var pos = symbol.Get<Evtero.Vector2D>(_finalPosition);

				// Example: with an offset of 2, a symbol height of 100 and a final Y of 300, the
				// new Y is 100 and an enumeration of 10 becomes 12.
				pos = new Evtero.Vector2D(pos.X, pos.Y - offset * _config.SymbolSize.Y);
				oldEnum += (uint)offset;

				symbol.Set(_finalEnumeration, oldEnum);
				symbol.Set(_finalPosition, pos);
				// Dropping the component leaves the entity with no offset still to apply, so a
				// later update cannot shift it a second time.
				symbol.RemoveComponent(LongClassicAfterBrakingComponentNames.FinalEnumerationOffset);
			}

			// The base runs after the loop, so it sees the corrected final enumeration and
			// position.
			base.Update(time);
		}
	}
}
