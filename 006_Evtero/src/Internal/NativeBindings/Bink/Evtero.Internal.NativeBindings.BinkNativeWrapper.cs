using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Evtero.Utils;
using Evtero.Video.Bink;

namespace Evtero.Internal.NativeBindings.Bink
{
    /// <summary>
    /// Groups the Bink constants, entry points, shared structures and callback delegates. Every
    /// struct here must match the native layout field for field.
    /// </summary>
    public class BinkNativeWrapper
    {
        /// <summary>
        /// Some values repeat across groups: BINKSURFACESLOW equals BINKNOTHREADEDIO and
        /// BINKSURFACEDIRECT equals BINKFROMMEMORY. A value's meaning therefore depends on which
        /// call it is passed to.
        /// </summary>
        public class NativeConstants
        {
            // Bink Open Flags
            public const int BINKYAINVERT = 0x0800;
            public const int BINKFRAMERATE = 0x1000;
            public const int BINKPRELOADALL = 0x2000;
            public const int BINKSNDTRACK = 0x4000;
            public const int BINKOLDFRAMEFORMAT = 0x8000;
            public const int BINKRBINVERT = 0x10000;
            public const int BINKGRAYSCALE = 0x20000;
            public const int BINKNOSKIP = 0x0080000;
            public const int BINKALPHA = 0x00100000;
            public const int BINKNOFILLIOBUF = 0x00200000;
            public const int BINKSIMULATE = 0x00400000;
            public const int BINKFILEHANDLE = 0x00800000;
            public const int BINKIOSIZE = 0x01000000;
            public const int BINKIOPROCESSOR = 0x02000000;
            public const int BINKFROMMEMORY = 0x04000000;
            public const int BINKNOTHREADEDIO = 0x08000000;  // obsolete - ignored
            public const int BINKNOFRAMEBUFFERS = 0x000400;
            public const int BINKNOYPLANE = 0x000200;
            public const int BINKRUNNINGASYNC = 0x000100;
            public const int BINKWILLLOOP = 0x000080;
            public const int BINKDONTCLOSETHREADS = 0x000040;
            public const int BINKFILEOFFSET = 0x000020;
            // Bink Surface Types
            public const int BINKSURFACEFAST = 0x00000000;   // pick the fastest for this platform
            public const int BINKSURFACESLOW = 0x08000000;   // pick the slowest for this platform
            public const int BINKSURFACEDIRECT = 0x04000000; // pick one that is direct draw capable

            //Bink Copy Flags
            public const int BINKCOPYALL      = unchecked((int)0x80000000);  //normal full surface copy
            /// <summary>
            /// The copy modes are numbered codes in the top nibble, not independent bits. OR-ing
            /// two of them makes a third, for example 0x10000000 | 0x20000000 = 0x30000000
            /// (BINKCOPY2XW).
            /// </summary>
            public const int BINKCOPY2XH      = 0x10000000 ;  //2x vertically and horizontally
            public const int BINKCOPY2XHI      = 0x20000000 ;  //2x vertically and horizontally
            public const int BINKCOPY2XW      = 0x30000000 ;  //2x horizontally
            public const int BINKCOPY2XWH      = 0x40000000 ;  //2x horizontally and vertically
            public const int BINKCOPY2XWHI      = 0x50000000 ;  //2x horizontally and vertically interlaced
            public const int BINKCOPY1XI      = 0x60000000 ;  //1x interlaced
            public const int BINKCOPYNOSCALING = unchecked((int)0x70000000) ;  //no scaling (like ALL, but clipped)
        }

        public class NativeMethods
        {
            private const string BinkLibrary = "BinkAndroid";

            /// <summary>
            /// The delegate becomes a function pointer for native code, so the caller must keep it
            /// referenced for as long as Bink may call it.
            /// </summary>
            [DllImport(BinkLibrary, EntryPoint = "BinkSetSoundSystem2")]
            public static extern int BinkSetSoundSystem2(BINKAUDIOOPEN openFunc, Int32 param1, Int32 param2);

            [DllImport(BinkLibrary, EntryPoint = "BinkOpenRADSS2")]
            public static extern int BinkOpenRADSS2(Int32 param1, Int32 param2);

            /// <summary>
            /// Returns a pointer to a native string, which must be converted, for example with
            /// Marshal.PtrToStringAnsi.
            /// </summary>
            [DllImport(BinkLibrary, EntryPoint = "BinkGetError")]
            public static extern IntPtr BinkGetError();

