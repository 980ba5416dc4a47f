/*
 * Scrollable viewport that moves one ContentView child by the negative of the scroll offset. Touch
 * and wheel input become Down, Move and Up calls on the ScrollBehavior. That behaviour and the
 * ScrollToBehavior report positions back through ChangePosition into the ContentOffset setter,
 * which moves the content, updates the scroll bars and raises Scroll. ScrollFinished from either
 * behaviour snaps the content to whole pixels and hides the bars. The viewport size must be known
 * by OnInitialize, where the scroll behaviour and the bars get their final parameters, and tap
 * detection runs alongside on points in this node's local space.
 */
using System;
using Evtero.Components;
using Evtero.Events;
using Evtero.Input;
using Evtero.Renderers;
using Evtero.Utils;

namespace Evtero.Scene.V3.Widgets {
    public class ScrollAreaNode : WidgetNode {
        /// <summary>
        /// Copied into WheelSensitivity by each new instance, so changing it later does not affect
        /// nodes that already exist.
        /// </summary>
        public static float DefaultWheelSensitivity = 1f;

        /// <summary>
        /// Last touch sample of the current drag, and the point each step's delta is measured from;
        /// it is null when no drag is in progress.
        /// </summary>
        private Touch _prevTouch;
        private TapBehaviour _tapBehaviour;

        private ScrollBehavior _scrollBehavior;
        private ScrollToBehavior _scrollToBehavior;
        private AbstractScrollBarNode _hBar;
        private AbstractScrollBarNode _vBar;
        private Size _viewPortSize;

        /// <summary>
        /// Holds all scrolled children; ContentOffset is derived from its position, negated.
        /// </summary>
        protected ContainerNode ContentView;
        /// <summary>
        /// Set once a drag has moved past MoveThreshold from its start point; from then on the
        /// children are cancelled and blocked until the drag ends.
        /// </summary>
        private bool _isScrolling;
        /// <summary>
        /// Compared against a squared distance, so a drag must move more than 15 units (15² = 225)
        /// before it counts as scrolling.
        /// </summary>
        private const float MoveThreshold = 225f;
        public float WheelSensitivity;

        public event Action<Vector2D> Scroll;

        /// <summary>
        /// ContentView must exist before the behaviour setters run, because they read its bounds;
        /// the viewport is still zero-sized here, and OnInitialize sends the real parameters again.
        /// </summary>
        public ScrollAreaNode(Game game, Size contentSize) : base(game) {
            WheelSensitivity = DefaultWheelSensitivity;
            ContentView = new ContainerNode(game) {
                BoundingRect = new Rectangle(0, 0, contentSize.Width, contentSize.Height)
            };
            AddChild(ContentView);
            TapBehaviour = new DefaultTapBehaviour();

            // Default scroll behavior
            ScrollBehaviour = new BounceableScrollBehavior(FramePulse);
            ScrollToBehaviour = new InterpolateScrollToBehavior(FramePulse);
            // Set after TapBehaviour is assigned, so it applies to the default tap behaviour just
            // created.
            TapBehaviour.Threshold = MoveThreshold;
        }

        protected override void OnInitialize() {
            base.OnInitialize();
            // If no viewport size was set, it falls back to this node's bounds and then to the
            // parent's bounds.
            if (_viewPortSize.IsZero) {
                _viewPortSize = BoundingRect.Size;
            }
            if (_viewPortSize.IsZero && Parent != null) {
                _viewPortSize = Parent.BoundingRect.Size;
            }
            // Without an explicit touch area, the whole viewport accepts touches.
            if (TouchableArea.IsEmpty) {
                TouchableArea = new Rectangle(0, 0, _viewPortSize.Width, _viewPortSize.Height);
            }
            UpdateScrollBarParams();

            _scrollBehavior.SetParams(_viewPortSize, ContentView.BoundingRect.Size);
        }

        public void AddContent(AbstractNode item) {
            if (item != null) {
                ContentView.AddChild(item);
            }
        }

        public void ScrollTo(Vector2D offset) {
            // Any running fling or bounce is cancelled so that the two behaviours do not both
            // drive the offset.
            _scrollBehavior.Cancel();
            _scrollToBehavior.Begin(ContentOffset, offset);
        }

        public void RemoveContent(AbstractNode item, ComponentRemoveMode mode) {
            if (item != null) {
                ContentView.RemoveChild(item, mode);
            }
        }

        public Size ViewportSize {
            get { return _viewPortSize; }
            set {
                // Limits are recomputed only on a real change; the null check covers a behaviour
                // cleared through ScrollBehaviour.
                if (!_viewPortSize.Equals(value)) {
                    _viewPortSize = value;
                    UpdateScrollBarParams();
                    if (_scrollBehavior != null) {
                        _scrollBehavior.SetParams(_viewPortSize, ContentView.BoundingRect.Size);
                    }
                }
            }
        }

