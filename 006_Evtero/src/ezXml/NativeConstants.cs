using System;

namespace Evtero.ezXml
{
    /// <summary>
    /// Sizes and flags mirrored from the native ezxml library; they must match the values it was
    /// built with.
    /// </summary>
    public class NativeConstants
    {
        public const Int32 EZXML_BUFSIZE = 1024; // size of internal memory buffers
        public const Int32 EZXML_NAMEM = 128; // max length of Tag or Attribute names
        public const Int32 EZXML_TXTM = 64; // max length of. of tag character data
        public const Int32 EZXML_DUP = 32; // strdup() attribute values and character data
    }
}
