/*
 * Drives a twenty-item pick bonus screen. The constructor binds Item0 to Item19 and their glow
 * children, groups the items for a looping glow sweep, and wires each click to raise OnSelect. The
 * caller reports each pick's code through OnSelectResponse, which tallies codes and highlights the
 * leading code and wilds. Once three highlighted picks are showing, it reveals the rest of the
 * items from Answer and, after a pause, raises OnFinish. AnimateGlow keeps rescheduling itself
 * while the group it lights still has an unpicked item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Threading;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using Evtero.Actions.Interval;
using Evtero.AudioPlayers;
using Evtero.Ext;
using Evtero;


namespace SOLMETOR.Slots.Game1041
{
    public class Bonus1041UI 
    {
        public readonly SceneObject SceneObject;

        /// <summary>
        /// Built in the constructor: it reveals every unpicked item, waits 3 seconds and then
        /// raises OnFinish with its two arguments.
        /// </summary>
        private readonly Action<int, int> _showWinAnim;

        /// <summary>
        /// Both events start with empty handlers, so Invoke works even when nothing has subscribed.
        /// </summary>
        public event Action<int/*userSelection*/, Button> OnSelect = (a, b) => { };
        public event Action<int/*max mode*/, int/*wilds*/> OnFinish = (a, b) => { };

        /// <summary>
        /// Code 6 is the wild and codes 0 to 5 are the ordinary ones; MaxCount is how many matching
        /// picks end the game.
        /// </summary>
        private const int MaxCode = 6;
        private const int MaxCount = 3;

        /// <summary>
        /// For each ordinary code 0..5, the number of picks of that code plus every wild picked so
        /// far.
        /// </summary>
        private Dictionary<int, int> counts;
        private int _wilds;

        /// <summary>
        /// The code for each item index, read only when unpicked items are revealed, so it needs an
        /// entry for every index 0..19 by then.
        /// </summary>
        public int[] Answer { get; set; }
        private readonly ButtonInfoHolder[] _items;


        /// <summary>
        /// Seven groups that AnimateGlow lights in turn; between them they list each index 0..19
        /// exactly once.
        /// </summary>
        private static int[][] _glowCounts = {
            new [] {0},
            new [] {1,5,10},
            new [] {2,6,11,15},
            new [] {3,7,12,16},
            new [] {4,8,13,17},
            new [] {9,14,18},
            new [] {19},
        };

        /// <summary>
        /// Every code 0..6 must be present here, because all lookups use the indexer.
        /// </summary>
        readonly Dictionary<int /* code */, string/* state */> winCodeToItemState = new Dictionary<int, string/* state */>
        {
            {0,"win20"},
            {1,"win15"},
            {2,"win11"},
            {3,"win10"},
            {4,"win7"},
            {5,"win5"},
            {6,"win_wild"}
        };
        private int _glowLine;
        private GameTimer _glowTimer;
        private List<List<ButtonInfoHolder>> _glows = new List<List<ButtonInfoHolder>>();

        public Bonus1041UI(SceneObject sceneObject)
        {
            SceneObject = sceneObject;

            counts = Enumerable.Range(0, MaxCode).ToDictionary(x => x, x => 0);

            // Item ids are formatted with the invariant culture, so they are "Item0" to "Item19"
            // under any locale; every item starts in the "up" state.
            _items = Enumerable.Range(0, 20).Select(x => new ButtonInfoHolder
            {
                UserSelection = x,
                State = "up",
                Button = SceneObject.FindById<Button>("Item" + x.ToString((System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture)),
                Glow = SceneObject.FindById<Button>("Item" + x.ToString((System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture)).FindById<SceneObject>("DiamondGlow"),
            }).ToArray();

            foreach (var indexes in _glowCounts)
            {
                _glows.Add(GenGlowsList(indexes));
            }

            _showWinAnim = async (id, wilds) =>
            {
                _glowTimer?.Stop();

                // Only unpicked items are revealed, so picked ones keep their win or dim look.
                foreach (var info in _items.Where(x => !x.IsSelected))
                {
                    var b = info.Button;


                    info.IsSelected = true;
                    b.IsTouchable = false;


                    var code = Answer[info.UserSelection];
                    var itemState = winCodeToItemState[code];
                    SetButtonState(info, "reveal", itemState);
                }

                await GameTimer.Wait(3000, SceneObject.FramePulse);
                OnFinish.Invoke(id, wilds);

            };


            foreach (var info in _items)
            {
                var btn = info.Button;
                var userSelection = info.UserSelection;
                // Touch is disabled at once, so a second click on the same item cannot raise
                // OnSelect again.
                btn.Clicked += () =>
                {
                    btn.IsTouchable = false;
                    OnSelect.Invoke(userSelection, btn);
                };
            }
        }

        List<ButtonInfoHolder> GenGlowsList(int[] indexes)
        {
            var items = new List<ButtonInfoHolder>();
            for (int i = 0; i < indexes.Length; i++)
            {
                var index = indexes[i];
                items.Add(_items.FirstOrDefault(x => x.UserSelection == index));
            }

            return items;
        }

        /// <summary>
        /// Lights the unpicked items of the current group, moves to the next group, and pauses 2
        /// seconds after each full pass; cancelling stopToken only cuts that pause short. A
        /// follow-up call is scheduled 50 ms later only if this group lit something, so a fully
        /// picked group ends the sweep.
        /// </summary>
        public async void AnimateGlow(CancellationToken stopToken)
        {
            var lineGlows = _glows[_glowLine];

            var hasGlow = false;
            foreach (var item in lineGlows)
            {
                if (!item.IsSelected)
                {
                    // Hiding before showing restarts the glow even if it is still playing.
                    item.Glow.PostStateMachineEvent("glow_hide");
                    item.Glow.PostStateMachineEvent("glow_show");

                    hasGlow = true;
                }
            }

            // Cycles 0..6; a value of 0 means all seven groups have been lit.
            _glowLine = (++_glowLine) % _glows.Count;
            if (_glowLine == 0)
            {
                try
                {
                    await GameTimer.Wait(2000, SceneObject.FramePulse, stopToken);
                }
                catch (OperationCanceledException)
                {
                }
            }

            if (hasGlow)
            {
                _glowTimer = new GameTimer(50, GameTimer.TimerMode.Once);
                _glowTimer.Elapsed += () => AnimateGlow(stopToken);

                _glowTimer.Start();
            }
        }

        /// <summary>
        /// Returns null when no item has that index, which is any value outside 0..19.
        /// </summary>
        public Button GetButtonByUserChoise(int userChoise)
        {
            var btn = _items.FirstOrDefault(it => it.UserSelection == userChoise);
            if (btn == null) return null;

            return btn.Button;
        }

        /// <summary>
        /// Records the code on the picked item, updates the tallies, restyles every picked item,
        /// and ends the game once three of them match the leading code or are wild.
        /// </summary>
        public void OnSelectResponse(int code, Button btn)
        {
            var itemInfo = _items.FirstOrDefault(item => item.Button == btn);
            if (itemInfo != null)
            {
                itemInfo.IsSelected = true;
                itemInfo.Code = code;
            }

            btn.IsTouchable = false;

            var selectedItems = _items.Where(x => x.IsSelected);


            // A wild counts toward every ordinary code at once.
            if (code == MaxCode)
            {
                _wilds++;
                for (int i = 0; i < MaxCode; i++)
                {
                    counts[i]++;
                }
            }
            else
            {
                counts[code]++;
            }

            var itemState = winCodeToItemState[code];

            // The loop below sets this item to "win" again, which posts nothing because
            // SetButtonState ignores an unchanged state.
            SetButtonState(itemInfo, "win", itemState);

            var selectedIndicatorMainSceneObject = btn.FindAllById<SceneObject>("StarMode");
            foreach (var selectedIndicatorSceneObject in selectedIndicatorMainSceneObject)
            {
                selectedIndicatorSceneObject.PostStateMachineEvent(itemState);
            }

            var picksPerCode = new int[MaxCode];

            foreach (var item in selectedItems)
            {
                if (item.Code < MaxCode)
                    picksPerCode[item.Code]++;
            }

            var max = picksPerCode.Max();
            // IndexOf returns the first maximum, so ties go to the lowest code. For example, picks
            // 2, 4 and a wild give [0,0,1,0,1,0], so maxIndex is 2.
            var maxIndex = Array.IndexOf(picksPerCode, max);

            // Continuing the example, a second pick of 2 makes two 2s plus the wild show as win
            // and the 4 dim, so completedCount reaches 3.
            var completedCount = 0;
            foreach (var item in selectedItems)
            {
                var state = winCodeToItemState[item.Code];
                if (item.Code == maxIndex || item.Code == MaxCode)
                {

                    SetButtonState(item, "win", state);
                    completedCount++;
                }
                else
                {
                    SetButtonState(item, "dim_win", state);
                }
            }

            // At that point counts[2] is 3 (two 2s plus the wild), so GetMaxMode returns 2.
            if (completedCount == MaxCount)
            {
                IsComplete = true;
                _showWinAnim(GetMaxMode(counts), _wilds);
            }

        }


        /// <summary>
        /// The three listed transitions each post one transition event and leave the StarMode
        /// children alone. Any other change posts newState to the button and modeState to every
        /// StarMode child, and an unchanged state posts nothing.
        /// </summary>
        private void SetButtonState(ButtonInfoHolder btn, string newState, string modeState)
        {
            var oldState = btn.State;
            btn.State = newState;

            if (oldState == "win" && newState == "reveal")
            {
                btn.Button.PostStateMachineEvent("win_transition_reveal");
                return;
            }
            if (oldState == "win" && newState == "dim_win")
            {
                btn.Button.PostStateMachineEvent("win_transition_dim");
                return;
            }
            if (oldState == "dim_win" && newState == "win")
            {
                btn.Button.PostStateMachineEvent("dim_transition_win");
                return;
            }

            if (oldState != newState)
            {
                btn.Button.PostStateMachineEvent(newState);
                var selectedIndicatorMainSceneObject = btn.Button.FindAllById<SceneObject>("StarMode");
                foreach (var selectedIndicatorSceneObject in selectedIndicatorMainSceneObject)
                {
                    selectedIndicatorSceneObject.PostStateMachineEvent(modeState);
                }
            }


        }

        /// <summary>
        /// Returns the lowest code whose tally is exactly MaxCount.
        /// </summary>
        private int GetMaxMode(Dictionary<int, int> items)
        {
            return items.Where(item => item.Value == MaxCount).Select(item => item.Key).Min();
        }

        public bool IsComplete { get; set; }
    }

    public class SelectItemHolder
    {
        public SceneObject SelectedItem;
    }

    /// <summary>
    /// Per-item data: index, button, glow child, whether it has been picked, its code and its
    /// current visual state.
    /// </summary>
    public class ButtonInfoHolder
    {
        public int UserSelection { get; set; }
        public Button Button { get; set; }
        public SceneObject Glow { get; set; }
        public bool IsSelected { get; set; }
        public int Code { get; set; }
        public string State { get; set; }
    }
}
