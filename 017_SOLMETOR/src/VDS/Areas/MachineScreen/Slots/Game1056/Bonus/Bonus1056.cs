/*
 * A UI control over a scene subtree that drives every visual through string events sent to state
 * machines. It finds a "Mode" child, ten value cells, three multiplier indicators, a win text and
 * two buttons. Public methods switch each piece between "light" and "dark" or switch the mode
 * between "game" and popup states. OnMultiplier shows a fixed multiplier, while OnNextMultiplier
 * keeps a position and a direction and steps a highlight back and forth across the indicators.
 * Button clicks are forwarded to the two public Action fields.
 */
using System;

using Evtero.Content;
using Evtero.Ext.Utils;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;

using Evtero.Events;

using SF.Common.Utils;

using SF.Common.UI;

namespace VDS.Areas.MachineScreen.Slots.Game1056.Bonus
{
    public class Bonus1056 : UIControl
    {
        /// <summary>
        /// Ten value cells, changed only through "light" and "dark" events; all fields stay null
        /// until InitializeComponents runs, so every public method depends on it having run.
        /// </summary>
        private SceneObject _value0;
        private SceneObject _value1;
        private SceneObject _value2;
        private SceneObject _value3;
        private SceneObject _value4;
        private SceneObject _value5;
        private SceneObject _value6;
        private SceneObject _value7;
        private SceneObject _value8;
        private SceneObject _value9;

        /// <summary>
        /// Three multiplier indicators; OnMultiplier and SelectNextMultiplier light at most one of
        /// them at a time.
        /// </summary>
        private SceneObject _multiplier0;
        private SceneObject _multiplier1;
        private SceneObject _multiplier2;

        private SceneObject _mode;

        private TextRendererSceneObject _winText;
        private Button _tryAgainBtn;
        private Button _takeOfferBtn;
        /// <summary>
        /// Sweep position for OnNextMultiplier, starting at 0; OnLeftToRight walks it up past 4,
        /// and OnRightToLeft walks it down below 2.
        /// </summary>
        private int _multiplayerId;
        /// <summary>
        /// Sweep direction; it stays false (left to right) until the position passes 4.
        /// </summary>
        private bool _rightToLeft;

        /// <summary>
        /// Invoked on button clicks; a null field makes the click do nothing.
        /// </summary>
        public Action TryagainCommand;
        public Action TakeofferCommand;

        public Bonus1056(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager)
        { }

        protected override void InitializeComponents()
        {
            // Every other element is looked up under Mode rather than the root, so all of them
            // must sit below Mode in the scene.
            _mode = _sceneObject.FindById<SceneObject>("Mode");

            _value0 = _mode.FindById<SceneObject>("Value0");
            _value1 = _mode.FindById<SceneObject>("Value1");
            _value2 = _mode.FindById<SceneObject>("Value2");
            _value3 = _mode.FindById<SceneObject>("Value3");
            _value4 = _mode.FindById<SceneObject>("Value4");
            _value5 = _mode.FindById<SceneObject>("Value5");
            _value6 = _mode.FindById<SceneObject>("Value6");
            _value7 = _mode.FindById<SceneObject>("Value7");
            _value8 = _mode.FindById<SceneObject>("Value8");
            _value9 = _mode.FindById<SceneObject>("Value9");

            _multiplier0 = _mode.FindById<SceneObject>("Multiplier0");
            _multiplier1 = _mode.FindById<SceneObject>("Multiplier1");
            _multiplier2 = _mode.FindById<SceneObject>("Multiplier2");

            _winText = _mode.FindById<TextRendererSceneObject>("WinText");
            _tryAgainBtn = _mode.FindById<Button>("TryAgainBtn");
            _takeOfferBtn = _mode.FindById<Button>("TakeOfferBtn");

            // These handlers are removed again in Dispose.
            _tryAgainBtn.Clicked += OnTryagain;
            _takeOfferBtn.Clicked += OnTakeOffer;

            base.InitializeComponents();
        }
        #region background

        public void Mode_Game()
        {
            _mode.StateMachine.SendEvent(new ParamEvent<string>("game"));
        }

        public void Mode_Popup(int popupId)
        {
            // Only popup0 to popup3 exist as events; any other id leaves the mode unchanged.
            if (popupId > 3 || popupId < 0)
            {
                return;
            }

            _mode.StateMachine.SendEvent(new ParamEvent<string>($"popup{popupId}"));
        }

        public void Value6_Light()
        {
            _value6.StateMachine.SendEvent(new ParamEvent<string>("light"));
        }

        public void Value6_Dark()
        {
            _value6.StateMachine.SendEvent(new ParamEvent<string>("dark"));
        }

        public void Value1_Light()
        {
            _value1.StateMachine.SendEvent(new ParamEvent<string>("light"));
        }

        public void Value1_Dark()
        {
            _value1.StateMachine.SendEvent(new ParamEvent<string>("dark"));
        }

        public void Value2_Light()
        {
            _value2.StateMachine.SendEvent(new ParamEvent<string>("light"));
        }

        public void Value2_Dark()
        {
            _value2.StateMachine.SendEvent(new ParamEvent<string>("dark"));
        }

        public void Value8_Light()
        {
            _value8.StateMachine.SendEvent(new ParamEvent<string>("light"));
        }

        public void Value8_Dark()
        {
            _value8.StateMachine.SendEvent(new ParamEvent<string>("dark"));
        }

        public void Value7_Light()
        {
            _value7.StateMachine.SendEvent(new ParamEvent<string>("light"));
        }

        public void Value7_Dark()
        {
            _value7.StateMachine.SendEvent(new ParamEvent<string>("dark"));
        }