            /// <summary>
            /// Options are passed by ref. UserOpen is marshalled to a function pointer, so the
            /// delegate it holds must outlive every I/O callback on the opened movie.
            /// </summary>
            [DllImport(BinkLibrary, EntryPoint = "BinkOpenWithOptions")]
            public static extern IntPtr BinkOpenWithOptions(IntPtr key, ref BINK_OPEN_OPTIONS options, uint flags);

            [DllImport(BinkLibrary, EntryPoint = "BinkDoFrame")]
            public static extern int BinkDoFrame(IntPtr bnk);

            [DllImport(BinkLibrary, EntryPoint = "BinkNextFrame")]
            public static extern void BinkNextFrame(IntPtr bnk);

            [DllImport(BinkLibrary, EntryPoint = "BinkWait")]
            public static extern int BinkWait(IntPtr bnk);

            [DllImport(BinkLibrary, EntryPoint = "BinkClose")]
            public static extern void BinkClose(IntPtr bnk);

            [DllImport(BinkLibrary, EntryPoint = "BinkPause")]
            public static extern int BinkPause(IntPtr bnk, int pause);

            [DllImport(BinkLibrary, EntryPoint = "BinkGoto")]
            public static extern void BinkGoto(IntPtr bnk, uint frame, int flags);

            [DllImport(BinkLibrary, EntryPoint = "BinkSetSoundTrack")]
            public static extern void BinkSetSoundTrack(uint totalTracks, IntPtr tr);

            /// <summary>
            /// The delegate is marshalled to a function pointer that stays valid only while the
            /// delegate itself is reachable.
            /// </summary>
            [DllImport(BinkLibrary, EntryPoint = "BinkSetIO")]
            public static extern void BinkSetIO(BINKIOOPEN io);

            [DllImport(BinkLibrary, EntryPoint = "BinkSetIOSize")]
            public static extern void BinkSetIoSize(uint iosize);

            /// <summary>
            /// The thread indexes given to BinkDoFrameAsync, BinkRequestStopAsyncThread and
            /// BinkWaitStopAsyncThread must be ones started here.
            /// </summary>
            [DllImport(BinkLibrary, EntryPoint = "BinkStartAsyncThread")]
            public static extern int BinkStartAsyncThread(int threadIndex, IntPtr threadParameter);

            [DllImport(BinkLibrary, EntryPoint = "BinkRequestStopAsyncThread")]
            public static extern int BinkRequestStopAsyncThread(int threadIndex);

            [DllImport(BinkLibrary, EntryPoint = "BinkWaitStopAsyncThread")]
            public static extern int BinkWaitStopAsyncThread(int threadIndex);

            [DllImport(BinkLibrary, EntryPoint = "BinkDoFrameAsync")]
            public static extern int BinkDoFrameAsync(IntPtr bnk, int yThreadIndex, int otherThreadIndex);

            [DllImport(BinkLibrary, EntryPoint = "BinkDoFrameAsyncWait")]
            public static extern int BinkDoFrameAsyncWait(IntPtr bnk, int timeout);

            [DllImport(BinkLibrary, EntryPoint = "BinkShouldSkip")]
            public static extern int BinkShouldSkip(IntPtr bnk);

            [DllImport(BinkLibrary, EntryPoint = "BinkSetVolume")]
            public static extern int BinkSetVolume(IntPtr bnk, uint trackId, int volume);
        }

        /// <summary>
        /// The field order and sizes must match the native header exactly. A shift in any field
        /// misplaces every field after it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct BINK
        {
            /// <summary>
            /// Size = 64 reserves room for 16 floats inline, though only the first is declared; the
            /// rest are reached by offset from it. hr does the same with 4 ints in 16 bytes.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, Size = 64)]
            [UnsafeValueType]
            public struct hs
            {
                public float FixedElementField;
            }

            [StructLayout(LayoutKind.Sequential, Size = 16)]
            [UnsafeValueType]
            public struct hr
            {
                public int FixedElementField;
            }

            public uint       Width;                        // Width in pixels
            public uint       Height;                           // Height in pixels
            public uint       Frames;                           // Total frames
            public uint       FrameNum;                             // Frame # (0..Frames-1)
            public uint       LastFrameNum;                         // Last frame # (0..Frames-1)
            public uint       FrameRate;                            // Frames per second
            /// <summary>
            /// The actual rate is FrameRate / FrameRateDiv; for example, 30000 / 1001 gives about
            /// 29.97 frames per second.
            /// </summary>
            public uint       FrameRateDiv;                         // Divide FrameRate by this to get actual per second rate

            public uint       ReadError;                            // Non-zero if an error occurs reading the file

            public uint       OpenFlags;                            // Playback settings from BinkOpen and SetFileXXXX

            public uint       BinkType;                             // Flags from the actual bink file

            public uint       Size;                                 // File size

            public uint       FrameSize;                            // Total frame decompressed size
            public uint       SndSize;                              // Total sound track decompressed size

            public uint       FrameChangePercent;                   // What percentage of the screen changes per frame on average? (0..100)

            // Major bink type flags
            public int        NumTracks;                            // How many sound tracks are encoded
            public int        NumRects;                             // How many active rectangles are in the current frame

            public int        soundon;                       // 0 = sound muted, 1 = sound active
            public int        videoon;                       // 0 = video muted, 1 = video active
            public int        needon;                        // Are we in need of the specified flag type? (Used for needed frames, or to turn the single thread flush thread on.)
            public uint       closing;                       // Are we closing the Bink?

            public hr rects; // 4 ints
            public hs Matrix; // 16 floats

            /// <summary>
            /// A 64-bit field, so sequential layout may insert padding before it to reach 8-byte
            /// alignment, just as the native side would.
            /// </summary>
            public ulong FileOffset;                                 // File offset to start of Bink
            public uint  Highest1SecRate;                            // Highest 1 second framerate sample
            public uint  Highest1SecFrame;                           // Frame # for HighestSecRate

            public IntPtr FrameBuffers;
        }

