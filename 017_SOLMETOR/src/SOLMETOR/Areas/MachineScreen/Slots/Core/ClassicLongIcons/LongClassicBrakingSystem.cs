/*
 * Extends braking so a reel stops where the long-icon enumerator needs it to. It works out the
 * stop's visible icon offset and enumeration, and lets the enumerator prepare itself and return an
 * adjustment in whole symbols. It then moves the braking offset by that many symbol heights and
 * records the adjustment on the entity under FinalEnumerationOffset, where
 * LongClassicAfterBrakingSystem applies it.
 */
using Evtero.Entities;
using ReelsEngine;
using ReelsEngine.Components;
using ReelsEngine.Systems;

namespace SOLMETOR.Areas.MachineScreen.Slots.Core.ClassicLongIcons
{
	class LongClassicBrakingSystem : BrakingSystem
	{
		private readonly IReelsConfig _config;
		private readonly ILongClassicIconsEnumerator _enumerator;
		private readonly Index _enumerationIndex;
		private readonly Index _reelIndex;
		private readonly Index _finalEnumOffsetIndex;

		public LongClassicBrakingSystem(Engine engine, IReelsConfig config, ILongClassicIconsEnumerator enumerator) : base(engine, config)
		{
			_enumerator = enumerator;
			_config = config;
			_enumerationIndex = engine.GetComponentIndex(ComponentNames.EnumerationIndex);
			_reelIndex = engine.GetComponentIndex(ComponentNames.ReelIndex);
		}

		protected override BrakingCalculationInfo GetBrakingCalculationInfo(Entity entity)
		{
			var info = base.GetBrakingCalculationInfo(entity);

			int reelNum = entity.Get<int>(_reelIndex);

			// Whole symbols between the braking position and the origin, rounded down: a Y of 250
			// with a symbol height of 100 gives 2, and a Y of -250 gives -3.
			int visibleIconOffset = (int)System.Math.Floor(info.Position.Y / _config.SymbolSize.Y);

			uint startEnum = entity.Get<uint>(_enumerationIndex);

			int enumeratorPosition = visibleIconOffset >= 0 ? visibleIconOffset : 0;

			// A negative offset is clamped to 0 for the enumerator position and folded into the
			// enumeration instead. With start 10 and offset -3, the position is 0 and the
			// enumeration 7; with offset 2, the position is 2 and the enumeration stays 10.
			int finalEnumeration = visibleIconOffset >= 0 ? (int)startEnum : (int)startEnum + visibleIconOffset;

			// The requested enumeration is shifted by LineCount in the direction of vertical
			// velocity; Math.Sign gives -1, 0 or 1. An enumeration of 7 with 3 lines becomes 10
			// when moving in positive Y, 4 when moving in negative Y, and stays 7 when velocity is
			// zero.
			int offset = _enumerator.PrepareEnumerator(reelNum, enumeratorPosition, finalEnumeration + _config.LineCount * System.Math.Sign(info.Velocity.Y));

			// An adjustment of 1 with a symbol height of 100 gives an offset of (0, -100).
			info.Offset = new Evtero.Vector2D(0, -offset * _config.SymbolSize.Y);

			entity.AddComponent(LongClassicAfterBrakingComponentNames.FinalEnumerationOffset, offset);

			return info;
		}
	}
}
