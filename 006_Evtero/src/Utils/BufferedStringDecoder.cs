using System.Text;

namespace Evtero.Utils
{
    /// <summary>
    /// Decodes byte ranges to strings through one reusable char buffer, which grows to the longest
    /// string seen.
    /// </summary>
    public class BufferedStringDecoder
    {
        private readonly Decoder _decoder;
        private char[] _buffer;

        public BufferedStringDecoder(Decoder decoder, int bufferSize)
        {
            _decoder = decoder;
            _buffer = new char[bufferSize];
        }

        public string ReadString(byte[] bytes, int offset, int length)
        {
            _decoder.Reset();
            int count = _decoder.GetCharCount(bytes, offset, length, true);
            if (_buffer.Length < count)
                _buffer = new char[count];
            count = _decoder.GetChars(bytes, offset, length, _buffer, 0, true);
            return new string(_buffer, 0, count);
        }
    }
}
