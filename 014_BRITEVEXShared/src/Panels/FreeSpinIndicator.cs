/*
 * Drives a scene object showing the free-spin count. It finds the FreeSpinsTxt text node, makes it
 * touchable, and raises PanelClick when a touch is released on it. Show sets the count and turns
 * the panel toggle on only if it is off, while Hide turns the toggle off.
 */
using System;
using SF.Common.Utils;
using Evtero;
using Evtero.Events;
using Evtero.Scene;
using Evtero.Scene.V2;

namespace BRITEVEX.Shared.Panels
{
    public class FreeSpinIndicator
    {
        private readonly SceneObject _sceneObject;
        private readonly TextRendererSceneObject _freeSpinsTxt;
        private readonly ToggleAction _freeSpinsPanelToggle;
        private int _count;

        public FreeSpinIndicator(SceneObject sceneObject)
        {
            _sceneObject = sceneObject;
            _freeSpinsTxt = _sceneObject.FindById<TextRendererSceneObject>("FreeSpinsTxt");
            // The first action sends ShowElement and the second sends HideElement to the scene
            // object's state machine.
            _freeSpinsPanelToggle = new ToggleAction(() => _sceneObject.StateMachine.SendEvent(new ParamEvent<string>("ShowElement")), 
                                                     () => _sceneObject.StateMachine.SendEvent(new ParamEvent<string>("HideElement")));
            // The touch area is sized from the text's size once, here, at construction.
            _freeSpinsTxt.TouchableArea = new Rectangle(0, 0, _freeSpinsTxt.Size.Width, _freeSpinsTxt.Size.Height);
            _freeSpinsTxt.IsTouchable = true;
            _freeSpinsTxt.TouchEvent += (o, touch) =>
            {
                if (touch is UpEvent)
                    PanelClick();
            };
        }

        public SceneObject SceneObject
        {
            get { return _sceneObject; }
        }

        public int Count
        {
            get { return _count; }
            set
            {
                // The text is rewritten only on change. Since _count starts at 0, Show(0) before
                // any other value leaves the text as loaded from the scene.
                if (_count != value)
                {
                    _count = value;
                    _freeSpinsTxt.Text = "FREE SPINS: " + _count;
                }
            }
        }

        public void Show(int value)
        {
            Count = value;
            // The IsOn check stops a repeated Show from toggling the panel back off.
            if(!_freeSpinsPanelToggle.IsOn)
                _freeSpinsPanelToggle.Toggle();
        }

        public void Hide()
        {
            _freeSpinsPanelToggle.ToggleOff();
        }

        /// <summary>
        /// The empty default handler lets the touch handler raise the event with no subscribers.
        /// </summary>
        public event Action PanelClick = () => { };
    }
}
