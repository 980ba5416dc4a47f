namespace Evtero.Utils {
    /// <summary>
    /// Reads little-endian values straight from native memory, starting at the given pointer;
    /// Position counts bytes from it. Nothing is bounds-checked.
    /// </summary>
    public unsafe class UnsafeBinaryReader {
        public enum SeekOrigin {
            Begin,
            Current
        }

        private readonly byte* _start;
        private byte* _current;

        public UnsafeBinaryReader(byte* pointer)
        {
            _start = pointer;
            _current = pointer;
        }

        public byte* CurrentPointer {
            get { return _current; }
        }

        public long Position {
            get { return _current - _start; }
        }

        public void SetPosition(long offset, SeekOrigin origin)
        {
            _current = (origin == SeekOrigin.Begin ? _start : _current) + offset;
        }

        public int ReadInt32()
        {
            int value = *(int*)_current;
            _current += sizeof(int);
            return value;
        }

        public uint ReadUInt32()
        {
            uint value = *(uint*)_current;
            _current += sizeof(uint);
            return value;
        }
    }
}
