/*
 * Compares PcmFormat values by channel count and bit depth only. Any other field, such as
 * SampleRate, is ignored, and the XOR hash stays consistent with that equality.
 */
using System.Collections.Generic;

namespace Evtero.Audio.Generation
{
    public class PcmChBitComparer : IEqualityComparer<PcmFormat>
    {

        public bool Equals(PcmFormat x, PcmFormat y)
        {
            return x.Channels == y.Channels && x.Bits == y.Bits;
        }

        public int GetHashCode(PcmFormat obj)
        {
            return obj.Bits ^ obj.Channels;
        }
    }
}
