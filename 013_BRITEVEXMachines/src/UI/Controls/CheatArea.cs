/*
 * Scene object spanning a row of reels that turns swipes and long touches into spin cheat choices
 * and notifications. OnInitialize sizes the touch area to cover all reels and subscribes
 * DoSwipeTouch, and OnDeinitialize unsubscribes it. A vertical swipe picks a SpinCheat from the
 * touched reel and then raises Swipe, so handlers already see the new Cheat. A long touch on reel
 * 3 raises LongTouch and leaves Cheat unchanged.
 */
using System;
using Evtero.Events;
using Evtero.Input;
using Evtero.Scene.V2;
using BRITEVEX.Shared.API.Model.Game;

namespace BRITEVEX.Machines.UI.Controls
{
    public class CheatArea: SceneObject
    {
        private Evtero.Size _reelSize;
        private readonly int _reelsCount;

        public SpinCheat Cheat { get; set; }

        public CheatArea(Evtero.Game game, Evtero.Size reelSize, int reelsCount) : base(game)
        {
            _reelSize = reelSize;
            _reelsCount = reelsCount;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // Example: 5 reels each 200 wide give an area 1000 wide and one reel high, starting at
            // the local origin.
            TouchableArea = new Evtero.Rectangle(0, 0, _reelSize.Width * _reelsCount, _reelSize.Height);
            IsTouchable = true;

            TouchEvent += DoSwipeTouch;
        }

        protected override void OnDeinitialize()
        {
            base.OnDeinitialize();
            TouchEvent -= DoSwipeTouch;
        }

        public void DoSwipeTouch(SceneObject obj, AbstractTouchEvent e)
        {
            var ev  = e as SwipeEvent;
            if (ev != null)
            {
                if (ev.Direction == SwipeDirection.Down || ev.Direction == SwipeDirection.Up)
                {
                    OnActivateCheat(((AbstractPointerEvent)e).Touch);
                    Swipe();
                }
            }

            var touchEvent = e as LongTouchEvent;
            if (touchEvent != null && GetReelIndex(touchEvent.Touch) == 3)
            {
                LongTouch();
            }
        }

        private void OnActivateCheat (Touch touch)
        {
            // Loss remains the value for any reel index outside 0 to 4.
            Cheat = SpinCheat.Loss;
            switch (GetReelIndex(touch))
            {
                case 0:
                    Cheat = SpinCheat.NoHold;
                    break;

                case 1:
                    Cheat = SpinCheat.OneHold;
                    break;

                case 2:
                    Cheat = SpinCheat.BonusNoHold;
                    break;

                case 3:
                    Cheat = SpinCheat.BonusBigMegaWin;
                    break;

                case 4:
                    Cheat = SpinCheat.BonusBigWin;
                    break;
            }
        }

        private int GetReelIndex(Touch touch)
        {
            // Integer division maps local X to a reel: X 450 with reel width 200 gives 2, which
            // selects BonusNoHold.
            return ((int)TransformWorldToLocal(new Evtero.Vector2D(touch.Location)).X) / _reelSize.Width;
        } 

        /// <summary>
        /// Empty default handlers let Swipe and LongTouch be raised when nothing is subscribed.
        /// </summary>
        public event Action Swipe = () => { }; 
        public event Action LongTouch = () => { };
    }
}
