/*
 * Buffer writing in three calls; EndWrite takes the number of written elements and returns an
 * AbstractBuffer.
 */
using System;

namespace Evtero.Graphics.Buffers
{
	public interface IBufferWriter : IDisposable
	{
        BufferChunk BeginWrite();
        BufferChunk ContinueWrite();
        AbstractBuffer EndWrite(int writedElements);
	}
}
