/*
 * Describes a symbol by index, height, width and substitute id, and derives a combined
 * ComplexIndex from them. The value is computed on first read through a virtual method and then
 * cached.
 */
namespace ReelsEngine
{
    public class Symbol
    {
        private int? _cachedComplexIndex;

        public int Index
        {
            get;
            private set;
        }

        public int Height
        {
            get;
            private set;
        }

        public int Width
        {
            get;
            private set;
        }

        public int SubstituteId
        {
            get;
            private set;
        }

        public int ComplexIndex
        {
            get
            {
                // Computing on first read rather than in the constructor lets a subclass override
                // run on a fully built object.
                return _cachedComplexIndex ?? (_cachedComplexIndex = GetComplexIndex(Index, Height, Width)).Value;
            }
        }

        public Symbol(int index, int height, int width, int nonDrawableId = -1)
        {
            // Index must stay below 100 so that it remains the hundreds-and-above part of the
            // packed value.
            if (index > 99)
            {
                throw new System.NotSupportedException("If you see this, please correct GetComplexIndex method");
            }

            Index = index;
            Height = height;
            Width = width;
            SubstituteId = nonDrawableId;
        }

        /// <summary>
        /// Packs the values as decimal digits: index 12, height 3, width 1 give 1231.
        /// </summary>
        protected virtual int GetComplexIndex(int index, int height, int width)
        {
            return index*100 + height*10 + width;
        }
    }
}
