/*
 * Derives the reel line count and slot height from the symbol size, the slot size and the vertical
 * offset, adding spare lines to cover the offset.
 */
using System;
using Core;
using Evtero;
using ReelsEngine;


namespace SOLMETOR.Areas.Machine.Reels
{
    /// <summary>
    /// Slot config for machine 
    /// </summary>
    public class ClassicInternalReelsConfig : InternalReelsConfig
    {
        private Vector2D slotSize;

        int lineCount;

        int additionalLines;

        public ClassicInternalReelsConfig(IReelsConfig config) : base(config)
        {


            // Example: SlotSize.Y 300, SymbolSize.Y 100 and Offset.Y -150 give 1 extra line and 5
            // lines. That makes a slot height of 400 and an AdditionalLines of 2.
            additionalLines = (int)(Math.Abs(config.Offset.Y) / config.SymbolSize.Y);
           
            lineCount = (int) Math.Ceiling(config.SlotSize.Y / config.SymbolSize.Y) + 1 + additionalLines;

            slotSize = new Vector2D(config.SlotSize.X, config.SymbolSize.Y * (lineCount -1));
        }

        public override int LineCount => lineCount;

        public override Vector2D SlotSize => slotSize;

        public override int AdditionalLines => additionalLines + 1;
    }
}
