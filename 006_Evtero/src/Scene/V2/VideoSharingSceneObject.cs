/*
 * Decodes one video by name and fans its frames out to registered VideoFrameSceneObject outputs.
 * OnInitialize opens the stream, asks the game's IVideoDecoderProvider for a decoder, wraps it in
 * a VideoDecoderFrameSource and pushes its description to outputs already registered; AddOutput
 * handles outputs added after that. Each Update assigns the frame at index Frame to every output,
 * and OnDeinitialize disposes the source.
 */
using System.Collections.Generic;
using Evtero.Content;
using Evtero.Media;
using Evtero.Models;
using Evtero.Video;
using Evtero.Components;
namespace Evtero.Scene.V2
{
    public class VideoSharingSceneObject : SceneObject
    {
        readonly List<VideoFrameSceneObject> _outputs;
        VideoDecoderFrameSource _videoFrameSource;
        public readonly IContentManager ContentManager;
        public string VideoName;
        public int Frame;
        public override PropertyMap GetPropertyMap()
        {
            return PropertyMap;
        }
        public static readonly PropertyMap PropertyMap
            = RegisterProperties(new PropertyMap());
        protected static PropertyMap RegisterProperties(PropertyMap map)
        {
            map.Register<VideoSharingSceneObject, string>("VideoName",
                                                        (o, v) => o.VideoName = v,
                                                          o => o.VideoName);
            map.Register<VideoSharingSceneObject, int>("Frame",
                                                        (o, v) => o.Frame = v,
                                                          o => o.Frame);
            return SceneObject.RegisterProperties(map);
        }
        #region lifecycle
        public VideoSharingSceneObject(Game game, IContentManager manager)
            : base(game)
        {
            // Starts with room for 10 outputs; the list grows past that as needed.
            _outputs = new List<VideoFrameSceneObject>(10);
            ContentManager = manager;
        }
        #endregion
        #region initialization
        protected override void OnInitialize()
        {
            base.OnInitialize();
            if (!string.IsNullOrEmpty(VideoName))
            {
                var stream = ContentManager.OpenStream(VideoName);
                // A missing stream or a null decoder leaves no frame source, and Update then
                // leaves the outputs unchanged.
                if (stream != null)
                {
                    var player = Game.MediaProviders.GetProvider<IVideoDecoderProvider>();
                    var videoDecoder = player.GetVideoDecoder(stream);
                    if (videoDecoder != null)
                    {
                        _videoFrameSource = new VideoDecoderFrameSource(GraphicsDevice, videoDecoder);
                        for (int i = 0; i < _outputs.Count; i++)
                        {
                            _outputs[i].VideoDescription = _videoFrameSource.Description;
                        }
                    }
                }
            }
        }
        protected override void OnDeinitialize()
        {
            if (_videoFrameSource != null)
            {
                _videoFrameSource.Dispose();
            }
            base.OnDeinitialize();
        }
        public void AddOutput(VideoFrameSceneObject sceneObject)
        {
            // Before initialization only the list is updated; the description reaches the output
            // through OnInitialize's loop.
            if (IsInitialized && _videoFrameSource != null)
            {
                sceneObject.VideoDescription = _videoFrameSource.Description;
            }
            _outputs.Add(sceneObject);
        }
        public void RemoveOutput(VideoFrameSceneObject sceneObject)
        {
            // A removed output keeps the last frame and description it was given.
            _outputs.Remove(sceneObject);
        }
        #endregion
        #region update loop
        public override void Update(GameTime time, TransformModel transformModel, ColorCorrectionModel colorModel, AbstractModel[] customModels)
        {
            base.Update(time, transformModel, colorModel, customModels);
            if (_videoFrameSource != null)
            {
                for (int i = 0; i < _outputs.Count; i++)
                {
                    var output = _outputs[i];
                    // GetFrame is called once per output with the same index, so every output gets
                    // the frame for Frame.
                    output.VideoFrame = _videoFrameSource.GetFrame(Frame);
                }
            }
        }
        #endregion
    }
}
