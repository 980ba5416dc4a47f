using System;

namespace Evtero.TtfFont
{
    public struct GlyphBitmapDescription
    {
        /// <summary>
        /// Pitch can be larger than Width because rows may be padded. Step through Buffer by Pitch,
        /// never by Width.
        /// </summary>
        public int Rows; // bitmap height
        public int Width; // bitmap width
        public int Pitch; // bitmap pitch (number of bytes in a single bitmap row)
        public IntPtr Buffer; // pointer to bitmap

        /*
         Возвращаемые данные:
         Высота битмапа (строк)
         Ширина битмапа
         Длина строки в байтах
         */
    }
}
