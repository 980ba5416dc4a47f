/*
 * Loads a whole stream into unmanaged memory and parses it with ezxml, exposing the root node. The
 * buffer is kept until Dispose because ezxml parses the string in place. Dispose frees the buffer
 * and, on explicit disposal, the parsed tree.
 */
using System.IO;
using System.Runtime.InteropServices;
using Evtero.ezXml;
using Evtero.Utils;

namespace Evtero.Xml
{
    public class Xml : Disposable
    {
        private  unsafe Xml(nint pointer, int size)
        {
            _pointer = pointer;
            _nativeNode = NativeMethods.ezxml_parse_str((byte*)_pointer, (uint)size);
            Root = new XmlNode(_nativeNode);
        }

        public readonly XmlNode Root;

        public static Xml Load(Stream stream)
        {
            int length = (int)stream.Length;
            nint ptr = Marshal.AllocHGlobal((int)length);
            stream.Read(ptr, length, 0, length);
            return new Xml(ptr, length);
        }

        protected override unsafe void Dispose(bool disposing)
        {
            Marshal.FreeHGlobal(_pointer);
            if (disposing)
            {
                NativeMethods.ezxml_free(_nativeNode);
            }
        }

        private readonly unsafe ezxml* _nativeNode;
        private readonly nint _pointer;
       }
}
