/*
 * Wraps a compressed response stream so that serializing the content yields bytes decoded through
 * an InflateStream. DeflateHttpContent and GZipHttpContent differ only in the WindowBits they
 * pass. The constructor that takes headers copies every original content header onto the new
 * content without validation.
 */
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Evtero.Zlib;

namespace BRITEVEX.Shared.Utils.Http
{
    public class DeflateHttpContent : CompressedHttpContent
    {
        public DeflateHttpContent(Stream stream, HttpContentHeaders headers)
            : base(stream, headers, WindowBits.Deflate)
        {
        }
    }
    public class GZipHttpContent : CompressedHttpContent
    {
        public GZipHttpContent(Stream stream, HttpContentHeaders headers)
            : base(stream, headers, WindowBits.GZipOrDeflate)
        {
        }
    }

    public class CompressedHttpContent : HttpContent
    {
        private readonly InflateStream _decompressStream;

        protected CompressedHttpContent(Stream stream, WindowBits windowBits)
        {
            _decompressStream = new InflateStream(stream, windowBits);
        }

        protected CompressedHttpContent(Stream stream, HttpContentHeaders headers, WindowBits windowBits)
            : this(stream, windowBits)
        {
            foreach (var keyValue in headers)
            {
                Headers.TryAddWithoutValidation(keyValue.Key, keyValue.Value);
            }
        }

        protected override Task SerializeToStreamAsync(Stream stream, TransportContext context)
        {
            return _decompressStream.CopyToAsync(stream);
        }

        /// <summary>
        /// Returning false marks the length as unknown, because the decoded size is only known
        /// after the stream has been read through.
        /// </summary>
        protected override bool TryComputeLength(out long length)
        {
            length = 0;
            return false;
        }

        /// <summary>
        /// The InflateStream is disposed whether disposing is true or false, and this happens
        /// before the base content is released.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            _decompressStream.Dispose();
            base.Dispose(disposing);
        }
    }
}