        public delegate int BINKAUDIOOPEN(Int32 param1, Int32 param2);

        public delegate int BINKAUDIOOPEN1(IntPtr param);

        /// <summary>
        /// With no StructLayout attribute the struct still uses sequential layout, so the
        /// declaration order is the marshalled order.
        /// </summary>
        public struct BINKFRAMEBUFFERS
        {
            public Int32 TotalFrames;                    // total number of frames in Bink
                    public uint YABufferWidth;                   // Y-plane and Alpha plane buffer width
                    public uint YABufferHeight;                  // Y-plane and Alpha plane buffer height
                    public uint cRcBBufferWidth;                 // cR and cB plane buffer height
                    public uint cRcBBufferHeight;                // cR and cB plane buffer height

            public uint FrameNum;                             // Last frame decompressed
            /// <summary>
            /// Both plane sets are embedded by value, four planes each.
            /// </summary>
            public  BINKFRAMEPLANESET Frame1;          // Two because of the threaded version
            public BINKFRAMEPLANESET Frame2;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct BINKFRAMEPLANESET
        {
            public BINKPLANE YPlane;                // Must be in the first thread area, but can be any of the planes
            public BINKPLANE cRPlane;
            public BINKPLANE cBPlane;               // Can be anywhere
            public BINKPLANE APlane;                // Must be in the same thread as YPlane
        }

        /// <summary>
        /// The delegate fields are marshalled as function pointers in declaration order. Reordering
        /// any field breaks every native access after it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct BINKIO
            {
            public BINKIOREADHEADER ReadHeader;
            public BINKIOREADFRAME ReadFrame;
            public BINKIOGETBUFFERSIZE GetBufferSize;
            public BINKIOSETINFO SetInfo;
            public BINKIOIDLE Idle;
            public BINKIOCLOSE Close;
            public BINKIOBGCONTROL BGControl;

            public IntPtr bink; // Use GCHandle to convert between this and the actual Bink- the
            // GCHandle should be of type GCHandleType.Pinned.
            public IntPtr suspend_callback;
            public IntPtr try_suspend_callback;
            public IntPtr resume_callback;
            public IntPtr idle_on_callback;
            public IntPtr simulate_callback;
            public IntPtr timer_callback;
            public IntPtr flipendian_callback;
            public IntPtr lockedadd_callback;
            public uint ReadError;

            public uint DoingARead;
            public uint BytesRead; // [current read]
            public uint Working;  // [thread is actually running the read]
            public uint TotalTime;
            public uint ForegroundTime;
            public uint IdleTime;
            public uint ThreadTime;
            public uint BufSize; // [allocated size of buffer]
            public uint BufHighUsed;
            public uint CurBufSize;
            public uint CurBufUsed;
            public uint Suspended;
            /// <summary>
            /// Marshalled inline as exactly 3 uints, or 12 bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3, ArraySubType = UnmanagedType.U4)]
            public uint[ /*3*/] align;
            /// <summary>
            /// Carries the key stored by BinkFileOpen. Every callback turns it back into the
            /// managed BinkIoSystem through NativeObject.Cast.
            /// </summary>
            public IntPtr iodata;
        }

        public delegate int BINKIOBGCONTROL(ref BINKIO Bnkio, uint /*U32*/ Control);

