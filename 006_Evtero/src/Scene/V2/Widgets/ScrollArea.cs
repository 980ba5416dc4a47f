/*
 * Provides a scrollable viewport whose content lives in a child ContentView, positioned at the
 * negated content offset. Touch and wheel input arrive through OnTouch and DispatchEvent and
 * become Down, Move and Up calls on the ScrollBehavior, while ScrollTo hands an animated move to
 * the ScrollToBehavior. Both behaviors report new positions through ChangePosition into
 * ContentOffset, which repositions the optional scroll bars and raises Scroll; their
 * ScrollFinished event rounds the position and hides the bars. A TapBehaviour receives the same
 * touch stream in local coordinates, and its PointTouch and PointTouchUp events call the virtual
 * OnPointTouch and OnPointTouchUp hooks that subclasses override.
 */
using System;
using Evtero.Components;
using Evtero.Utils;
using Evtero.Events;
using Evtero.Graphics;

namespace Evtero.Scene.V2.Widgets
{
    public class ScrollArea: SceneObject
    {
        /// <summary>
        /// Equals 1000/60, one frame at 60 frames per second measured in milliseconds; it is passed
        /// as the time step to the touch-driven Move and Up calls.
        /// </summary>
        const float DefaultFrameTime = 16.666666f;
        
        /// <summary>
        /// Each constructor copies this static default into WheelSensitivity, so changing it later
        /// affects only areas created afterwards.
        /// </summary>
        public static float DefaultWheelSensitivity = 1.0f;

        /// <summary>
        /// Multiplier applied to WheelEvent.WheelDelta in DispatchEvent before the step reaches the
        /// scroll behavior.
        /// </summary>
        public float WheelSensitivity;

        // Private members

        Input.Touch _prevTouch;
        /// <summary>
        /// _prevTouch holds the last touch used for move deltas; it is null when no drag is in
        /// progress, and the move, up and cancel branches of OnTouch do nothing to the scroll state
        /// while it is null.
        /// </summary>
        TapBehaviour _tapBehaviour;
        ScrollBehavior _scrollBehavior;
        ScrollToBehavior _scrollToBehavior;
        IScrollBar _hBar;
        IScrollBar _vBar;

        // Protected members

        protected SceneObject ContentView;

        /// <summary>
        /// Becomes true once a drag passes MoveThreshold; while true, ContentView has BlockEvents
        /// set so its children stop receiving the drag.
        /// </summary>
        private bool _isScrolling = false;

        /// <summary>
        /// Compared with the squared drag distance in OnTouch, so a drag must exceed 15 units (15 *
        /// 15 = 225) before scrolling starts; the same number is also handed to
        /// TapBehaviour.Threshold.
        /// </summary>
        private const float MoveThreshold = 225.0f;
        
        // Constructors

        public ScrollArea(Game game, Size contentSize)
            : base(game)
        {
            IsTouchable = true;
            WheelSensitivity = DefaultWheelSensitivity;
            // The content container starts at the origin with the given content size, and it is
            // the child that is moved to scroll.
            ContentView = new SceneObject(game);
            ContentView.BoundingRect = new Rectangle(0, 0, contentSize.Width, contentSize.Height);
            AddChild(ContentView);
			// Assigning through the properties rather than the fields subscribes the handlers;
			// ScrollBehaviour's setter also calls SetParams, but BoundingRect may still be empty
			// here, so OnInitialize repeats that call.
			TapBehaviour = new DefaultTapBehaviour();
            ScrollBehaviour = new BounceableScrollBehavior(FramePulse);
            ScrollToBehaviour = new InterpolateScrollToBehavior(FramePulse);
            // The threshold can only be set after the TapBehaviour has been assigned, because it
            // is set through that property.
            TapBehaviour.Threshold = MoveThreshold;
        }

