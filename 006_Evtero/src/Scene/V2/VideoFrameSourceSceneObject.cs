/*
 * Video frame scene object that shows one frame, picked by the Frame property, from an assigned
 * VideoDecoderFrameSource. The frame is fetched on every Update and again when the graphics device
 * reports its context ready while the root is in game. Assigning a different source clears the
 * current frame and copies the new source's description.
 */
using Evtero.Video;
using Evtero.Models;
using Evtero.Components;
namespace Evtero.Scene.V2
{
    public class VideoFrameSourceSceneObject : VideoFrameSceneObject
    {
        VideoDecoderFrameSource _videoFrameSource;
        public int Frame;
        public override PropertyMap GetPropertyMap()
        {
            return PropertyMap;
        }
        public static new readonly PropertyMap PropertyMap
            = RegisterProperties(new PropertyMap());
        protected static new PropertyMap RegisterProperties(PropertyMap map)
        {
            map.Register<VideoFrameSourceSceneObject, int>("Frame",
                                                          (o, v) => o.Frame = v,
                                                            o => o.Frame);
            // Continues with TextureRendererSceneObject's registrations, which add the texture
            // renderer properties after Frame.
            return TextureRendererSceneObject.RegisterProperties(map);
        }
        #region lifecycle
        public VideoFrameSourceSceneObject(Game game)
            : base(game)
        {
            // Subscribed for the object's lifetime and removed in Dispose(true).
            GraphicsDevice.GraphicsContextualReady += GraphicsDevice_GraphicsContextualReady;
        }
        void GraphicsDevice_GraphicsContextualReady()
        {
            // Skipped when the root is not in game or no source is assigned.
            if (Root.InGame() && _videoFrameSource != null)
            {
                VideoFrame = _videoFrameSource.GetFrame(Frame);
            }
        }
        #endregion
        #region properties
        public VideoDecoderFrameSource VideoFrameSource
        {
            get
            {
                return _videoFrameSource;
            }
            set
            {
                if (_videoFrameSource != value)
                {
                    // Cleared before the switch so the old source's frame is not shown; assigning
                    // null clears the frame but leaves the previous description in place.
                    VideoFrame = null;
                    _videoFrameSource = value;
                    if (_videoFrameSource != null)
                    {
                        VideoDescription = _videoFrameSource.Description;
                    }
                }
            }
        }
        #endregion
        #region update loop
        public override void Update(GameTime time, TransformModel transformModel, ColorCorrectionModel colorCorrection, AbstractModel[] customModels)
        {
            base.Update(time, transformModel, colorCorrection, customModels);
            if (_videoFrameSource != null)
            {
                VideoFrame = _videoFrameSource.GetFrame(Frame);
            }
        }
        #endregion
        #region idisposable
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                GraphicsDevice.GraphicsContextualReady -= GraphicsDevice_GraphicsContextualReady;
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
