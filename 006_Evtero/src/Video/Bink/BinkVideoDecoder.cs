/*
 * Wraps the native Bink decoder in two modes: random access by frame number, and playback paced by
 * the audio clock with decoding on a shared background thread. Both modes open the handle through
 * a BinkIoSystem and read size, frame rate and plane layout from the native structs. They hand out
 * raw frames that point straight into the decoder's two frame buffer sets. The audio-synced
 * decoder ties its sound volume to the mastering and submix voices, and it retains a
 * BinkVideoDecoderThread for as long as it lives.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Evtero.Internal.NativeBindings.Bink;
using Evtero.Utils;
using static Evtero.Internal.NativeBindings.Bink.BinkNativeWrapper;

namespace Evtero.Video.Bink
{
    public class BinkVideoDecoderBase : Disposable
    {
        private const uint BINKOEXTERNALIO = 0x00100000;
        private const uint BINKOCUSTOMIO = 0x01000000;
        private const uint BINKOCUSTOMDATA = 0x02000000;
        private const uint BINKODONTRECOVER = 0x08000000;

        /// <summary>
        /// Reads the first three bytes and accepts the signatures BIK or KB2. The stream position
        /// is advanced and not restored. A stream shorter than three bytes leaves zeros in the
        /// buffer and yields false.
        /// </summary>
        public static bool IsCompatible(Stream ms)
        {
            var buf = new byte[3];
            ms.Read(buf, 0, 3);
            return (buf[0] == 'B' && buf[1] == 'I' && buf[2] == 'K') || (buf[0] == 'K' && buf[1] == 'B' && buf[2] == '2');
        }

        /// <summary>
        /// Every open adds external and custom IO, custom data and no-recover to the caller's
        /// flags. It installs BinkFileOpen as the open callback, so reads go through the
        /// BinkIoSystem whose handle is passed in. A zero handle means failure: the native error
        /// text is logged and zero is returned.
        /// </summary>
        internal static nint OpenBinkHandle(ref BINK_OPEN_OPTIONS openOptions, uint binkFlags, nint handleIo)
        {
            binkFlags |= BINKOEXTERNALIO;
            openOptions.IOBufferSize = 1;

            binkFlags |= BINKOCUSTOMIO;
            openOptions.UserOpen = BinkIoSystemNativeBinding.BinkFileOpen;

            binkFlags |= BINKOCUSTOMDATA;
            binkFlags |= BINKODONTRECOVER;

            nint binkHandle = NativeMethods.BinkOpenWithOptions(handleIo, ref openOptions, binkFlags);
            if (binkHandle == IntPtr.Zero)
            {
                Dev.Log.WriteLine("Failed to create bink video decoder {0}", Marshal.PtrToStringAnsi(NativeMethods.BinkGetError()));
            }
            return binkHandle;
        }

        protected readonly VideoDescriptionYuv VideoDescription = new VideoDescriptionYuv();

        /// <summary>
        /// Holds one raw frame per native frame buffer set. They keep pointers to the planes, so
        /// their contents change as the decoder writes into those buffers.
        /// </summary>
        private readonly VideoFrameYuvRaw[] _frames = new VideoFrameYuvRaw[2];

        protected unsafe BinkVideoDecoderBase(nint binkHandle)
        {
            BinkHandle = binkHandle;

            var pbink = (BINK*)binkHandle;
            VideoDescription.FrameWidth = pbink->Width;

            VideoDescription.FrameHeight = pbink->Height;
            VideoDescription.TotalFrames = pbink->Frames;
            // Frame rate is a ratio; for example 30000 / 1001 gives about 29.97 frames per second.
            VideoDescription.FrameRate = (float)pbink->FrameRate / pbink->FrameRateDiv;
            _fb = (BINKFRAMEBUFFERS*)pbink->FrameBuffers;
            // Alpha is detected from the allocation flag of the first buffer set's alpha plane,
            // and when present it is treated as premultiplied.
            if (_fb->Frame1.APlane.Allocate == 1)
            {
                VideoDescription.Alpha = true;
                VideoDescription.PremultAlpha = true;
            }
            else
            {
                VideoDescription.Alpha = false;
            }

            var frameBufferSize = new Size((int)_fb->YABufferWidth, (int)_fb->YABufferHeight);
            // The U and V sizes both come from the cB plane pitch and the shared chroma height.
            var yuvBufferSize = new Size((int)_fb->Frame1.cBPlane.BufferPitch, (int)_fb->cRcBBufferHeight);

            // The x scale compares the luma width, less one when the width is a multiple of 4,
            // with twice the chroma pitch. For example, width 640, chroma pitch 320, height 480
            // and chroma height 240 give (639 / 640, 480 / 480), about (0.998, 1.0).
            int tailWith = (frameBufferSize.Width%4 != 0) ? 0 : 1;
            var uvCoordScale = new Vector2D((frameBufferSize.Width - tailWith)/(float) (_fb->Frame1.cBPlane.BufferPitch*2), frameBufferSize.Height/(float) (_fb->cRcBBufferHeight*2));

            VideoDescription.FrameBufferSize = frameBufferSize;
            VideoDescription.UBufferSize = yuvBufferSize;
            VideoDescription.VBufferSize = yuvBufferSize;
            VideoDescription.UvTexCoordScale = uvCoordScale;

            _frames[0] = new VideoFrameYuvRaw();
            _frames[1] = new VideoFrameYuvRaw();
            // Plane pointers are captured once here; no pixel data is copied.
            SetFrameData(ref _fb->Frame1, _frames[0]);
            SetFrameData(ref _fb->Frame2, _frames[1]);

            VideoDescription.FrameFormat = VideoFrameFormat.Yuv;

            if (VideoDescription.Alpha)
            {
                VideoDescription.ABufferSize = frameBufferSize;
            }
        }

        private unsafe int CalculateFrameBufferSize()
        {
            return (int)(2 * _fb->TotalFrames * _fb->YABufferHeight * _fb->YABufferWidth+
                   2 * _fb->TotalFrames * _fb->cRcBBufferHeight * _fb->cRcBBufferWidth/4);
        }

        private static void SetFrameData(ref BINKFRAMEPLANESET fp, VideoFrameYuvRaw fr)
        {
            fr.FrameBuffer = fp.YPlane.Buffer;
            fr.UBuffer = fp.cRPlane.Buffer;
            fr.VBuffer = fp.cBPlane.Buffer;
            fr.ABuffer = fp.APlane.Buffer;
        }

        protected unsafe void UpdateCurrentFrame(int frameNumber)
        {
            // FrameNum in the frame buffers names the set that holds the newest decode. It is used
            // directly as the index into the two-element array, so it must be 0 or 1.
            _texturesIndex = (int)_fb->FrameNum;
            _frames[_texturesIndex].FrameNumber = frameNumber;
        }

        protected VideoFrameYuvRaw GetCurrentFrame()
        {
            return _frames[_texturesIndex];
        }

        /// <summary>
        /// Only the native handle is closed here, and only on explicit disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                NativeMethods.BinkClose(BinkHandle);
            }
        }

        protected readonly nint BinkHandle;

        private readonly unsafe BINKFRAMEBUFFERS* _fb;

        private int _texturesIndex;
    }

    public class BinkVideoDecoder : BinkVideoDecoderBase, IVideoDecoder
    {
        private const uint BINKNOSKIP = 0x00004000;

        /// <summary>
        /// Opens with BINKNOSKIP and no audio tracks. On failure the IO object is disposed,
        /// dropping its stream reference, and null is returned.
        /// </summary>
        public static BinkVideoDecoder CreateVideoDecoder(Stream stream, int bufferSize)
        {
            var openOptions = new BINK_OPEN_OPTIONS
            {
                TotTracks = 0,
                TrackNums = IntPtr.Zero
            };

            var ioSystem = new BinkIoSystem(stream, bufferSize);
            nint binkHandle = OpenBinkHandle(ref openOptions, BINKNOSKIP, ioSystem.Handle);
            if (binkHandle != IntPtr.Zero)
            {
                return new BinkVideoDecoder(binkHandle);
            }
            ioSystem.Dispose();
            return null;
        }

        protected BinkVideoDecoder(IntPtr binkHandle)
            : base(binkHandle)
        {
        }

        public VideoDescription Description
        {
            get { return VideoDescription; }
        }

        /// <summary>
        /// Bink numbers frames from 1, so requested frame n is sought as n + 1. _currentFrameNumber
        /// starts at 0, so the first call always decodes. Asking again for the same frame returns
        /// the already decoded buffer without seeking. For example, DecodeFrame(9) goes to native
        /// frame 10, decodes it and tags the result as frame 9.
        /// </summary>
        public VideoFrameRaw DecodeFrame(int frameNumber)
        {
            if (frameNumber < 0 || frameNumber >= Description.TotalFrames)
            {
                throw new ArgumentOutOfRangeException();
            }

            if (frameNumber + 1 != _currentFrameNumber)
            {
                _currentFrameNumber = frameNumber + 1;
                NativeMethods.BinkGoto(BinkHandle, (uint)_currentFrameNumber, 0);
                NativeMethods.BinkDoFrame(BinkHandle);
                UpdateCurrentFrame(frameNumber);
            }
            return GetCurrentFrame();
        }

        private int _currentFrameNumber;
    }

    public class BinkAudioSyncedVideoDecoder : BinkVideoDecoderBase, IAudioSyncedVideoDecoder
    {
        /// <summary>
        /// Wait time passed to BinkDoFrameAsyncWait in DecodeFrame.
        /// </summary>
        private const int BINK_ASYNC_WAIT = 0;

        /// <summary>
        /// Opens with default options and no extra flags. On failure the IO object is disposed and
        /// null is returned.
        /// </summary>
        public static BinkAudioSyncedVideoDecoder CreateAudioSyncedVideoDecoder(System.IO.Stream stream, int bufferSize, BinkVideoDecoderThread thread, Evtero.Audio.SubmixVoice voice)
        {
            var openOptions = new BINK_OPEN_OPTIONS();
            var ioSystem = new BinkIoSystem(stream, bufferSize);
            nint binkHandle = OpenBinkHandle(ref openOptions, 0, ioSystem.Handle);
            if (binkHandle != IntPtr.Zero)
            {
                return new BinkAudioSyncedVideoDecoder(binkHandle, thread, voice);
            }
            ioSystem.Dispose();
            return null;
        }

        /// <summary>
        /// Subscribes to both voices' volume events and retains the shared decode thread, which
        /// starts it for the first user. It then applies the initial volume and begins decoding the
        /// first frame in the background, so DecodeFrame can collect it later.
        /// </summary>
        protected BinkAudioSyncedVideoDecoder(IntPtr binkHandle, BinkVideoDecoderThread thread, Evtero.Audio.SubmixVoice voice)
            : base(binkHandle)
        {
            _volume = 1.0f;
            _masteringVoice = voice.AudioDevice.MasteringVoice;
            _masteringVoice.VolumeChanged += _masteringVoice_VolumeChanged;

            _voice = voice;
            _voice.VolumeChanged += _voice_VolumeChanged;

            _thread = thread;
            _thread.Retain();

            SetVolume(BinkHandle, _masteringVoice.Volume, _voice.Volume, _volume);

            NativeMethods.BinkDoFrameAsync(BinkHandle, _thread.ThreadIndex, _thread.ThreadIndex);
        }

        /// <summary>
        /// Native volume for track 0 is the product of the three factors scaled by 32768. For
        /// example, master 1.0, submix 0.5 and local 1.0 give 16384.
        /// </summary>
        private static void SetVolume(IntPtr handle, float masterVolume, float submixVolume, float volume)
        {
            NativeMethods.BinkSetVolume(handle, 0, (int) (masterVolume*submixVolume*volume*32768));
        }

        private void _voice_VolumeChanged(float volume)
        {
            SetVolume(BinkHandle, _masteringVoice.Volume, volume, _volume);
        }

        private void _masteringVoice_VolumeChanged(float masterVolume)
        {
            SetVolume(BinkHandle, masterVolume, _voice.Volume, _volume);
        }

        public VideoDescription Description
        {
            get { return VideoDescription; }
        }

        /// <summary>
        /// Stores the local factor so that later voice volume events keep combining it with the new
        /// master or submix value.
        /// </summary>
        public void SetVolume(float volume)
        {
            _volume = volume;
            SetVolume(BinkHandle, _masteringVoice.Volume, _voice.Volume, _volume);
        }

        /// <summary>
        /// Returns null until the first frame has been published.
        /// </summary>
        private VideoFrameRaw TryGetCurrentFrame()
        {
            if (!_haveFrame)
            {
                return null;
            }

            return GetCurrentFrame();
        }

        /// <summary>
        /// Each call returns the newest published frame and advances at most one frame. Nothing
        /// changes when the video is at its last frame, when BinkWait returns nonzero, or when the
        /// background decode has not finished.
        /// </summary>
        public unsafe VideoFrameRaw DecodeFrame()
        {
            var binkPtr = (BINK*) BinkHandle;
            bool lastFrame = binkPtr->FrameNum == binkPtr->Frames;
            if (lastFrame || NativeMethods.BinkWait(BinkHandle) != 0)
            {
                return TryGetCurrentFrame();
            }

            if (NativeMethods.BinkDoFrameAsyncWait(BinkHandle, BINK_ASYNC_WAIT) == 0)
            {
                return TryGetCurrentFrame();
            }

            // After advancing, a frame that BinkShouldSkip flags is not published. The next
            // background decode starts and the previous frame is returned.
            NativeMethods.BinkNextFrame(BinkHandle);
            if (NativeMethods.BinkShouldSkip(BinkHandle) != 0)
            {
                NativeMethods.BinkDoFrameAsync(BinkHandle, _thread.ThreadIndex, _thread.ThreadIndex);
                return TryGetCurrentFrame();
            }

            // The already advanced native frame number tags the frame, and the next decode is
            // queued right away.
            _haveFrame = true;
            UpdateCurrentFrame((int)binkPtr->FrameNum);

            NativeMethods.BinkDoFrameAsync(BinkHandle, _thread.ThreadIndex, _thread.ThreadIndex);
            return GetCurrentFrame();
        }

        /// <summary>
        /// Events are detached first, then the handle is closed, then the thread reference is
        /// released. For the last user, that release stops the thread and waits for it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _voice.VolumeChanged -= _voice_VolumeChanged;
                _masteringVoice.VolumeChanged -= _masteringVoice_VolumeChanged;
                base.Dispose(true);
                _thread.Release();
            }
        }

        private readonly BinkVideoDecoderThread _thread;
        private readonly Evtero.Audio.SubmixVoice _voice;
        private readonly Evtero.Audio.MasteringVoice _masteringVoice;
        private float _volume;
        private bool _haveFrame;
    }

    /// <summary>
    /// Reference-counted owner of one native async decode thread that several decoders can share.
    /// The first Retain starts it, and the last Release requests a stop and blocks until it ends. A
    /// Release without a matching Retain throws.
    /// </summary>
    public class BinkVideoDecoderThread
    {
        public BinkVideoDecoderThread(int threadIndex, nint asyncParameter)
        {
            ThreadIndex = threadIndex;
            AsyncParameter = asyncParameter;
            _useCount = 0;
        }

        public void Retain()
        {
            lock (_lock)
            {
                if (_useCount == 0)
                {
                    NativeMethods.BinkStartAsyncThread(ThreadIndex, AsyncParameter);
                }
                _useCount++;
            }
        }

        public void Release()
        {
            lock (_lock)
            {
                if (_useCount < 1)
                {
                    throw new InvalidOperationException();
                }
                _useCount--;
                if (_useCount == 0)
                {
                    NativeMethods.BinkRequestStopAsyncThread(ThreadIndex);
                    NativeMethods.BinkWaitStopAsyncThread(ThreadIndex);
                }
            }
        }

        public readonly int ThreadIndex;

        public readonly nint AsyncParameter;

        private readonly object _lock = new object();

        private int _useCount;
    }
}