        public delegate void BINKIOCLOSE(ref BINKIO Bnkio);

        // BINKIOGETBUFFERSIZE specifies to Bink what buffer size to use with your file or network system.  Bink at startup will ask for the
        // optimal buffer size (which would likely be a CD or DVD's disc read size).  You can ignor the query, or
        // pass it through to Bink's standard file system IO driver (function 'BinkIOSystemFile').
        public delegate  uint /*U32*/ BINKIOGETBUFFERSIZE(ref BINKIO Bnkio, uint /*U32*/ Size);

        // BINKIOIDLE enables your reader to perform pre-Bink frame processing and/or check for a reader kill condition.
        //
        // If you return non-zero, Bink will self-suspend its in-file processing thread, allowing the system to use the CPU.
        // This return value is typically based upon wether an overlapped read is ocurring.
        //
        // If you return 2, Bink will abort its processing thread, and also stop blocking when it waits for the BG thread to
        // finish.  You can use this for a user-break "stop-now" condition.
        public delegate  uint /*U32*/ BINKIOIDLE(ref BINKIO Bnkio);

        // BINKIOOPEN specifies to Bink how to open the specified file.
        public delegate  int BINKIOOPEN(ref BINKIO Bnkio,
            [In] IntPtr key,
            uint /*U32*/ flags);

        // BINKIOREADFRAME reads a frame from your specified I/O device.
        //
        // The Framenum is Bink's internal frame index number- it does not count from 0 when you are only reading a single frame.
        // The origofs value specifies where to start reading, based on the file offset that BINKIOOPEN returned as origofs.
        // Bink will pass the destination buffer that it decompressed to in the dest field.
        // Bink specifies about the amount of data that it expects to read in the size field.  It is okay to read
        // less than the full amount if you reach the end of the file- Bink will verify the final count of data
        // read after your function has returned.
        // If you return a value less than the requested amount, it is assumed that there was a read error, and the
        // appropriate error returns are generated.
        // BINKIOREADFRAME may be called from two different threads- both the primary backgrounded IO thread, or the main
        // thread (for frames skipped in the primary thread, or if there is no primary thread).
        public delegate uint /*U32*/ BINKIOREADFRAME(ref BINKIO Bnkio,

            uint /*U32*/ Framenum,

            int origofs,

            IntPtr dest,

            uint /*U32*/ size);


        // BINKIOREADHEADER reads the main bink file header.
        public delegate uint /*U32*/ BINKIOREADHEADER(ref BINKIO Bnkio,

            int Offset,

            IntPtr Dest,

            uint /*U32*/ Size);

        // BINKIOSETINFO specifies to the IO system prior information.
        //
        // simulate tells you if Bink is to read the file without actually parsing the keyframes.  You should cause your file reading to be noticeably
        // slower than usual if this flag is true to help you profile your disc bandwidth.
        //
        // Buf and Size specify optional information that may help you cache things... you can ignor them.
        //
        public delegate void BINKIOSETINFO(ref BINKIO Bnkio,
            IntPtr Buf,
            uint /*U32*/ Size,
            uint FileSize,
            uint simulate);

        /// <summary>
        /// Row y of a plane starts at Buffer + y * BufferPitch. With a pitch of 1280, row 3 starts
        /// 3840 bytes in, whatever the visible width.
        /// </summary>
        public struct BINKPLANE
        {
            public IntPtr /*void **/Buffer;                        // buffer pointer
            public Int32 Allocate;                        // 1 = allocated, 0 = user supplied
            public uint BufferPitch;                         // bytes per row
        }

        // The BINKRECT structure.  Note that Top parameter is 'down'.
        public struct BINKRECT
        {
            public Int32 Left;                            // Void (blank) region of left of screen
                    public Int32 Top;                             // Void (blank) region to top of screen
                    public Int32 Width;                           // Width of blit
            public Int32 Height;                          // Height of blit
        }

        //
        // BINK_OPEN_OPTIONS is default'ed to zero all fields.
        //
        // Any fields left as zero will be ignored and not used for setup.
        //
        public struct BINK_OPEN_OPTIONS
        {
            /// <summary>
            /// With no StructLayout attribute the layout is sequential, so the ulong comes first in
            /// both layouts.
            /// </summary>
            public ulong FileOffset;           // Integer offset from file/memory start to Bink start

            public int ForceRate;      // Doesn't stall on backservicing (can gap if CPU bound)
            public int ForceRateDiv;   // Divide twaits by this rate

            public int IOBufferSize;   // I/O buffer size (way to easily cap RAM usage- best if page size multiple)

            public int Simulate;

