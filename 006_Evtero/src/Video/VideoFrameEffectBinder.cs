/*
 * Maps a video description to the effect interface that can draw it, and fills such an effect with
 * a frame's extra textures. Only the YUV format is recognised. Other formats or a null description
 * give a null type, and a non-YUV frame or an effect without IYuvConversion leaves the effect
 * unchanged.
 */
using System;
using Evtero.Graphics;

namespace Evtero.Video
{
    public class VideoFrameEffectBinder : IVideoFrameEffectBinder
    {
        public static IVideoFrameEffectBinder DefaultBinder = new VideoFrameEffectBinder();

        public Type Description2EffectType(VideoDescription description)
        {
            Type effectType = null;
            if (description != null && description.FrameFormat == VideoFrameFormat.Yuv)
            {
                effectType = typeof(IYuvConversion);
            }
            return effectType;
        }

        /// <summary>
        /// The luma texture is not set here, only U, V, alpha and the chroma coordinate scale.
        /// </summary>
        public void SetupEffect(Effect effect, VideoFrame frame)
        {
            VideoFrameYuv yuvFrame = frame as VideoFrameYuv;
            if (yuvFrame != null)
            {
                var yuvConversion = effect as IYuvConversion;
                if (yuvConversion != null)
                {
                    yuvConversion.U = yuvFrame.UTexture;
                    yuvConversion.V = yuvFrame.VTexture;
                    yuvConversion.A = yuvFrame.ATexture;
                    yuvConversion.SetUvTexCoordScale(ref yuvFrame.UvCoordinateScale);
                }
            }
        }
    }
}