        public Size ContentSize {
            get { return ContentView.BoundingRect.Size; }
            set {
                if (!ContentView.BoundingRect.Size.Equals(value)) {
                    // Content always keeps its origin at 0,0; scrolling moves ContentView's
                    // position instead.
                    ContentView.BoundingRect = new Rectangle(0, 0, value.Width, value.Height);
                    UpdateScrollBarParams();
                    if (_scrollBehavior != null) {
                        _scrollBehavior.SetParams(_viewPortSize, ContentView.BoundingRect.Size);
                    }
                }
            }
        }

        public Vector2D ContentOffset {
            // Offset is the negated position, so offset (10, 20) means the content is drawn at
            // (-10, -20).
            get { return new Vector2D(-ContentView.TransformModel.Position.X, -ContentView.TransformModel.Position.Y); }
            set {
                // Nothing here clamps the value, so an offset beyond the content is applied as
                // given.
                ContentView.TransformModel.Position = new Vector2D(-value.X, -value.Y);
                UpdateScrollBars();
                if (Scroll != null) {
                    Scroll(value);
                }
            }
        }

        /// <summary>
        /// A method is needed because a property setter cannot be subscribed as an event handler.
        /// </summary>
        private void SetContentOffset(Vector2D offset) {
            ContentOffset = offset;
        }

        public TapBehaviour TapBehaviour {
            get { return _tapBehaviour; }
            set {
                // Handlers move from the old behaviour to the new one, so only the current
                // behaviour calls OnPointTouch and OnPointTouchUp.
                if (_tapBehaviour != null) {
                    _tapBehaviour.PointTouch -= OnPointTouch;
                    _tapBehaviour.PointTouchUp -= OnPointTouchUp;
                }
                _tapBehaviour = value;
                if (_tapBehaviour != null) {
                    _tapBehaviour.PointTouch += OnPointTouch;
                    _tapBehaviour.PointTouchUp += OnPointTouchUp;
                }
            }
        }

        /// <summary>
        /// Hook for subclasses, called when the tap behaviour raises PointTouch.
        /// </summary>
        protected virtual void OnPointTouch(Vector2D point) {
        }

        protected virtual void OnPointTouchUp(Vector2D point) {
        }

        protected override void ProceedToChildren(Event e) {
            var pointerEvent = e as AbstractPointerEvent;
            if (pointerEvent != null) {
                // Pointer events outside the area never reach the children; touch events inside it
                // are marked ignored after the children have seen them.
                if (IsInPoint(pointerEvent.Touch.Location)) {
                    base.ProceedToChildren(e);
                    if (e is AbstractTouchEvent) {
                        e.Ignore();
                    }
                }
            } else {
                base.ProceedToChildren(e);
            }
        }

        public override void ProcessEvent(Event e) {
            var pointerEvent = e as AbstractTouchEvent;
            if (pointerEvent != null) {
                // Touch events go straight into ContentView and are marked ignored before the base
                // handling runs.
                ContentView.SendEvent(e);
                e.Ignore();
            }
            base.ProcessEvent(e);
        }

        public override void DispatchEvent(Event e) {
            if (!Disabled) {
                var wheelEvent = e as WheelEvent;
                // Wheel input is handled only while the node is enabled and the pointer is over
                // the area.
                if (wheelEvent != null && IsInPoint(wheelEvent.Touch.Location)) {
                    // Ends any drag in progress and cancels touches held by children, so the wheel
                    // step does not mix with a finger drag.
                    _prevTouch = null;

                    ContentView.SendEvent(new CancelTouchEvent(wheelEvent.Touch));
                    ShowScrollBars();

                    // The same delta is first put on both axes, and then one axis is zeroed.
                    float dy = (WheelSensitivity * wheelEvent.WheelDelta);
                    float dx = dy;

                    // A vertical wheel scrolls horizontally when the content fits the viewport
                    // height. For example, viewport height 300, content height 200 and delta 3
                    // with sensitivity 1 give dx = 3, dy = 0. Horizontal wheels mirror this, and
                    // any other direction keeps the delta on both axes.
                    if (wheelEvent.Direction == Direction.Vertical) {
                        if (_viewPortSize.Height >= ContentView.BoundingRect.Height) {
                            dy = 0;
                        } else {
                            dx = 0;
                        }
                    } else if (wheelEvent.Direction == Direction.Horizontal) {
                        if (_viewPortSize.Width >= ContentView.BoundingRect.Width) {
                            dx = 0;
                        } else {
                            dy = 0;
                        }
                    }
                    
                    // The wheel step goes through the same behaviour as a drag: a Down followed at
                    // once by an Up with a time of 1.
                    _scrollBehavior.Down(ContentView.TransformModel.Position);
                    _scrollBehavior.Up(ContentView.TransformModel.Position, dx, dy, 1);

                    wheelEvent.Accept(this);
                }
            }
            // Base dispatch runs for every event, including wheel events already accepted here.
            base.DispatchEvent(e);
        }

