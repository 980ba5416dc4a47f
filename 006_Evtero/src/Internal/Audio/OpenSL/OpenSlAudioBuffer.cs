/*
 * Holds PCM data for OpenSL playback in an unmanaged block allocated at the full capacity given to
 * the constructor; SetDataInternal copies dataSize bytes into it and records that count as
 * DataSize, which the source voice passes to the player.
 */
using System;
using System.Runtime.InteropServices;
using Evtero.Audio;

namespace Evtero.Internal.Audio.OpenSL
{
    public class OpenSlAudioBuffer : AudioBuffer
    {
        public readonly IntPtr Data;
        private int _dataSize;

        public OpenSlAudioBuffer(int size) : base(size)
        {
            Data = Marshal.AllocHGlobal(size);
        }

        public int DataSize { get { return _dataSize; } }

        protected override void SetDataInternal(PcmFormat format, byte[] data, int dataSize)
        {
            Marshal.Copy(data, 0, Data, dataSize);
            _dataSize = dataSize;
        }

        protected override void Dispose(bool disposing)
        {
            Marshal.FreeHGlobal(Data);
            base.Dispose(disposing);
        }
    }
}