        // Methods

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // An area created without bounds takes its parent's bounds, and the touchable area
            // then defaults to the same rectangle.
            if (BoundingRect.IsEmpty && Parent != null)
            {
                BoundingRect = Parent.BoundingRect;
            }
            if (TouchableArea.IsEmpty)
            {
                TouchableArea = BoundingRect;
            }
            // The viewport size is final only at this point, so the bar sizes and the scroll
            // limits are recomputed here.
            UpdateScrollBarParams();
            _scrollBehavior.SetParams(BoundingRect.Size, ContentView.BoundingRect.Size);
        }

        public void ScrollTo(Vector2D offset)
        {
            // Cancelling first stops a running fling from also writing positions while the
            // animation runs; the ScrollToBehavior then reports each step through ChangePosition.
            _scrollBehavior.Cancel();
            _scrollToBehavior.Begin(ContentOffset, offset);
        }

        public void AddContent(SceneObject item)
        {
            // A null item is ignored; added items become children of ContentView, so they move
            // with the scroll offset.
            if (item != null)
            {
                ContentView.AddChild(item);
            }
        }

        public void RemoveContent(SceneObject item, ComponentRemoveMode mode)
        {
            if (item != null)
            {
                ContentView.RemoveChild(item, mode);
            }
        }

        // Properties

        public Size ViewportSize
        {
            get { return BoundingRect.Size; }
            set
            {
                // Setting the same size does nothing; otherwise the bar sizes and scroll limits
                // are refreshed. The null check covers a ScrollBehaviour that was set to null.
                if (!BoundingRect.Size.Equals(value))
                {
                    BoundingRect = new Rectangle(value);
                    UpdateScrollBarParams();
                    if (_scrollBehavior != null)
                    {
                        _scrollBehavior.SetParams(BoundingRect.Size, ContentView.BoundingRect.Size);
                    }
                }
            }
        }

        /// <summary>
        /// Despite its name this is the content rectangle, not a Size; the whole rectangle is
        /// compared, so a change of origin alone also triggers the refresh.
        /// </summary>
        public Rectangle ContentSize
        {
            get { return ContentView.BoundingRect; }
            set
            {
                if (!ContentView.BoundingRect.Equals(value))
                {
                    ContentView.BoundingRect = value;
                    UpdateScrollBarParams();
                    if (_scrollBehavior != null)
                    {
                        _scrollBehavior.SetParams(BoundingRect.Size, ContentView.BoundingRect.Size);
                    }
                }
            }
        }

        /// <summary>
        /// The offset is the negated ContentView position: an offset of (0, 120) puts ContentView
        /// at (0, -120), moving the content up by 120. The setter does not clamp, then repositions
        /// the bars and raises Scroll with the offset.
        /// </summary>
        public Vector2D ContentOffset
        {
            get { return new Vector2D(-ContentView.TransformModel.Position.X,
                                      -ContentView.TransformModel.Position.Y); }
            set
            {
                ContentView.TransformModel.Position = new Vector2D(-value.X, -value.Y);
                UpdateScrollBars();
                if (Scroll != null)
                {
                    Scroll(value);
                }
            }
        }

        /// <summary>
        /// Method-group target for the ChangePosition events of both behaviors.
        /// </summary>
        private void SetContentOffset(Vector2D offset)
        {
            ContentOffset = offset;
        }

        public TapBehaviour TapBehaviour
        {
            get { return _tapBehaviour; }
            set
            {
                // The handlers are removed from the old behavior before the swap, so a replaced
                // behavior no longer calls this area.
                if (_tapBehaviour != null)
                {
                    _tapBehaviour.PointTouch -= OnPointTouch;
                    _tapBehaviour.PointTouchUp -= OnPointTouchUp;
                }
                _tapBehaviour = value;
                if (_tapBehaviour != null)
                {
                    _tapBehaviour.PointTouch += OnPointTouch;
                    _tapBehaviour.PointTouchUp += OnPointTouchUp;
                }
            }
        }

        /// <summary>
        /// Empty hook for subclasses; the point is in this area's local coordinates, so TableView
        /// adds ContentOffset to reach content coordinates.
        /// </summary>
        protected virtual void OnPointTouch(Vector2D point)
        {
            
        }

        protected virtual void OnPointTouchUp(Vector2D point)
        {
            
        }
        
