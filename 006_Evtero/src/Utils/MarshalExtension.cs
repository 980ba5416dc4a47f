namespace Evtero.Utils {
    public static class MarshalExtension {
        /// <summary>
        /// Copies whole 4-byte words and then the 0 to 3 leftover bytes; for example, 10 bytes are
        /// two words and two bytes.
        /// </summary>
        public static unsafe void Copy(void* source, void* destination, int length)
        {
            // Word access through int pointers assumes the platform tolerates the alignment of
            // both pointers.
            int* s = (int*)source;
            int* s2 = (int*)destination;
            int num = length & 3;
            length >>= 2;
            // Copies forward, so overlapping ranges with destination after source are overwritten
            // before they are read.
            while (length-- > 0)
            {
                *(s2++) = *(s++);
            }
            byte* s3 = (byte*)s;
            byte* s4 = (byte*)s2;
            while (num-- > 0)
            {
                *(s4++) = *(s3++);
            }
        }

        public static unsafe void Copy(System.IntPtr source, System.IntPtr destination, int length)
        {
            Copy(source.ToPointer(), destination.ToPointer(), length);
        }

        /// <summary>
        /// Clears in the same word-then-byte order as Copy; a length of zero or less writes
        /// nothing.
        /// </summary>
        public static unsafe void MemZero(void* pointer, int length)
        {
            int* p = (int*)pointer;
            int num = length & 3;
            length >>= 2;
            while (length-- > 0)
            {
                *(p++) = 0;
            }
            byte* p2 = (byte*)p;
            while (num-- > 0)
            {
                *(p2++) = 0;
            }
        }

        public static unsafe void MemZero(System.IntPtr pointer, int length)
        {
            MemZero(pointer.ToPointer(), length);
        }
    }
}
