/*
 * Copies or zeroes raw memory four bytes at a time and then writes the remaining zero to three
 * bytes singly. The IntPtr overloads only convert their arguments to pointers and forward the
 * call.
 */
namespace Evtero.Utils {
    public static class MarshalExtension {
        public static unsafe void Copy(void* source, void* destination, int length)
        {
            int* sourceWords = (int*)source;
            int* destinationWords = (int*)destination;
            // Example: a length of 10 gives a tailLength of 2 and 2 int copies covering 8 bytes,
            // then 2 single-byte copies.
            int tailLength = length & 3;
            length >>= 2;
            // Copying runs forward from the lowest address, so when ranges overlap with the
            // destination above the source, bytes are overwritten before they are read.
            while (length-- > 0)
            {
                *(destinationWords++) = *(sourceWords++);
            }
            // The byte pointers continue where the int pointers stopped, so the tail follows the
            // last whole int.
            byte* sourceBytes = (byte*)sourceWords;
            byte* destinationBytes = (byte*)destinationWords;
            while (tailLength-- > 0)
            {
                *(destinationBytes++) = *(sourceBytes++);
            }
        }

        public static unsafe void Copy(System.IntPtr source, System.IntPtr destination, int length)
        {
            Copy(source.ToPointer(), destination.ToPointer(), length);
        }

        /// <summary>
        /// Uses the same split as Copy, zeroing whole ints and then the last length mod 4 bytes, so
        /// a length of zero writes nothing.
        /// </summary>
        public static unsafe void MemZero(void* pointer, int length)
        {
            int* words = (int*)pointer;
            int tailLength = length & 3;
            length >>= 2;
            while (length-- > 0)
            {
                *(words++) = 0;
            }
            byte* bytes = (byte*)words;
            while (tailLength-- > 0)
            {
                *(bytes++) = 0;
            }
        }

        public static unsafe void MemZero(System.IntPtr pointer, int length)
        {
            MemZero(pointer.ToPointer(), length);
        }
    }
}
