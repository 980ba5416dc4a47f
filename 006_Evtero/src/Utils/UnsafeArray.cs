/*
 * Presents a block of unmanaged memory as a read-only array of ints with a fixed Length. Indexing
 * reads straight from the pointer, and range checks run only in DEBUG builds because VerifyRange
 * is marked Conditional. The memory is not owned here and must stay valid for as long as the array
 * is used.
 */
namespace Evtero.Utils {
    public class BaseUnsafeArray {
        public readonly int Length;

        protected BaseUnsafeArray(int length) {
            Length = length;
        }

        [System.Diagnostics.Conditional("DEBUG")]
        protected void VerifyRange(uint i) {
            if (i >= Length) {
                throw new System.IndexOutOfRangeException("index " + i + " out of range");
            }
        }
    }

    public class UnsafeIntArray : BaseUnsafeArray {
        private readonly unsafe int* _pointer;

        public unsafe UnsafeIntArray() : this(null, 0) { }

        /// <summary>
        /// Length counts ints, not bytes, and the byte pointer is reinterpreted as an int pointer.
        /// </summary>
        public unsafe UnsafeIntArray(byte* pointer, int length) : base(length) {
            _pointer = (int*)pointer;
        }

        public unsafe int this[int i] {
            get {
                // Casting to uint turns a negative index into a large one, for example -1 into
                // 4294967295, so a single comparison rejects it.
                VerifyRange(unchecked((uint)i));
                return _pointer[i];
            }
        }

        public unsafe int this[uint i] {
            get {
                VerifyRange(i);
                // The byte offset i * 4 addresses the i-th int, matching _pointer[i] in the int
                // overload.
                return *(int*)((byte*)_pointer + i * 4);
            }
        }

        public unsafe int[] ToArray() {
            int[] data = new int[Length];
            // Copies Length ints into a new managed array that stays independent of the unmanaged
            // block.
            System.Runtime.InteropServices.Marshal.Copy(new System.IntPtr(_pointer), data, 0, Length);
            return data;
        }
    }
}