        public void Value4_Light()
        {
            _value4.StateMachine.SendEvent(new ParamEvent<string>("light"));
        }

        public void Value4_Dark()
        {
            _value4.StateMachine.SendEvent(new ParamEvent<string>("dark"));
        }

        public void Value5_Light()
        {
            _value5.StateMachine.SendEvent(new ParamEvent<string>("light"));
        }

        public void Value5_Dark()
        {
            _value5.StateMachine.SendEvent(new ParamEvent<string>("dark"));
        }

        public void Value3_Light()
        {
            _value3.StateMachine.SendEvent(new ParamEvent<string>("light"));
        }

        public void Value3_Dark()
        {
            _value3.StateMachine.SendEvent(new ParamEvent<string>("dark"));
        }

        public void Value9_Light()
        {
            _value9.StateMachine.SendEvent(new ParamEvent<string>("light"));
        }

        public void Value9_Dark()
        {
            _value9.StateMachine.SendEvent(new ParamEvent<string>("dark"));
        }

        public void Value0_Light()
        {
            _value0.StateMachine.SendEvent(new ParamEvent<string>("light"));
        }

        public void Value0_Dark()
        {
            _value0.StateMachine.SendEvent(new ParamEvent<string>("dark"));
        }

        public void Multiplier0_Light()
        {
            _multiplier0.StateMachine.SendEvent(new ParamEvent<string>("light"));
        }

        public void Multiplier0_Dark()
        {
            _multiplier0.StateMachine.SendEvent(new ParamEvent<string>("dark"));
        }

        public void Multiplier1_Light()
        {
            _multiplier1.StateMachine.SendEvent(new ParamEvent<string>("light"));
        }

        public void Multiplier1_Dark()
        {
            _multiplier1.StateMachine.SendEvent(new ParamEvent<string>("dark"));
        }

        public void Multiplier2_Light()
        {
            _multiplier2.StateMachine.SendEvent(new ParamEvent<string>("light"));
        }

        public void Multiplier2_Dark()
        {
            _multiplier2.StateMachine.SendEvent(new ParamEvent<string>("dark"));
        }

        public void SetWinText(string text)
        {
            // Null or empty text keeps whatever text is already shown.
            if (!string.IsNullOrEmpty(text))
            {
                _winText.ChangeText(text);
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            // Unsubscribing before base disposal means clicks after disposal no longer reach the
            // command fields.
            _tryAgainBtn.Clicked -= OnTryagain;
            _takeOfferBtn.Clicked -= OnTakeOffer;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Each call moves the highlight one step. From a fresh control, successive calls show: no
        /// change, all dark, indicator 0, indicator 2, indicator 1, all dark; then on the way back
        /// indicator 1, indicator 2, indicator 0, all dark. After that the direction turns to left
        /// to right again.
        /// </summary>
        public void OnNextMultiplier()
        {
            if (_rightToLeft)
            {
                OnRightToLeft();

                return;
            }

            OnLeftToRight();
        }

        /// <summary>
        /// Maps a multiplier to one lit indicator: 1 darkens all three, 2 lights indicator 0, 3
        /// lights indicator 1 and 4 lights indicator 2. Any other value changes nothing.
        /// </summary>
        public void OnMultiplier(int multiplayer)
        {
            switch (multiplayer)
            {
                case 1:
                    Multiplier0_Dark();
                    Multiplier1_Dark();
                    Multiplier2_Dark();
                    break;

                case 2:
                    Multiplier0_Light();
                    Multiplier1_Dark();
                    Multiplier2_Dark();
                    break;

                case 3:
                    Multiplier0_Dark();
                    Multiplier1_Light();
                    Multiplier2_Dark();
                    break;

                case 4:
                    Multiplier0_Dark();
                    Multiplier1_Dark();
                    Multiplier2_Light();
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Same as OnMultiplier except that 3 lights indicator 2 and 4 lights indicator 1. The
        /// sweep's position order 2, 3, 4 therefore visits indicators 0, 2, 1.
        /// </summary>
        private void SelectNextMultiplier(int multiplayer)
        {
            switch (multiplayer)
            {
                case 1:
                    Multiplier0_Dark();
                    Multiplier1_Dark();
                    Multiplier2_Dark();
                    break;

                case 2:
                    Multiplier0_Light();
                    Multiplier1_Dark();
                    Multiplier2_Dark();
                    break;

                case 3:
                    Multiplier0_Dark();
                    Multiplier1_Dark();
                    Multiplier2_Light();
                    break;

                case 4:
                    Multiplier0_Dark();
                    Multiplier1_Light();
                    Multiplier2_Dark();
                    break;

                default:
                    return;
            }
        }
        private void OnTakeOffer()
        {
            TakeofferCommand?.Invoke();
        }

        private void OnTryagain()
        {
            TryagainCommand?.Invoke();
        }

        private void OnLeftToRight()
        {
            // Past 4, the direction flips, the position resets to 4 and all indicators go dark for
            // this step.
            if (_multiplayerId > 4)
            {
                _rightToLeft = true;
                _multiplayerId = 4;
                SelectNextMultiplier(1);
                return;
            }

            // Shows the current position before advancing it. Position 0 on a fresh control falls
            // to the default case and changes nothing.
            SelectNextMultiplier(_multiplayerId);
            _multiplayerId++;
        }

        private void OnRightToLeft()
        {
            // Below 2, the direction flips back while the position stays at 1. The next
            // left-to-right step therefore repeats the all-dark pattern before advancing.
            if (_multiplayerId < 2)
            {
                _rightToLeft = false;
                SelectNextMultiplier(1);
                return;
            }
            SelectNextMultiplier(_multiplayerId);
            _multiplayerId--;
        }
    }
}
