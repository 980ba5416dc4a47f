/*
 * PVR texture header laid out for raw reading: Pack = 1 removes padding, so the thirteen uint
 * fields span exactly 52 bytes in declared order, and reordering, adding or retyping a field
 * changes how stored bytes map onto them.
 */
using System.Runtime.InteropServices;

namespace Evtero.Images
{
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct PvrHeader
    {
        public uint version;
        public uint flags;
        public uint pixels_format;
        public uint pixels_format2;
        public uint colorspace;
        public uint channel_type;
        public uint height;
        public uint width;
        public uint depth;
        public uint num_surfaces;
        public uint num_faces;
        public uint mipmap_count;
        public uint metadata_size;
    }
}
