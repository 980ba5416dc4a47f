/*
 * Returns the whole content stream as one byte array, sized from the stream's Length, so the
 * stream must be able to report its length.
 */
using System.IO;
using Evtero.Utils;

namespace Evtero.Content
{

    public class ByteArrayReader : IContentTypeReader<byte[]>
    {
        #region Implementation of IContentTypeReader

        public byte[] ReadType(TypeReaderContext context, object instance)
        {
            return context.Stream.ToByteArray((int) context.Stream.Length);
        }

        public object ReadObject(TypeReaderContext context, object instance)
        {
            return ReadType(context, instance);
        }

        #endregion
    }
}
