/*
 * Runs a 20-item pick screen with six header rows of three stars, one row per win code 0-5, where
 * code 6 is a wild. A click disables the item and raises OnSelect. The caller reports the outcome
 * with OnSelectResponse, which reveals the item and fills the next star in the matching row, or in
 * every row for a wild. When a row reaches three, the win animation dims the other picks, reveals
 * Answer on the unpicked items, waits, and raises OnFinish with the winning code and the wild
 * count.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Evtero;
using Evtero.Events;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;

namespace SOLMETOR.Slots.Game1003
{
    public class Bonus1003UI
    {
        public readonly SceneObject SceneObject;
        private readonly Action<int, int> _showWinAnim;
        const int MaxCode = 6;
        const int MaxCount = 3;
        /// <summary>
        /// Stars filled so far for each code 0-5; the value is also the index of the next free slot
        /// in that row.
        /// </summary>
        Dictionary<int, int> counts;
        int _wilds;
        Dictionary<int, SelectItemHolder[]> tableItems;
        public int[] Answer { get; set; }
        public event Action<int, Button> OnSelect = (a, b) => { };
        public event Action<int, int> OnFinish = (a, b) => { };

        readonly ButtonInfoHolder[] _items;

        /// <summary>
        /// Maps a win code to the star state shown on an item; a code outside 0-6 throws
        /// KeyNotFoundException.
        /// </summary>
        readonly Dictionary<int, string> winCodeToItemState = new Dictionary<int, string>
        {
            {0, "win20"},
            {1, "win15"},
            {2, "win11"},
            {3, "win10"},
            {4, "win7"},
            {5, "win5"},
            {6, "win_wild"}
        };

        public Bonus1003UI(SceneObject sceneObject)
        {
            SceneObject = sceneObject;
            var items = Enumerable.Range(0, MaxCount).Select(x => x.ToString(CultureInfo.InvariantCulture)).ToArray();

            tableItems = new Dictionary<int, SelectItemHolder[]>
            {
                {0, FindByFormat("Star20_{0}", items)},
                {1, FindByFormat("Star15_{0}", items)},
                {2, FindByFormat("Star11_{0}", items)},
                {3, FindByFormat("Star10_{0}", items)},
                {4, FindByFormat("Star7_{0}", items)},
                {5, FindByFormat("Star5_{0}", items)},
            };

            counts = Enumerable.Range(0, MaxCode).ToDictionary(x => x, x => 0);

            // 20 items.
            _items = Enumerable.Range(0, 20)
                .Select(x => new ButtonInfoHolder
                {
                    UserSelection = x,
                    Button = SceneObject.FindById<Button>("Item" + x.ToString(CultureInfo.InvariantCulture))
                })
                .ToArray();

            // Assigned to an Action, so the async body runs fire-and-forget: the caller returns at
            // the first await, and OnFinish is raised after the wait.
            _showWinAnim = async (id, wilds) =>
            {
                // Dim win items.
                foreach (var item in _items.Where(x => x.IsSelected && !tableItems[id].Any(item => item.SelectedItem == x.Button)).Select(item => item.Button))
                {
                    item.StateMachine.SendEvent(new ParamEvent<string>("dim_win"));
                }

                // Showing potential items
                foreach (var item in _items.Where(x => !x.IsSelected))
                {
                    var itemSceneObject = item.Button;
                    itemSceneObject.IsTouchable = false;

                    var starMode = itemSceneObject.FindById<SceneObject>("StarMode");
                    // Answer must be set and hold a code 0-6 at every unpicked item index before
                    // any row completes.
                    var answer = Answer[item.UserSelection];
                    var itemState = winCodeToItemState[answer];
                    starMode.StateMachine.SendEvent(new ParamEvent<string>(itemState));
                    itemSceneObject.StateMachine.SendEvent(new ParamEvent<string>("dim_alpha"));
                }

                await GameTimer.Wait(1500, SceneObject.FramePulse);

                OnFinish(id, wilds);
            };

            // This module subscribes on each item
            foreach (var item in _items)
            {
                var btn = item.Button;
                var userSelection = item.UserSelection;

                btn.Clicked += () =>
                {
                    btn.IsTouchable = false;
                    OnSelect(userSelection, btn);
                };
            }
        }

        SelectItemHolder[] FindByFormat(string format, string[] values)
        {
            return values
                .Select(x => string.Format(format, x))
                .Select(x => new SelectItemHolder {StarSceneObject = SceneObject.FindById<SceneObject>(x)})
                .ToArray();
        }

        /// <summary>
        /// Returns null when no item has that index; valid indices are 0-19.
        /// </summary>
        public Button GetButtonByUserChoise(int userChoise)
        {
            var item = _items.FirstOrDefault(it => it.UserSelection == userChoise);
            return item == null ? null : item.Button;
        }

        public void OnSelectResponse(int code, Button btn)
        {
            var item = _items.FirstOrDefault(x => x.Button == btn);
            if (item != null)
                item.IsSelected = true;

            btn.IsTouchable = false;

            // show score item.
            var win = winCodeToItemState[code];
            btn.FindById<SceneObject>("StarMode").StateMachine.SendEvent(new ParamEvent<string>(win));
            btn.StateMachine.SendEvent(new ParamEvent<string>("win"));

            // Header animation

            if (code == MaxCode) // WildCode
            {
                // A wild counts toward all six rows at once, so one wild can complete several rows
                // together.
                _wilds++;

                foreach (var row in tableItems)
                {
                    var freeIndex = counts[row.Key]++;
                    var val = row.Value[freeIndex];
                    val.StarSceneObject.StateMachine.SendEvent(new ParamEvent<string>("show_wild"));
                    val.SelectedItem = btn;
                    if (freeIndex == MaxCount - 1)
                        IsComplete = true;
                }

                if (IsComplete)
                    _showWinAnim.Invoke(GetMaxMode(counts), _wilds);
            }
            else
            {
                // count is the slot index before the increment, so the third star of a code gets
                // index 2 = MaxCount - 1 and completes the row.
                var count = counts[code]++;
                var val = tableItems[code][count];
                val.StarSceneObject.StateMachine.SendEvent(new ParamEvent<string>("show_star"));
                val.SelectedItem = btn;
                if (count == MaxCount - 1)
                {
                    IsComplete = true;
                    _showWinAnim.Invoke(GetMaxMode(counts), _wilds);
                }
            }
        }

        int GetMaxMode(Dictionary<int, int> items)
        {
            // Returns the smallest code whose row is full, e.g. 1 ("win15") when codes 1 and 4
            // both reach 3; throws if no row is full.
            return items.Where(item => item.Value == MaxCount).Min(item => item.Key);
        }

        public bool IsComplete { get; set; }
    }
}
