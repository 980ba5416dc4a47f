/*
 * Win popup base that can embed a video scene object scaled to the width of its VideoContainer.
 * WithVideo places the video inside a new scene object scaled by the ratio of container width to
 * video width. It adds that wrapper to the container, starts the video and returns the popup. A
 * null video leaves the popup unchanged.
 */
using Evtero.Content;
using Evtero.Events;
using Evtero.Scene.V2;
using SF.Common;
using SF.Common.UI;

namespace BRITEVEX.Machines.UI.Popups.MegaWin
{
    public abstract class MegaWinWithVideoPopupBase : MegaWinPopupBase
    {
        private SceneObject _videoContainer;
        private SceneObject _video;

        protected MegaWinWithVideoPopupBase(SceneObject rootSceneObject, Navigator navigator, IHierarchicContentManager contentManager) : base(rootSceneObject, navigator, contentManager)
        {
        }

        protected override void InitializeComponents()
        {
            _videoContainer = _sceneObject.BfSearch<SceneObject>("VideoContainer");
            base.InitializeComponents();
        }

        public virtual MegaWinWithVideoPopupBase WithVideo(SceneObject video)
        {
            if (video == null)
                return this;

            _video = video;

            // Example: a container 800 wide and a video 1600 wide give a ratio of 0.5 on both
            // axes, keeping the video's aspect.
            var ratio = ((float)_videoContainer.Size.Width) / video.Size.Width;
            var _rescaleContainer = new SceneObject(Game);
            _rescaleContainer.TransformModel.Scale = new Evtero.Vector2D(ratio, ratio);
            _rescaleContainer.AddChild(video);

            _videoContainer.AddChild(_rescaleContainer);
            StartVideo(video);
            return this;
        }

        protected virtual void StartVideo(SceneObject video)
        {
            // A video without a state machine is still added to the container but is never sent
            // play.
            if (video.StateMachine != null)
            {
                video.StateMachine.SendEvent(new ParamEvent<string>("play"));
            }
        } 
    }
}
