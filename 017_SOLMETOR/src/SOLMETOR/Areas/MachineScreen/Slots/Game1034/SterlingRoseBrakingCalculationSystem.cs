/*
 * Replaces the reel braking calculation so that stopping reels land on symbol boundaries in step
 * with the custom icon enumerator. The constructor precomputes, for each reel, the distance that a
 * unit-speed, unit-length stop covers under that reel's easing. Each Update takes the entities
 * still holding BrakingCalculationInfo and decides per reel whether one extra symbol of travel
 * keeps it synchronized. It then derives the braking duration and attaches the interpolation,
 * final position and final enumeration index. Last, it removes the info component so the entity is
 * not handled again.
 */
using System;
using Evtero;
using Evtero.Entities;
using ReelsEngine;
using ReelsEngine.Components;
using ReelsEngine.Systems;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1034
{
	internal class SterlingRoseBrakingCalculationSystem : BrakingCalculationSystem
	{
		private Index brakingInfoIndex;

		private Index reelIndex;

		private Index enumerationIndex;

		private Filter brakingInfoFilter;

		private Evtero.Utils.IArrayHolder<Entity> stoppable;

		private InternalReelsConfig config;

		private IIconEnumerator iconEnumerator;

		private IntegrationHelper integrationHelper;

		private float[] integratedDest;

		private float[] integratedTime;

		private const float INTEGRATION_PRECISION = 0.0001f;

		public SterlingRoseBrakingCalculationSystem(Engine engine, InternalReelsConfig config, IIconEnumerator iconEnumerator)
			: base(engine, config, iconEnumerator)
		{
			this.config = config;
			this.iconEnumerator = iconEnumerator;
			integrationHelper = new IntegrationHelper();
			integratedTime = new float[config.ReelCount];
			integratedDest = new float[config.ReelCount];
			for (int i = 0; i < config.ReelCount; i++)
			{
				// Integrates a one-unit velocity falling to zero over one time unit under the
				// reel's stop easing; the result is the fraction of constant-speed distance that a
				// stop covers.
				VelocityInterpolation function = new VelocityInterpolation().WithParameters(1f, Vector2D.One, Vector2D.Zero, Vector2D.LinearInterpolation)
					.WithTimeFunction(config.GetStopEasing(i));
				integratedDest[i] = integrationHelper.Integrate(function, 0.0001f);
			}
			brakingInfoIndex = engine.GetComponentIndex(ComponentNames.BrakingCalculationInfo);
			reelIndex = engine.GetComponentIndex(ComponentNames.ReelIndex);
			enumerationIndex = engine.GetComponentIndex(ComponentNames.EnumerationIndex);
			brakingInfoFilter = engine.GetFilterByIndex(brakingInfoIndex, reelIndex);
			stoppable = engine.GetEntities(brakingInfoFilter);
		}

		public override void Update(GameTime time)
		{
			Entity[] entities = stoppable.Array;
			// -1 marks a reel not yet checked; only the first entity of a reel with a non-negative
			// row sets its correction.
			int[] corrections = new int[config.ReelCount];
			for (int i = 0; i < config.ReelCount; i++)
			{
				corrections[i] = -1;
			}
			for (int j = 0; j < entities.Length; j++)
			{
				int reel = entities[j].Get<int>(reelIndex);
				BrakingCalculationInfo brakingCalculationInfo = entities[j].Get<BrakingCalculationInfo>(brakingInfoIndex);
				int position = (int)Math.Floor(brakingCalculationInfo.Position.Y / config.SymbolSize.Y);
				uint nextEnumeration = entities[j].Get<uint>(enumerationIndex) + (uint)(config.LineCount * Math.Sign(brakingCalculationInfo.Velocity.Y));
				if (position >= 0 && corrections[reel] == -1)
				{
					var iconEnumeratorS = iconEnumerator as SterlingRoseIconEnumerator;
					// Gives 0 when the row is already in step with the enumerator for the next
					// enumeration, otherwise 1, which adds one symbol of travel.
					corrections[reel] = (iconEnumeratorS.isSynchronized(reel, position, nextEnumeration) ? 0 : 1);
				}
			}
			for (int k = 0; k < entities.Length; k++)
			{
				int reelNumber = entities[k].Get<int>(reelIndex);
				BrakingCalculationInfo brakingInfo = entities[k].Get<BrakingCalculationInfo>(brakingInfoIndex);
				// Zero means this reel has no duration yet in this update; later entities of the
				// same reel reuse the value, so they brake together.
				if (integratedTime[reelNumber] == 0f)
				{
					float positionY = brakingInfo.Position.Y;
					float offsetInSymbol = positionY - (float)Math.Floor(positionY / config.SymbolSize.Y) * config.SymbolSize.Y + brakingInfo.Offset.Y;
					// The stop distance is the slot height plus one symbol, minus the offset
					// inside the current symbol in the direction of motion, plus the correction;
					// dividing by speed gives the time at constant speed. With SlotSize.Y 300,
					// SymbolSize.Y 100, position 250, zero Offset, velocity +1000 and correction
					// 1, the offset is 50, the distance 450 and the time 0.45.
					float brakingTime = new Vector2D(0f, config.SlotSize.Y + config.SymbolSize.Y - (float)Math.Sign(brakingInfo.Velocity.Y) * offsetInSymbol + config.SymbolSize.Y * (float)corrections[reelNumber]).Y / Math.Abs(brakingInfo.Velocity.Y);
					// Slowing from v to 0 over T covers |v|·T·integral, so T = brakingTime /
					// integral. The first estimate uses the precomputed integral; the integral is
					// then redone with step 1/T and T recomputed from it. With an integral of 0.5,
					// a time of 0.45 becomes 0.9.
					integratedTime[reelNumber] = brakingTime / integratedDest[reelNumber];
					VelocityInterpolation function = new VelocityInterpolation().WithParameters(1f, Vector2D.One, Vector2D.Zero, Vector2D.LinearInterpolation)
						.WithTimeFunction(config.GetStopEasing(reelNumber));
					float integrated = integrationHelper.Integrate(function, 1f / integratedTime[reelNumber]);
					integratedTime[reelNumber] = brakingTime / integrated;
				}
				VelocityInterpolation velocityInterpolation = new VelocityInterpolation().WithParameters(integratedTime[reelNumber], new Vector2D(0f, brakingInfo.Velocity.Y), Vector2D.Zero, Vector2D.LinearInterpolation)
					.WithTimeFunction(config.GetStopEasing(reelNumber));
				int positionInReel = (int)Math.Floor(brakingInfo.Position.Y / config.SymbolSize.Y);
				uint finalEnumeration = entities[k].Get<uint>(enumerationIndex) + (uint)(config.LineCount * Math.Sign(brakingInfo.Velocity.Y));
				if (positionInReel >= 0)
				{
					// The correction is added to the final enumeration so the mapped win index and
					// the FinalEnumerationIndex component agree.
					iconEnumerator.SetMappedWinIndex(reelNumber, positionInReel, (uint)(finalEnumeration + corrections[reelNumber]));
				}
				entities[k].AddComponent(ComponentNames.PositionInReel, positionInReel);
				entities[k].AddComponent(ComponentNames.CalculationReadyFlag, true);
				entities[k].AddComponent(ComponentNames.BrakingInterpolate, velocityInterpolation);
				entities[k].AddComponent(ComponentNames.FinalPosition, new Vector2D(brakingInfo.Position.X, (float)positionInReel * config.SymbolSize.Y - brakingInfo.Offset.Y));
				entities[k].AddComponent(ComponentNames.FinalEnumerationIndex, (uint)(finalEnumeration + corrections[reelNumber]));
				// Removing the info component drops the entity from the filter, so each entity is
				// braked once.
				entities[k].RemoveComponent(ComponentNames.BrakingCalculationInfo);
			}
			if (entities.Length != 0)
			{
				// Cleared after any processing, so the next batch of stops computes fresh
				// durations.
				integratedTime = new float[config.ReelCount];
			}
		}
	}
}
