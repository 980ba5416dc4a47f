/*
 * Orders symbols largest first: by descending area (Height × Width), ties by descending width, so
 * a 2×3 precedes a 1×4 and a 4×1 precedes a 2×2.
 */
using System.Collections.Generic;
using Evtero;

namespace ReelsEngine
{
    class SymbolComparer : IComparer<Symbol>
    {
        #region IComparer implementation

        public int Compare(Symbol s1, Symbol s2)
        {
            int s1Size = Size(s1);
            int s2Size = Size(s2);

            if (s1Size > s2Size)
                return -1;

            if (s1Size < s2Size)
                return 1;

            if (s1.Width > s2.Width)
                return -1;

            if (s1.Width < s2.Width)
                return 1;

            return 0;
        }

        private int Size(Symbol symbol)
        {
            return symbol.Height * symbol.Width;
        }

        #endregion
    }
}
