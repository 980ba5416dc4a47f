/*
 * Makes a popup's "BonusType" state machine cycle through random bonus-type states, then settle on
 * the winning one. A repeating timer sends a random state name from States on each tick, never
 * repeating the previous index. The single-shot timer's handler stops that ticker and sends
 * States[winIndex].
 */
namespace SOLMETOR.Slots.Game1011
{
    using System;
    using Evtero;
    using Evtero.Events;
    using Evtero.Fsm;
    using Evtero.Scene.V2;

    internal class SelectorPopupAnimator
    {
        #region Static area

        private static readonly Random Random = new Random();
        /// <summary>
        /// The order matters because callers pass winIndex as an index into this array: 2 selects
        /// "freespins" and 3 selects "retrigger".
        /// </summary>
        private static readonly string[] States = {"wheel", "gems", "freespins", "retrigger"};

        #endregion

        #region Fields

        private int _prevIndex;
        private readonly GameTimer _gtimer;

        #endregion

        #region Constructors

        public SelectorPopupAnimator(SceneObject popup, int winIndex)
        {
            var content = popup.FindById<SceneObject>("BonusType");
            var sm = content.StateMachine;
            var ttimer = new GameTimer(800, 100, popup.Game.FramePulse);
            ttimer.Elapsed += () => {
                var max = States.Length - 1;
                // Random.Next(max) with max 3 yields 0, 1 or 2. Because _prevIndex starts at 0,
                // the first tick shows index 1 or 2, and the loop redraws until the index differs
                // from the last one.
                var index = Random.Next(max);
                while (index == _prevIndex)
                {
                    index = Random.Next(max);
                }
                _prevIndex = index;
                var stateName = States[index];
                sm.SendEvent(new ParamEvent<string>(stateName));
            };

            _gtimer = new GameTimer(2000, popup.Game.FramePulse, GameTimer.TimerMode.SINGLE_SHOT);
            _gtimer.Elapsed += () => {
                ttimer.Stop();
                sm.SendEvent(new ParamEvent<string>(States[winIndex]));
            };
            ttimer.Start();
        }

        #endregion
    }
}
