/*
 * Counts, per reel, the entities that carry the calculation-ready component. Once a reel has
 * collected LineCount of them, it refreshes the drawable id of every entity on that reel from the
 * icon enumerator. The ready component is removed from each entity after it is counted, so each
 * marking counts once. The counters live in reelMask and carry over between Updates.
 */
using System;
using Evtero;
using Evtero.Entities;
using Evtero.Utils;
using ReelsEngine.Components;
using Evtero.Actions.Interval;

namespace ReelsEngine.Systems
{
    public class UpdateIconSystem : AbstractSystem
    {
        private Index enumerationIndex;
        private Index drawableIdIndex;
        private Index calculationReadyIndex;
        private Index reelIndex;
        private Index positionInReelIndex;

        private Filter symbolsFilter;
        private IArrayHolder<Entity> symbols;
        private IArrayHolder<Entity> reelSymbols;

        private IIconEnumerator iconEnumerator;
        private IReelsConfig config;

        /// <summary>
        /// Holds one counter per reel, sized from ReelCount, so every reel index read from an
        /// entity must be below that count.
        /// </summary>
        private int[] reelMask;

        public UpdateIconSystem(Engine entitiesEngine, IIconEnumerator iconEnumerator, IReelsConfig config)
            : base(entitiesEngine)
        {
            this.iconEnumerator = iconEnumerator;
            this.config = config;
            reelMask = new int[config.ReelCount];
            enumerationIndex = entitiesEngine.GetComponentIndex(ComponentNames.EnumerationIndex);
            calculationReadyIndex = entitiesEngine.GetComponentIndex(ComponentNames.CalculationReadyFlag);
            drawableIdIndex = entitiesEngine.GetComponentIndex(ComponentNames.DrawableIndex);
            reelIndex = entitiesEngine.GetComponentIndex(ComponentNames.ReelIndex);
            positionInReelIndex = entitiesEngine.GetComponentIndex(ComponentNames.PositionInReel);
            symbolsFilter = entitiesEngine.GetFilterByIndex(calculationReadyIndex);
            symbols = entitiesEngine.GetEntities(symbolsFilter);
            reelSymbols = entitiesEngine.GetEntities(entitiesEngine.GetFilterByIndex(reelIndex));
        }

        public override void Update(GameTime time)
        {
            var entities = symbols.Array;
            for (int i = 0; i < entities.Length; i++)
            {
                int reel = entities[i].Get<int>(reelIndex);
                // Example with LineCount 3: two ready entities on reel 1 in one Update leave the
                // counter at 2. A third in a later Update triggers the refresh and resets the
                // counter to 0.
                if (++reelMask[reel] == config.LineCount)
                {
                    reelMask[reel] = 0;
                    UpdateDrawableIconsId(reelSymbols.Array, reel);
                }

                entities[i].RemoveComponent(ComponentNames.CalculationReadyFlag);
            }
        }

        private void UpdateDrawableIconsId(Entity[] entities, int reel)
        {
            for (int e = 0; e < entities.Length; e++)
            {
                if (reel == entities[e].Get<int>(reelIndex))
                {
                    var enumerationId = entities[e].Get<uint>(enumerationIndex);
                    // Each entity's drawable comes from its own stored enumeration index on that
                    // reel.
                    var id = iconEnumerator.GetNext(reel, enumerationId);
                    entities[e].Set(drawableIdIndex, id);
                }
            }
        }
    }
}