        protected override void OnTouch(AbstractTouchEvent e) {
            // Each event type first updates the drag state, and then the same event is passed to
            // the tap behaviour.
            var touchEvent = e as TouchEvent;
            var moveEvent = e as MoveEvent;
            var upEvent = e as UpEvent;
            var cancelEvent = e as CancelTouchEvent;

            if (touchEvent != null) {
                // Starting a drag stops any ScrollTo animation and resets the scrolling flag.
                _prevTouch = e.Touch;
                _scrollBehavior.Down(ContentView.TransformModel.Position);
                _isScrolling = false;
                _scrollToBehavior.Cancel();
            } else if (moveEvent != null) {
                if (_prevTouch != null) {
                    // Deltas are taken from the previous sample, while the threshold test below
                    // uses the distance from the original down point.
                    float dx = moveEvent.MoveTouch.Location.X - _prevTouch.Location.X;
                    float dy = moveEvent.MoveTouch.Location.Y - _prevTouch.Location.Y;
                    if (IsInPoint(moveEvent.MoveTouch.Location)) {
                        if (!_isScrolling) {
                            var down = moveEvent.Touch.Location;
                            var move = moveEvent.MoveTouch.Location;

                            var deltaX = down.X - move.X;
                            var deltaY = down.Y - move.Y;
                            // For example, with the down point at (0, 0), a move to (10, 10) gives
                            // 200, which is not above 225; a move to (12, 10) gives 244, and
                            // scrolling starts.
                            _isScrolling = deltaX * deltaX + deltaY * deltaY > MoveThreshold;

                            if (_isScrolling) {
                                // Once scrolling starts, the children get a cancel so their
                                // pending taps end, and ContentView stops receiving events until
                                // the drag ends.
                                ContentView.SendEvent(new CancelTouchEvent(moveEvent.Touch));
                                ContentView.BlockEvents = true;
                                ShowScrollBars();
                            }
                        }
                        // The content follows the finger even before the threshold is passed; the
                        // threshold only decides when the children are cancelled.
                        _scrollBehavior.Move(ContentView.TransformModel.Position, dx, dy,
                                             moveEvent.MoveTouch.Time - _prevTouch.Time);
                        _prevTouch = moveEvent.MoveTouch;

                    } else {
                        // Leaving the area ends the drag as if the finger were released, passing
                        // the last step and its time.
                        _scrollBehavior.Up(ContentView.TransformModel.Position, dx, dy,
                                           moveEvent.MoveTouch.Time - _prevTouch.Time);
                        _isScrolling = false;
                        _prevTouch = null;
                        ContentView.BlockEvents = false;
                    }
                }
            } else if (upEvent != null) {
                // Only a drag begun inside this node has _prevTouch set; an up without it does not
                // touch the scrolling state.
                if (_prevTouch != null) {
                    float dx = upEvent.UpTouch.Location.X - _prevTouch.Location.X;
                    float dy = upEvent.UpTouch.Location.Y - _prevTouch.Location.Y;
                    _scrollBehavior.Up(ContentView.TransformModel.Position, dx, dy, 
                                       upEvent.UpTouch.Time - _prevTouch.Time);
                    _prevTouch = null;
                    _isScrolling = false;
                    ContentView.BlockEvents = false;
                }
            } else if (cancelEvent != null && _prevTouch != null) {
                // A cancel ends the drag with zero movement and zero time.
                _scrollBehavior.Up(ContentView.TransformModel.Position, 0, 0, 0);
                _prevTouch = null;
                _isScrolling = false;
                ContentView.BlockEvents = false;
            }

            // The tap behaviour gets local coordinates; for a move it gets both the down point and
            // the current point.
            if (touchEvent != null) {
                var touchWorld = new Vector2D(e.Touch.Location);
                var touchLocal = TransformWorldToLocal(touchWorld);
                _tapBehaviour.OnDown(touchLocal);
            } else if (moveEvent != null) {
                var moveWorld = new Vector2D(moveEvent.Touch.Location);
                var moveLocal = TransformWorldToLocal(moveWorld);
                var moveTouchWorld = new Vector2D(moveEvent.MoveTouch.Location);
                var moveTouchLocal = TransformWorldToLocal(moveTouchWorld);
                _tapBehaviour.OnMove(moveLocal, moveTouchLocal);
            } else if (upEvent != null) {
                var upWorld = new Vector2D(upEvent.UpTouch.Location);
                var upLocal = TransformWorldToLocal(upWorld);
                _tapBehaviour.OnUp(upLocal);
            } else if (cancelEvent != null) {
                var upWorld = new Vector2D(cancelEvent.Touch.Location);
                var upLocal = TransformWorldToLocal(upWorld);
                _tapBehaviour.OnCancel(upLocal);
            }

            // Every touch event is accepted by this node, whichever branch ran.
            e.Accept(this);
        }

