/*
 * Wraps a single-button scene as a custom room selector item. InitializeComponents finds
 * CustomItemBtn, forwards its clicks to the public CustomitemCommand action, then finds the
 * Container object nested inside that button, and both are exposed through read-only properties.
 */
using Evtero.Content;
using Evtero.Events;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common;
using SF.Common.UI;
using System;

namespace UI.Common
{
    [SceneResource("UI/Common/sceneRoomSelectorCustomItem.object", ScreenConstructor.SCENE)]
    public class RoomSelectorCustomItem : UIControl
    {
        private Button _customItemBtn;
        public void CustomItemBtn_Up() { _customItemBtn.StateMachine.SendEvent(new ParamEvent<string>("up")); }
        public Action CustomitemCommand;
        private SceneObject _container;

        public Button Button
        {
            get { return _customItemBtn; }
        }

        public SceneObject Container
        {
            get { return _container; }
        }

        public RoomSelectorCustomItem(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager)
        {
        }

        protected override void InitializeComponents()
        {
            _customItemBtn = _sceneObject.FindById<Button>("CustomItemBtn");
            _customItemBtn.Clicked += () =>
            {
                // The field is read at click time, so a null command makes the click a no-op and a
                // later assignment is picked up.
                if (CustomitemCommand != null)
                    CustomitemCommand();
            };
            // Container is searched under the button, so the button lookup has to come first.
            _container = _customItemBtn.FindById<SceneObject>("Container");
            base.InitializeComponents();
        }
    }
}
