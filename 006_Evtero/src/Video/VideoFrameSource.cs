/*
 * Turns raw decoded frames into texture-backed frames for drawing. A texture manager is built
 * lazily from the first description seen. The last converted frame is cached by frame number, so
 * repeated requests for one frame upload once. The two subclasses differ in where raw frames come
 * from: one decodes by frame number, the other polls an audio-paced decoder. Losing the graphics
 * context drops the cached frame, so the next request uploads again.
 */
using System;
using Evtero.Graphics;
using Evtero.Utils;

namespace Evtero.Video
{
    public class VideoFrameSource : GraphicsObject
    {
        protected VideoFrameSource(IGraphicsDevice device)
            : base(device)
        {
        }

        /// <summary>
        /// Returns null when either argument is null. The texture manager is created only on the
        /// first call, so later descriptions never change it, and the cache compares frame numbers
        /// only.
        /// </summary>
        public VideoFrame GetFrame(VideoDescription description, VideoFrameRaw frame)
        {
            VideoFrame result = null;
            if (description != null && frame != null)
            {
                if (_textureManager == null)
                {
                    _textureManager = CreateTextureManager(GraphicsDevice, description);
                }
                if (_lastVideoFrame == null || _lastVideoFrame.FrameNumber != frame.FrameNumber)
                {
                    _lastVideoFrame = Convert2VideoFrame(_textureManager, frame, description);
                }
                result = _lastVideoFrame;
            }
            return result;
        }

        /// <summary>
        /// Only YUV raw frames are supported and others throw. The description must then be a
        /// VideoDescriptionYuv, or the cast throws.
        /// </summary>
        public static VideoFrame Convert2VideoFrame(BufferedTexturesManager textureManager, VideoFrameRaw rawFrame, VideoDescription descr)
        {
            VideoFrame videoFrame;
            var yuvRawFrame = rawFrame as VideoFrameYuvRaw;
            if (yuvRawFrame != null)
            {
                videoFrame = Convert2YuvFrame(textureManager, yuvRawFrame, (VideoDescriptionYuv) descr);
            }
            else
            {
                throw new NotImplementedException();
            }
            return videoFrame;
        }

        /// <summary>
        /// Uploads the planes into the manager's textures and reads them back in the order Y, U, V,
        /// then alpha when four are returned.
        /// </summary>
        private static VideoFrameYuv Convert2YuvFrame(BufferedTexturesManager textureManager, VideoFrameYuvRaw rawYuvFrame,
            VideoDescriptionYuv descr)
        {
            var videoFrame = new VideoFrameYuv();
            videoFrame.FrameNumber = rawYuvFrame.FrameNumber;
            textureManager.SetTextureData(rawYuvFrame.FrameBuffer, rawYuvFrame.UBuffer, rawYuvFrame.VBuffer,
                rawYuvFrame.ABuffer);
            Texture2D[] textures = textureManager.GetTextures();
            videoFrame.FrameTexture = textures[0];
            videoFrame.UTexture = textures[1];
            videoFrame.VTexture = textures[2];

            if (textures.Length == 4)
            {
                videoFrame.ATexture = textures[3];
            }

            videoFrame.UvCoordinateScale = descr.UvTexCoordScale;
            return videoFrame;
        }

        /// <summary>
        /// Returns null for non-YUV descriptions. The alpha buffer size is passed only when the
        /// description has alpha, which yields the fourth texture read by Convert2YuvFrame.
        /// </summary>
        public static BufferedTexturesManager CreateTextureManager(IGraphicsDevice device, VideoDescription descr)
        {
            BufferedTexturesManager retval = null;
            var yuvDescr = descr as VideoDescriptionYuv;
            if (yuvDescr != null)
            {
                if (yuvDescr.Alpha)
                {
                    retval = new BufferedTexturesManager(device, DefaultVideoBufferLevel, SurfaceFormat.Luminance,
                        yuvDescr.PremultAlpha, yuvDescr.FrameBufferSize, yuvDescr.UBufferSize, yuvDescr.VBufferSize,
                        yuvDescr.ABufferSize);
                }
                else
                {
                    retval = new BufferedTexturesManager(device, DefaultVideoBufferLevel, SurfaceFormat.Luminance,
                        yuvDescr.PremultAlpha, yuvDescr.FrameBufferSize, yuvDescr.UBufferSize, yuvDescr.VBufferSize);
                }
            }
            return retval;
        }

        protected override void OnContextLost()
        {
            _lastVideoFrame = null;
        }

        protected override void OnContextReady()
        {
        }

        /// <summary>
        /// The texture manager is disposed before the base class cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && _textureManager != null)
            {
                _textureManager.Dispose();
                _textureManager = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Buffer level given to every texture manager created afterwards; changing it does not
        /// affect managers that already exist.
        /// </summary>
        public static int DefaultVideoBufferLevel = 3;
        private VideoFrame _lastVideoFrame;
        private BufferedTexturesManager _textureManager;
    }
    
    public class VideoDecoderFrameSource : VideoFrameSource
    {
        /// <summary>
        /// Holds a reference on the decoder from construction until Dispose releases it.
        /// </summary>
        public VideoDecoderFrameSource(IGraphicsDevice device, IVideoDecoder decoder)
            : base(device)
        {
            if (decoder == null)
            {
                throw new InvalidOperationException("decoder is null");
            }
            _decoder = decoder;
            _decoder.AddReference();
        }

        public VideoDescription Description
        {
            get { return _decoder.Description; }
        }
        
        /// <summary>
        /// Frames outside 0 to TotalFrames - 1 return null. A decode happens only when the
        /// requested number differs from the last raw frame's, and the base cache in turn skips a
        /// repeated texture upload.
        /// </summary>
        public VideoFrame GetFrame(int frame)
        {
            VideoDescription descr = _decoder.Description;
            if (frame >= 0 && frame < descr.TotalFrames)
            {
                if (_lastRawFrame == null || _lastRawFrame.FrameNumber != frame)
                {
                    _lastRawFrame = _decoder.DecodeFrame(frame);
                }
                return GetFrame(descr, _lastRawFrame);
            }
            return null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _decoder.Release();
            }
            base.Dispose(disposing);
        }

        private readonly IVideoDecoder _decoder;
        private VideoFrameRaw _lastRawFrame;
    }

    public class AudioSyncedVideoDecoderFrameSource : VideoFrameSource
    {
        public AudioSyncedVideoDecoderFrameSource(IGraphicsDevice device, IAudioSyncedVideoDecoder decoder)
            : base(device)
        {
            if (decoder == null)
            {
                throw new InvalidOperationException("decoder is null");
            }
            _decoder = decoder;
            _decoder.AddReference();
        }

        public void SetVolume(float volume)
        {
            _decoder.SetVolume(volume);
        }

        public VideoDescription Description
        {
            get 
            {
                return _decoder.Description;
            }
        }

        /// <summary>
        /// Each call lets the decoder advance on its own clock. The result is null until the
        /// decoder publishes its first frame, and an unchanged frame number reuses the cached
        /// textures.
        /// </summary>
        public VideoFrame GetFrame()
        {
            VideoDescription descr = _decoder.Description;
            VideoFrameRaw rawFrame = _decoder.DecodeFrame();
            return GetFrame(descr, rawFrame);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _decoder.Release();
            }
            base.Dispose(disposing);
        }

        private readonly IAudioSyncedVideoDecoder _decoder;
    }
}