        protected override void ProceedToChildren(Event e)
        {
            // Pointer events reach children only when their location is inside this area, and
            // touch events are then marked with Ignore after the children have seen them;
            // non-pointer events pass through unchanged.
            var pointEvent = e as AbstractPointerEvent;
            if(pointEvent != null)
            {
                if(IsInPoint(pointEvent.Touch.Location))
                {
                    base.ProceedToChildren(e);
                    if(e is AbstractTouchEvent)
                        e.Ignore();
                }
            } 
            else
            {
                base.ProceedToChildren(e);
            }
        }

        public override void ProcessEvent(Event e)
        {
            // Touch events are sent to ContentView first and marked with Ignore before the base
            // processing runs.
            var touchEvent = e as AbstractTouchEvent;
            if (touchEvent != null)
            {
                ContentView.SendEvent(e);
                e.Ignore();
            }
            base.ProcessEvent(e);
        }

        public override void DispatchEvent(Event e)
        {
            var wheelEvent = e as WheelEvent;
            // A wheel inside the area ends any drag and cancels touches in the content; the wheel
            // step is then applied to both deltas before one of them is zeroed.
            if(wheelEvent != null && IsInPoint(wheelEvent.Touch.Location))
            {
                _prevTouch = null;
                ContentView.SendEvent(new CancelTouchEvent(wheelEvent.Touch));
                ShowScrollBars();
                float deltaX = WheelSensitivity*wheelEvent.WheelDelta;
                float deltaY = deltaX;
                // deltaY goes into Up's x slot and deltaX into its y slot. A vertical wheel
                // scrolls vertically when content is taller than the viewport; otherwise it
                // scrolls horizontally. Example: with sensitivity 1, a delta of 120, 1000-tall
                // content and a 400-tall viewport, deltaY is zeroed and Up receives (0, 120).
                if(wheelEvent.Direction == Direction.Vertical)
                {
                    if(BoundingRect.Height >= ContentView.BoundingRect.Height)
                    {
                        deltaX = 0;
                    }
                    else
                    {
                        deltaY = 0;
                    }
                } 
                else if (wheelEvent.Direction == Direction.Horizontal)
                {
                    if(BoundingRect.Width >= ContentView.BoundingRect.Width)
                    {
                        deltaY = 0;
                    }
                    else
                    {
                        deltaX = 0;
                    }
                }
                // Down followed at once by Up gives the wheel step to the scroll behavior as a
                // released one-step drag, with a time step of 1.
                _scrollBehavior.Down(ContentView.TransformModel.Position);
                _scrollBehavior.Up(ContentView.TransformModel.Position, deltaY, deltaX, 1.0f);
                wheelEvent.Accept();
            }

            base.DispatchEvent(e);
        }

