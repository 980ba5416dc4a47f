/*
 * Routes input events into a scene tree starting at Root, but only while Root.InGame() is true. A
 * TouchEvent starts a new touch. It is sent through Root, and whichever SceneObject accepts it
 * receives all later touch events directly. Pointer-move events go through Root, and the accepter
 * becomes the hovered object, with HoverEvent(false) sent to the old one and HoverEvent(true) to
 * the new one.
 */
using Evtero.Events;

namespace Evtero.Scene.V2
{
    public class EventPropagator
    {
        /// <summary>
        /// Object that accepted the last TouchEvent; null when none did or the accepter was not a
        /// SceneObject.
        /// </summary>
        private SceneObject _touchAccepter;
        private SceneObject _hovered;

        public SceneObject Root;

        public EventPropagator(SceneObject root)
        {
            Root = root;
        }

        public void SendEvent(Event e)
        {
            if (Root.InGame())
            {
                if (e is AbstractTouchEvent)
                {
                    if (e is TouchEvent)
                    {
                        // Clearing first means a rejected TouchEvent leaves no stale accepter, so
                        // later touch events fall through to Root.
                        _touchAccepter = null;
                        Root.SendEvent(e);
                        if (e.IsAccepted)
                        {
                            _touchAccepter = e.Accepter as SceneObject;
                        }
                        return;
                    }
                    // Example: a button accepted the TouchEvent; a following touch event goes only
                    // to that button's ProcessEvent, not through Root.
                    if (_touchAccepter != null)
                    {
                        SceneObject root = _touchAccepter.Root;
                        // If the accepter has left this tree, the event is dropped and not
                        // broadcast.
                        if (root == Root)
                        {
                            _touchAccepter.ProcessEvent(e);
                        }
                        return;
                    }
                }
                Root.SendEvent(e);
                PointerMoveEvent moveEvent = e as PointerMoveEvent;
                if (moveEvent != null)
                {
                    if (moveEvent.IsAccepted)
                    {
                        SceneObject newHovered = moveEvent.Accepter as SceneObject;
                        // Nothing is sent when the pointer stays over the same object.
                        if (newHovered != _hovered)
                        {
                            if (_hovered != null)
                            {
                                _hovered.ProcessEvent(new HoverEvent(false));
                            }
                            _hovered = newHovered;
                            if (_hovered != null)
                            {
                                _hovered.ProcessEvent(new HoverEvent(true));
                            }
                        }
                    }
                    else
                    {
                        // An unaccepted move clears hover on the previous object.
                        if (_hovered != null)
                        {
                            _hovered.ProcessEvent(new HoverEvent(false));
                        }
                        _hovered = null;
                    }
                }
            }
        }
    }
}
