/*
 * Shows a bonus scene with ten gem buttons, found by the ids "Item0" to "Item9". Clicking a gem
 * reports its index through ItemClicked and disables that gem. A list of indices that are still
 * open feeds a blink timer, which Appearance starts. SetResult, which Restore also uses to replay
 * earlier picks, shows a gem's multiplier, plays its state events and removes it from that list.
 * Stop disables every gem and halts the timer.
 */
using System;
using System.Collections.Generic;
using Evtero;
using Evtero.Events;
using Evtero.Ext;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;

namespace SOLMETOR.Slots.Game1011
{
    public class Bonus1011GemsUI : IDisposable
    {
        public SceneObject SceneObject;

        private readonly SceneObject _mode;

        private readonly SceneObject[] _gems;

        private static readonly Random Random = new Random(); 

        const int GemsCount = 10;

        private GameTimer _timer;

        private readonly List<int> _items;

        public Action<int> ItemClicked = a => { };

        public Bonus1011GemsUI(SceneObject sceneObject)
        {
            SceneObject = sceneObject;

            _mode = SceneObject.FindById<SceneObject>("Modes");

            _gems = new SceneObject[GemsCount];

            _items = new List<int>();

            for (int i = 0; i < GemsCount; i++)
            {
                // Each pass copies the loop index into its own variable, so every click handler
                // reports its own gem.
                int ind = i;
                var btn = SceneObject.FindById<Button>(string.Format("Item{0}", ind));

                btn.Clicked += () =>
                {
                    ItemClicked(ind);
                    // The gem is disabled after it reports, so a second click on the same gem
                    // raises no further ItemClicked.
                    btn.IsTouchable = false;
                };

                _gems[ind] = btn;

                // This list of open indices is what the blink animation draws from; SetResult
                // shrinks it.
                _items.Add(ind);
            }
        }

        public void Dispose()
        {
            SceneObject.Dispose();
        }

        public void Appearance()
        {
            _mode.StateMachine.SendEvent(new ParamEvent<string>("show"));
            
            _timer = new GameTimer(1000, 50, SceneObject.Game.FramePulse);

            _timer.Elapsed += BlinkAnimation;

            _timer.Start();
        }

        private void BlinkAnimation()
        {
            // Next(Count + 1) returns 0..Count, and Count itself means no blink on this tick. With
            // 3 open gems, one tick in four is skipped; with none open, ind is 0 and nothing
            // happens.
            int ind = Random.Next(_items.Count + 1);

            if (ind < _items.Count && _gems[_items[ind]].IsTouchable)
                _gems[_items[ind]].StateMachine.SendEvent(new ParamEvent<string>("blinking"));
        }

        public void SetResult(int index,
                              int value,
                              bool complete,
                              bool restore = false)
        {
            SceneObject gem = _gems[index];

            // The value is divided by BonusMultiplyer (5) with integer division, so 25 shows "x5"
            // and 7 shows "x1".
            gem.FindById<TextRendererSceneObject>("Multiplier").Text = "x" + (value / BonusGame1011GemsController.BonusMultiplyer).ToCommaSeparatedString();
            gem.StateMachine.SendEvent(new ParamEvent<string>(restore ? "restore" : "dis"));

            if (complete)
                gem.StateMachine.SendEvent(new ParamEvent<string>("collect"));

            gem.IsTouchable = false;

            // Removing the index stops the blink from picking this gem; removing an index that is
            // already gone changes nothing.
            _items.Remove(index);
        }

        public void Stop()
        {
            foreach (var obj in _gems)
            {
                obj.IsTouchable = false;
            }
            
            // _timer is assigned only in Appearance, so Appearance must run before Stop.
            _timer.Stop();
        }

        public void Restore(int[] userChoices, int[] values)
        {
            if (userChoices == null || values == null) return;

            // Choices are paired with values only up to the shorter array, and any extra entries
            // are ignored.
            int min = Math.Min(userChoices.Length, values.Length);

            for (int i = 0; i < min; i++)
                SetResult(userChoices[i], values[i], false, true);
        }
    }
}
