/*
 * Binds a scene control to its scene resource and, at initialization, looks up the named child
 * nodes nested under the Mode node. Mode_Hide and Mode_Show each send one string event to Mode's
 * state machine and return without waiting.
 */
namespace UI.Common.InGameNotifications
{
    using System.Collections.Generic;
    using SOLMETOR.Areas.Share;
    using SOLMETOR.Resources.Core;
    using Evtero.Content;
    using Evtero.Scene.V2;
    using Evtero.Scene.V2.Widgets;
    using SF.Common.UI;
    using SF.Common.Utils;
    /// <summary>
    /// The attribute path decides which scene file backs this control, and the file is built as a
    /// scene control.
    /// </summary>
    [SceneResource(@"UI/Common/InGameNotifications/sceneFiveOfAKind.object", SF.Common.UI.ScreenConstructor.SceneControl)]
    public class FiveOfAKind : UIControl
    {
        private SceneObject _mode;

        private BitmapTextSceneObject _count;

        private RenderTargetSceneObject _rt;

        private IReadOnlyCollection<BitmapTextSceneObject> _modeCount2;

        private SceneObject _iconPlace;

        private SpriteSceneObject _defaultBitmap;

        public FiveOfAKind(SceneObject rootSceneObject, IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager)
        {
        }

        protected override void InitializeComponents()
        {
            _mode = _sceneObject.FindById<SceneObject>("Mode");
            _count = _mode.FindById<BitmapTextSceneObject>("Count");
            _rt = _mode.FindById<RenderTargetSceneObject>("rt");
            // FindAllById keeps every node with the id Count2 as a read-only collection, not just
            // one.
            _modeCount2 = _mode.FindAllById<BitmapTextSceneObject>("Count2");
            // The lookups follow the nesting: IconPlace sits under the render target node, and
            // DefaultBitmap under IconPlace.
            _iconPlace = _rt.FindById<SceneObject>("IconPlace");
            _defaultBitmap = _iconPlace.FindById<SpriteSceneObject>("DefaultBitmap");
            // Base initialization runs after all lookups, so the fields are already set when it
            // executes.
            base.InitializeComponents();
        }

        public void Mode_Hide()
        {
            _mode.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("hide"));
        }

        public void Mode_Show()
        {
            _mode.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("show"));
        }
    }
}