        protected override void OnTouch(AbstractTouchEvent e)
        {
            base.OnTouch(e);
           
            var touchEvent = e as TouchEvent;
            var moveEvent = e as MoveEvent;
            var upEvent = e as UpEvent;
            var cancelEvent = e as CancelTouchEvent;

            if (touchEvent != null)
            {
                // A new touch starts a drag from the current content position and resets the
                // threshold state; it also stops any ScrollTo animation, so touching the content
                // halts a programmatic scroll.
                _prevTouch = e.Touch;
                _scrollBehavior.Down(ContentView.TransformModel.Position);
                _isScrolling = false;
                _scrollToBehavior.Cancel();
            } 
            else if (moveEvent != null)
            {
                if(_prevTouch != null)
                {
                    // The delta is incremental, from the previous touch to this one, and it is
                    // converted into this area's local units before use.
                    var deltaV = new Vector2D(
                        moveEvent.MoveTouch.Location.X - _prevTouch.Location.X, 
                        moveEvent.MoveTouch.Location.Y - _prevTouch.Location.Y
                    );
                    ApplyWorldTransform(ref deltaV);
                    // Leaving the area during a drag is handled in the else branch like a release.
                    if(IsInPoint(moveEvent.MoveTouch.Location))
                    {
                        if(!_isScrolling)
                        {
                            var downPoint = moveEvent.Touch.Location;
                            var movePoint = moveEvent.MoveTouch.Location;
                            
                            // The distance is measured from the original down point, not the
                            // previous move. Example: moved by (10, 12), the squared distance is
                            // 100 + 144 = 244, which is more than 225, so scrolling starts.
                            var x = downPoint.X - movePoint.X;
                            var y = downPoint.Y - movePoint.Y;
                            
                            _isScrolling = x*x + y*y > MoveThreshold;
                            if(_isScrolling)
                            {
                                // The content gets a cancel and is blocked, so its children do not
                                // also treat the drag as a tap.
                                ContentView.SendEvent(new CancelTouchEvent(moveEvent.Touch));
                                ContentView.BlockEvents = true;
                                ShowScrollBars();
                            }
                        }
                        // Move runs even before the threshold is passed, so small drags still move
                        // the content.
                        _scrollBehavior.Move(ContentView.TransformModel.Position, deltaV.X, deltaV.Y, DefaultFrameTime);
                        _prevTouch = moveEvent.MoveTouch;
                    }
                    else
                    {
                        _scrollBehavior.Up(ContentView.TransformModel.Position, deltaV.X, deltaV.Y, DefaultFrameTime);
                        _isScrolling = false;
                        _prevTouch = null;
                        ContentView.BlockEvents = false;
                    }
                }
            } 
            else if(upEvent != null)
            {
                if(_prevTouch != null)
                {
                    // The final delta, from the last move to the release point, is what the
                    // behavior gets for the release.
                    var deltaV = new Vector2D(
                        upEvent.UpTouch.Location.X - _prevTouch.Location.X, 
                        upEvent.UpTouch.Location.Y - _prevTouch.Location.Y
                    );
                    ApplyWorldTransform(ref deltaV);   
                    _scrollBehavior.Up(ContentView.TransformModel.Position, deltaV.X, deltaV.Y, DefaultFrameTime);
                    _prevTouch = null;
                    _isScrolling = false;
                    ContentView.BlockEvents = false;
                }
            } 
            else if(cancelEvent != null)
            {
                if(_prevTouch != null)
                {
                    // A cancel releases with zero deltas and zero time, so no fling carries on
                    // from the drag.
                    _scrollBehavior.Up(ContentView.TransformModel.Position, 0, 0, 0);
                    _prevTouch = null;
                    _isScrolling = false;
                    ContentView.BlockEvents = false;
                }
            }

            // The tap behavior gets every event in local coordinates, whether or not a drag was
            // active; for moves it receives both the down point and the current point.
            if (touchEvent != null)
            {
                var point = new Vector2D(e.Touch.Location);
                var pointOnContent = TransformWorldToLocal(point);
                _tapBehaviour.OnDown(pointOnContent);
            } 
            else if (moveEvent != null)
            {
                var point0 = new Vector2D(moveEvent.Touch.Location);
                var pointOnContent0 = TransformWorldToLocal(point0);
                var point1 = new Vector2D(moveEvent.MoveTouch.Location);
                var pointOnContent1 = TransformWorldToLocal(point1);
                _tapBehaviour.OnMove(pointOnContent0, pointOnContent1);
            } 
            else if(upEvent != null)
            {
                var point = new Vector2D(upEvent.UpTouch.Location);
                var pointOnContent = TransformWorldToLocal(point);
                _tapBehaviour.OnUp(pointOnContent);
            } 
            else if(cancelEvent != null)
            {
                var point = new Vector2D(cancelEvent.Touch.Location);
                var pointOnContent = TransformWorldToLocal(point);
                _tapBehaviour.OnCancel(pointOnContent);
            }
            e.Accept(this);
        }

        // Utils

        private void ApplyWorldTransform(ref Vector2D dv)
        {
            // The inverse world transform turns a screen-space delta into this area's units; for a
            // transform that only scales by 2, a 20-unit drag becomes 10. A singular transform
            // (determinant 0) leaves the delta unchanged.
            float det = TransformModel.worldTransform.Determinant();
            if (det != 0)
            {
                Matrix2D invers;
                Matrix2D.Invert(det, ref TransformModel.worldTransform, out invers);
                Matrix2D.Multiply(ref invers, ref dv, out dv);
            }
        }

