/*
 * Exposes one button-click sound from a shared scene resource. InitializeComponents finds
 * BtnClickedSound by id, and the Play and Stop methods send "play" or "stop" to its state machine.
 */
#pragma warning disable

using Evtero;
using Evtero.Events;
using Evtero.Content;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common;
using SF.Common.UI;

namespace UI.Common
{
    using Defines = GlobalDefines;

    [SceneResource("UI/Common/sceneSounds.object")]
    public class Sounds: UIControl
    {
        SceneObject _btnClickedSound;

        public Sounds(SceneObject rootSceneObject, IHierarchicContentManager contentManager): base(rootSceneObject, contentManager)
        {
        }

        protected override void InitializeComponents()
        {
            _btnClickedSound = _sceneObject.FindById<SceneObject>("BtnClickedSound");
            base.InitializeComponents();
        }

        public void BtnClickedSound_Stop()
        {
            _btnClickedSound.StateMachine.SendEvent(new ParamEvent<string>("stop"));
        }

        public void BtnClickedSound_Play()
        {
            // _btnClickedSound is set only in InitializeComponents. Calling this method before
            // initialization dereferences a null field and throws.
            _btnClickedSound.StateMachine.SendEvent(new ParamEvent<string>("play"));
        }
    }
}