        public ScrollBehavior ScrollBehaviour {
            get { return _scrollBehavior; }
            set {
                // Both behaviours share SetContentOffset and OnScrollFinished; the handlers move
                // with the behaviour, so a replaced one no longer moves the content.
                if (_scrollBehavior != null) {
                    _scrollBehavior.ChangePosition -= SetContentOffset;
                    _scrollBehavior.ScrollFinished -= OnScrollFinished;
                }
                _scrollBehavior = value;
                if (_scrollBehavior != null) {
                    // SetParams is sent on assignment so that a behaviour set after initialization
                    // starts with the current sizes.
                    _scrollBehavior.SetParams(_viewPortSize, ContentView.BoundingRect.Size);
                    _scrollBehavior.ChangePosition += SetContentOffset;
                    _scrollBehavior.ScrollFinished += OnScrollFinished;
                }
            }
        }

        public ScrollToBehavior ScrollToBehaviour {
            get { return _scrollToBehavior; }
            set {
                if (_scrollToBehavior != null) {
                    _scrollToBehavior.ChangePosition -= SetContentOffset;
                    _scrollToBehavior.ScrollFinished -= OnScrollFinished;
                }
                _scrollToBehavior = value;
                if (_scrollToBehavior != null) {
                    _scrollToBehavior.ChangePosition += SetContentOffset;
                    _scrollToBehavior.ScrollFinished += OnScrollFinished;
                }
            }
        }

        private void OnScrollFinished() {
            // Snaps the content to whole pixels once motion stops, and Math.Round sends halves to
            // the even number, so -12.5 becomes -12. The position is written directly, so neither
            // Scroll nor the bar update runs for this step.
            ContentView.TransformModel.Position = new Vector2D(
                (float)Math.Round(ContentView.TransformModel.Position.X),
                (float)Math.Round(ContentView.TransformModel.Position.Y)
                );
            HideScrollBars();
        }

        public AbstractScrollBarNode HorizontalBar {
            get { return _hBar; }
            set {
                _hBar = value;
                // Before initialization, the bar is configured in OnInitialize instead.
                if (IsInitialized) {
                    UpdateScrollBarParams();
                }
            }
        }

        public AbstractScrollBarNode VerticalBar {
            get { return _vBar; }
            set {
                _vBar = value;
                if (IsInitialized) {
                    UpdateScrollBarParams();
                }
            }
        }

        /// <summary>
        /// Only positions are updated here; page and content sizes are set in
        /// UpdateScrollBarParams.
        /// </summary>
        private void UpdateScrollBars() {
            if (_hBar != null) {
                _hBar.NumericBar.ContentPosition = -ContentView.TransformModel.Position.X;
            }
            if (_vBar != null) {
                _vBar.NumericBar.ContentPosition = -ContentView.TransformModel.Position.Y;
            }
        }

        private void ShowScrollBars() {
            if (_hBar != null) {
                _hBar.Show();
            }
            if (_vBar != null) {
                _vBar.Show();
            }
        }

        private void HideScrollBars() {
            if (_hBar != null) {
                _hBar.Hide();
            }
            if (_vBar != null) {
                _vBar.Hide();
            }
        }

        /// <summary>
        /// Gives each bar its visible length and its full length along its axis, then its current
        /// position.
        /// </summary>
        private void UpdateScrollBarParams() {
            if (_hBar != null) {
                _hBar.NumericBar.SetContentParameters(_viewPortSize.Width, ContentView.BoundingRect.Width);
                _hBar.NumericBar.ContentPosition = -ContentView.TransformModel.Position.X;
            }
            if (_vBar != null) {
                _vBar.NumericBar.SetContentParameters(_viewPortSize.Height, ContentView.BoundingRect.Height);
                _vBar.NumericBar.ContentPosition = -ContentView.TransformModel.Position.Y;
            }
        }
    }
}
