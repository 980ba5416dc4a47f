/*
 * Interactive widget node that keeps its visual state as flags and raises StateChanged whenever
 * the combined flags change. Disabled, Hover and Checked set or clear single bits through the
 * WidgetState setter. Touch capture is kept apart in internal flags and raises no event.
 * DispatchEvent handles touch, pointer-move and hover events only while the widget is enabled,
 * testing positions against TouchableArea. It then passes every event to EventOccured listeners.
 */
using System;
using Evtero.Components;
using Evtero.Events;

namespace Evtero.Scene.V3.Widgets
{
    public class WidgetNode : ControlNode
    {
        private WidgetState _states;

        private WidgetInternalState _internalStates;

        /// <summary>
        /// Area used by IsInPoint to test touch and pointer-move locations.
        /// </summary>
        public Rectangle TouchableArea;

        public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

        public event Action<int> StateChanged;

        public event Action<AbstractTouchEvent> TouchEvent;

        public event Action<ContainerNode, Event> EventOccured;

        public override PropertyMap GetPropertyMap()
        {
            return WidgetNode.PropertyMap;
        }

        protected static PropertyMap RegisterProperties(PropertyMap map)
        {
            map.Register<WidgetNode, Rectangle>("TouchArea", 
                (o, v) => o.TouchableArea = v,
                o => o.TouchableArea);
            // Touchable is the inverse of Disabled and is registered with a default of true.
            map.Register<WidgetNode, bool>("Touchable", 
                (o, v) => o.Disabled = !v,
                o => !o.Disabled, true);
            return AbstractNode.RegisterProperties(map);
        }

        public WidgetNode(Game game, int capacity = 0)
            : base(game, capacity)
        {
            _states = WidgetState.Normal;
        }

        public bool Disabled
        {
            get
            {
                return (_states & WidgetState.Disabled) != 0;
            }
            set
            {
                // Hover is cleared before Disabled is set, so a disabled widget never stays
                // hovered. Example: from Hover|Checked this raises StateChanged twice, first with
                // Checked and then with Checked|Disabled.
                if (value)
                {
                    UnsetStateBits(WidgetState.Hover);
                    SetStateBits(WidgetState.Disabled);
                }
                else
                {
                    UnsetStateBits(WidgetState.Disabled);
                }
            }
        }

        public bool Hover
        {
            get
            {
                return (_states & WidgetState.Hover) != 0;
            }
            set
            {
                if (value)
                {
                    SetStateBits(WidgetState.Hover);
                }
                else
                {
                    UnsetStateBits(WidgetState.Hover);
                }
            }
        }

        public bool Checked
        {
            get
            {
                return (_states & WidgetState.Checked) != 0;
            }
            set
            {
                if (value)
                {
                    SetStateBits(WidgetState.Checked);
                }
                else
                {
                    UnsetStateBits(WidgetState.Checked);
                }
            }
        }


        public WidgetState WidgetState
        {
            get
            {
                return _states;
            }
            set
            {
                // StateChanged fires only on a real change, so setting an already set bit raises
                // nothing. Listeners get the flags as an int.
                if (_states != value)
                {
                    _states = value;
                    if (StateChanged != null)
                    {
                        StateChanged((int)_states);
                    }
                }
            }
        }

        protected bool CaptureTouch
        {
            get
            {
                return (_internalStates & WidgetInternalState.CaptureTouch) != WidgetInternalState.Normal;
            }
            set
            {
                if (value)
                {
                    SetInternalStateBits(WidgetInternalState.CaptureTouch);
                }
                else
                {
                    UnsetInternalStateBits(WidgetInternalState.CaptureTouch);
                }
            }
        }

        protected void SetInternalStateBits(WidgetInternalState state)
        {
            _internalStates |= state;
        }

        protected void UnsetInternalStateBits(WidgetInternalState state)
        {
            _internalStates &= ~state;
        }


        public void SetStateBits(WidgetState state)
        {
            // Going through the WidgetState property makes each bit change raise StateChanged.
            WidgetState |= state;
        }

        public void UnsetStateBits(WidgetState state)
        {
            WidgetState &= ~state;
        }

        public bool IsInPoint(Point point)
        {
            return IsInPoint(point, TouchableArea);
        }

        public override void DispatchEvent(Event e)
        {
            // A disabled widget skips touch, pointer-move and hover handling but still reaches
            // DoEvent below.
            if (!Disabled)
            {
                AbstractTouchEvent tEvent = e as AbstractTouchEvent;
                if (tEvent != null && IsInPoint(tEvent.Touch.Location))
                {
                    // Only an event of type TouchEvent starts capture. An UpEvent or
                    // CancelTouchEvent ends it after the handlers run, so OnTouch and listeners
                    // still see capture set during the final event.
                    if (e is TouchEvent)
                    {
                        CaptureTouch = true;
                    }
                    OnTouch(tEvent);
                    DoTouchEvent(tEvent);
                    if (e is UpEvent || e is CancelTouchEvent)
                    {
                        CaptureTouch = false;
                    }
                }

                PointerMoveEvent pmEvent = e as PointerMoveEvent;
                // A pointer move is accepted only when it falls inside TouchableArea.
                if (pmEvent != null && IsInPoint(pmEvent.Touch.Location))
                {
                    pmEvent.Accept(this);
                }

                HoverEvent hEvent = e as HoverEvent;
                // Hover events are applied and accepted with no area test.
                if(hEvent != null)
                {
                    Hover = hEvent.Hover;
                    hEvent.Accept(this);
                }
            }
            // Runs for every event, enabled or not.
            DoEvent(e);
        }

        /// <summary>
        /// Hook for subclasses, called before TouchEvent listeners.
        /// </summary>
        protected virtual void OnTouch(AbstractTouchEvent e)
        {
        }

        protected void DoTouchEvent(AbstractTouchEvent e)
        {
            if (TouchEvent != null)
            {
                TouchEvent(e);
            }
        }

        protected void DoEvent(Event e)
        {
            if (EventOccured != null)
            {
                EventOccured(this, e);
            }
        }
    }
}
