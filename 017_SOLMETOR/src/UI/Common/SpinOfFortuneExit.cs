/*
 * Connects an exit popup that offers a spin. InitializeComponents finds the close and spin buttons
 * and two texts by id. It forwards each button's click to its public command delegate, then
 * creates a data model with Coins and Price values. Callers set the commands and the model values.
 * They change button states with the _Up and _Dis methods, which send named events to the buttons'
 * state machines.
 */
#pragma warning disable

using System;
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

    [SceneResource("UI/Common/sceneSpinOfFortuneExit@.object")]
    public class SpinOfFortuneExit: UIControl
    {
        /// <summary>
        /// Each property reads and writes through the base Get and Set under its own fixed key,
        /// "{Coins}" or "{Price}". A new property needs its own distinct key.
        /// </summary>
        public class SpinOfFortuneExitModel: SOLMETOR.Resources.Core.Model
        {
            public SpinOfFortuneExitModel(SpinOfFortuneExit sceneObject): base(sceneObject)
            {
            }

            public string Coins
            {
                get { return Get(CoinsKey); }
                set { Set(CoinsKey, value); }
            }
            static readonly string CoinsKey = "{Coins}";

            public string Price
            {
                get { return Get(PriceKey); }
                set { Set(PriceKey, value); }
            }
            static readonly string PriceKey = "{Price}";
        }

        Button _closeBtn;
        public System.Action CloseCommand;
        BitmapTextSceneObject _prizeCoinsText;
        BitmapTextSceneObject _priceText;
        Button _spinNowBtn;
        /// <summary>
        /// Invoked when SpinNowBtn is clicked. The field is read at click time, so a null value
        /// turns the click into a no-op.
        /// </summary>
        public System.Action SpinnowCommand;

        public SpinOfFortuneExit(SceneObject rootSceneObject, IHierarchicContentManager contentManager): base(rootSceneObject, contentManager)
        {
        }

        public SpinOfFortuneExitModel DataModel;

        protected override void InitializeComponents()
        {
            _closeBtn = _sceneObject.FindById<Button>("CloseBtn");
            _closeBtn.Clicked += () => {
                if (CloseCommand != null)
                    CloseCommand();
            };
            _prizeCoinsText = _sceneObject.FindById<BitmapTextSceneObject>("PrizeCoinsText");
            _priceText = _sceneObject.FindById<BitmapTextSceneObject>("PriceText");
            _spinNowBtn = _sceneObject.FindById<Button>("SpinNowBtn");
            _spinNowBtn.Clicked += () => {
                if (SpinnowCommand != null)
                    SpinnowCommand();
            };
            // Created only after every lookup, so DataModel stays null until this method has run.
            DataModel = new SpinOfFortuneExitModel(this);

            base.InitializeComponents();
        }

        public void CloseBtn_Up()
        {
            _closeBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }

        public void CloseBtn_Dis()
        {
            _closeBtn.StateMachine.SendEvent(new ParamEvent<string>("dis"));
        }

        /// <summary>
        /// Only "up" is exposed for the spin button. Unlike CloseBtn, it has no method that sends
        /// "dis".
        /// </summary>
        public void SpinNowBtn_Up()
        {
            _spinNowBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }
   }
}