        // Scroll to

        public ScrollToBehavior ScrollToBehaviour
        {
            get { return _scrollToBehavior; }
            set
            {
                // Swaps event subscriptions like the ScrollBehaviour setter, but needs no
                // SetParams call.
                if (_scrollToBehavior != null)
                {
                    _scrollToBehavior.ChangePosition -= SetContentOffset;
                    _scrollToBehavior.ScrollFinished -= OnScrollFinished;
                }
                _scrollToBehavior = value;
                if (_scrollToBehavior != null)
                {
                    _scrollToBehavior.ChangePosition += SetContentOffset;
                    _scrollToBehavior.ScrollFinished += OnScrollFinished;
                }
            }
        }
        
        // Scroll behaviour

        public ScrollBehavior ScrollBehaviour
        {
            get { return _scrollBehavior; }
            set
            {
                // The new behavior receives the current viewport and content sizes before it is
                // subscribed, so its limits match this area.
                if (_scrollBehavior != null)
                {
                    _scrollBehavior.ChangePosition -= SetContentOffset;
                    _scrollBehavior.ScrollFinished -= OnScrollFinished;
                }
                _scrollBehavior = value;
                if (_scrollBehavior != null)
                {
                    _scrollBehavior.SetParams(BoundingRect.Size, ContentView.BoundingRect.Size);
                    _scrollBehavior.ChangePosition += SetContentOffset;
                    _scrollBehavior.ScrollFinished += OnScrollFinished;
                }
            }
        }

        private void OnScrollFinished()
        {
            // The resting position is rounded to whole units, for example -119.6 becomes -120. It
            // is set directly, so this step neither raises Scroll nor moves the bars.
            ContentView.TransformModel.Position = 
                new Vector2D((float)Math.Round(ContentView.TransformModel.Position.X), 
                             (float)Math.Round( ContentView.TransformModel.Position.Y));
            HideScrollBars();
        }
        
        // Scroll bars

        public event Action<Vector2D> Scroll;
        
        public IScrollBar HorizontalBar
        {
            get { return _hBar; }
            set 
            { 
                // Before initialization only the field is stored; OnInitialize applies the bar
                // parameters later.
                _hBar = value;
                if (IsInitialized)
                {
                    UpdateScrollBarParams();
                }
            }
        }

        public IScrollBar VerticalBar
        {
            get { return _vBar; }
            set 
            { 
                _vBar = value;
                if (IsInitialized)
                {
                    UpdateScrollBarParams();
                }
            }
        }

        private void UpdateScrollBars()
        {
            // The bars receive ContentView's raw position, which is negative when scrolled, not
            // ContentOffset.
            if(_hBar != null)
            {
                _hBar.UpdatePosition(ContentView.TransformModel.Position);
            }
            if(_vBar != null)
            {
                _vBar.UpdatePosition(ContentView.TransformModel.Position);
            }
        }

        private void ShowScrollBars()
        {
            if(_hBar != null) _hBar.Show();
            if(_vBar != null) _vBar.Show();
        }

        private void HideScrollBars()
        {
            if(_hBar != null) _hBar.Hide();
            if(_vBar != null) _vBar.Hide();
        }
        
        private void UpdateScrollBarParams()
        {
            // Each bar gets the viewport and content sizes first and then the current position,
            // because UpdatePosition uses the sizes cached by the size update.
            if (_hBar != null)
            {
                _hBar.UpdateSize(BoundingRect.Size, ContentView.BoundingRect.Size);
                _hBar.UpdatePosition(ContentView.TransformModel.Position);
            }
            if (_vBar != null)
            {
                _vBar.UpdateSize(BoundingRect.Size, ContentView.BoundingRect.Size);
                _vBar.UpdatePosition(ContentView.TransformModel.Position);
            }
        }
    }
}