            public uint TotTracks;          // Number of custom soundtracks
            public IntPtr TrackNums; // Custom soundtracks (0,1,2...)

            /// <summary>
            /// BinkIoSystemNativeBinding.BinkFileOpen matches this signature and can be assigned
            /// here.
            /// </summary>
            public BINKIOOPEN UserOpen; // User replacable file I/O
        }
    }

    /// <summary>
    /// Routes Bink's I/O callbacks to a managed BinkIoSystem. The delegates live in static readonly
    /// fields so they stay reachable for the process lifetime. Without that, a delegate could be
    /// collected while native code still holds its function pointer.
    /// </summary>
    internal static class BinkIoSystemNativeBinding
    {
        private static readonly BinkNativeWrapper.BINKIOREADHEADER ReadHeaderDelegate =
            BinkFileReadHeader;

        private static readonly BinkNativeWrapper.BINKIOREADFRAME ReadFrameDelegate =
            BinkFileReadFrame;

        private static readonly BinkNativeWrapper.BINKIOGETBUFFERSIZE GetBufferSizeDelegate =
            BinkFileGetBufferSize;

        private static readonly BinkNativeWrapper.BINKIOSETINFO SetInfoDelegate =
            BinkFileSetInfo;

        private static readonly BinkNativeWrapper.BINKIOIDLE IdleDelegate = BinkFileIdle;

        private static readonly BinkNativeWrapper.BINKIOCLOSE CloseDelegate =
            BinkFileClose;

        private static readonly BinkNativeWrapper.BINKIOBGCONTROL BgControlDelegate =
            BinkFileBgControl;

        /// <summary>
        /// Fills every callback slot in BINKIO and always returns 1. The key must be a value that
        /// NativeObject.Cast resolves to a BinkIoSystem, because every later callback depends on
        /// it.
        /// </summary>
        internal static int BinkFileOpen(ref BinkNativeWrapper.BINKIO bnkio, [In, MarshalAs(UnmanagedType.LPStr)]IntPtr key,
                                                 uint flags)
        {
            bnkio.ReadHeader = ReadHeaderDelegate;
            bnkio.ReadFrame = ReadFrameDelegate;
            bnkio.GetBufferSize = GetBufferSizeDelegate;
            bnkio.SetInfo = SetInfoDelegate;
            bnkio.Idle = IdleDelegate;
            bnkio.Close = CloseDelegate;
            bnkio.BGControl = BgControlDelegate;
            // The key is kept as the handle to the reader and is never read as a string.
            bnkio.iodata = key;

            return 1;
        }

        internal static uint BinkFileReadHeader(ref BinkNativeWrapper.BINKIO bnkio, int offset,
                                                        IntPtr dest,
                                                        uint size)
        {
            return (NativeObject.Cast<BinkIoSystem>(bnkio.iodata)).ReadHeader(offset, dest, size);
        }

        internal static uint BinkFileReadFrame(ref BinkNativeWrapper.BINKIO bnkio, uint framenum, int origofs,
                                                       IntPtr dest,
                                                       uint size)
        {
            // The destination pointer is widened to a 64-bit address for the managed reader.
            return (NativeObject.Cast<BinkIoSystem>(bnkio.iodata)).ReadFrame(framenum, origofs, dest.ToInt64(), size);
        }

        /// <summary>
        /// Accepts the buffer size Bink suggests, unchanged.
        /// </summary>
        internal static uint BinkFileGetBufferSize(ref BinkNativeWrapper.BINKIO bnkio, uint size)
        {
            return size;
        }

        /// <summary>
        /// Intentionally empty: the cache hints and the simulate flag are ignored.
        /// </summary>
        internal static void BinkFileSetInfo(ref BinkNativeWrapper.BINKIO bnkio, IntPtr buf, uint size, uint fileSize,
                                                     uint simulate)
        {
        }

        /// <summary>
        /// Returning 0 means Bink never self-suspends or aborts its I/O thread on this reader's
        /// account.
        /// </summary>
        internal static uint BinkFileIdle(ref BinkNativeWrapper.BINKIO bnkio)
        {
            return 0;
        }

        internal static void BinkFileClose(ref BinkNativeWrapper.BINKIO bnkio)
        {
            // Disposes the reader behind iodata, so no callback for this BINKIO may run after
            // Close.
            NativeObject.Cast<BinkIoSystem>(bnkio.iodata).Dispose();
        }

        /// <summary>
        /// Always returns 0, whatever the control code.
        /// </summary>
        internal static int BinkFileBgControl(ref BinkNativeWrapper.BINKIO bnkio, uint control)
        {
            return 0;
        }
    }
}
