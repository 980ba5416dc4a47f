/*
 * Drives a bonus board of three reels and four lines built from scene objects, showing each cell's
 * icon by sending a value event to that cell's state machine. A spin starts a frame-driven timer
 * that keeps rotating the icons of the current reel until CompleteSpin stops it. CompleteSpin then
 * writes the final column, plays the stop animation, and either raises Finish or plays the
 * transition to the next reel and raises Stopped. _count is the index of the reel in play and
 * advances only after those animations. _currentResults mirrors what each cell shows so the
 * rotation can read it back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BRITEVEX.Shared.API.Model.GameNRE;
using Evtero;
using Evtero.Events;
using Evtero.Scene.V2;
using SF.Common.Utils;

namespace SOLMETOR.Slots.Game1007
{

    public class Bonus1007UI
    {
        public readonly SceneObject SceneObject;
        private readonly SceneObject[,] _board;
        /// <summary>
        /// Both events start with an empty handler, so raising them with no subscriber does not
        /// throw.
        /// </summary>
        public event Action Stopped = () => { };
        public event Action Finish = () => { };
        private GameTimer _timer;
        /// <summary>
        /// Server value received for each reel, indexed by reel; GetIconValue reads these back.
        /// </summary>
        private readonly int[] _icons;
        private int _count;
        private const int ReelsCount = 3;
        private const int LinesCount = 4;
        private readonly int[,] _currentResults;
        private readonly SceneObject _modes;
        private readonly TextRendererSceneObject _winText;
        private const float FirstSwitchInterval = 900f;
        private const float IconSwitchInterval = 90f;

        public Bonus1007UI(SceneObject so)
        {
            SceneObject = so;
            _icons = new int[3];
            _board = new SceneObject[3, 4];
            _modes = SceneObject.FindById<SceneObject>("Modes");
            _winText = SceneObject.FindById<TextRendererSceneObject>("WinText");
            _currentResults = new int[3, 4];

            for (var i = 0; i < ReelsCount; i++)
            {
                for (var j = 0; j < LinesCount; j++)
                {
                    _board[i, j] = SceneObject.FindById<SceneObject>($"Item{i}_{j}");
                }
            }
        }

        public void SpinPressed()
        {
            // The first tick comes after 900 ms and then one every 90 ms, paced by the game's
            // frame pulse; each tick rotates the current reel.
            _timer = new GameTimer(FirstSwitchInterval, IconSwitchInterval, SceneObject.Game.FramePulse);
            _timer.Elapsed += ChangeIcons;
            _modes.StateMachine.SendEvent(new ParamEvent<string>($"reel{_count}_start"));
        }

        public void StopSpin()
        {
            _timer.Stop();
        }

        private void ChangeIcons()
        {
            // The column is copied first because SetIconValue overwrites _currentResults during
            // the loop. Each line takes the value of the line below it, wrapping around, so {0, 2,
            // 1, 3} becomes {2, 1, 3, 0}.
            var iconValues = new int[4];
            for (var i = 0; i < 4; i++)
            {
                iconValues[i] = _currentResults[_count, i];
            }

            for (var i = 0; i < 4; i++)
            {
                SetIconValue(_count, i, iconValues[((i + 1) % 4)]);
            }
        }

        public void RestoreState(int[] icons)
        {
            if (icons == null)
            {
                for (var j = 0; j < 3; j++)
                {
                    for (var k = 0; k < 4; k++)
                    {
                        SetIconValue(j, k, DefaultResults[j, k]);
                    }
                }
                return;
            }

            // Each entry is one reel already played, so the next spin continues on reel
            // icons.Length, and the reels after it show the default layout.
            _count = icons.Length;
            for (var i = 0; i < _count; i++)
            {
                SetReelValue(i, icons[i], false);
            }

            for (var j = _count; j < 3; j++)
            {
                for (var k = 0; k < 4; k++)
                {
                    SetIconValue(j, k, DefaultResults[j, k]);
                }
            }
        }

        /// <summary>
        /// Number of distinct icon values per reel, so reel 1 only uses values 0 to 2.
        /// </summary>
        private static readonly int[] ResCount = { 4, 3, 4 };
        private static readonly int[,] DefaultResults = { { 0, 2, 1, 3 }, { 0, 1, 1, 2 }, { 3, 2, 0, 1 } };
        private static readonly Random Random = new Random();

        private void SetReelValue(int reelIndex, int iconValue, bool complete)
        {
            _icons[reelIndex] = iconValue;
            var mainIconValue = (complete ? GetIconValue() : ResCount[reelIndex]) - 1;
            SetIconValue(reelIndex, 0, mainIconValue);
            for (var i = 1; i < 4; i++)
            {
                // The other three lines get random values that differ from the main one; on reel 1
                // with main value 2 they are drawn from {0, 1}.
                SetIconValue(reelIndex, i, GenerateRandomExcluding(ResCount[reelIndex], mainIconValue));
            }
        }

        /// <summary>
        /// Must run after _icons[_count] is written. Each played reel adds its value minus its
        /// ResCount plus one, and then the current reel's value is added. With _icons {4, 2} and
        /// _count 1 the result is (4 - 4 + 1) + 2 = 3, and SetReelValue shows 2.
        /// </summary>
        private int GetIconValue()
        {
            var result = 0;
            for (var i = 0; i < _count; i++)
                result += _icons[i] - ResCount[i] + 1;
            result += _icons[_count];
            return result;
        }

        private int GenerateRandomExcluding(int itemsCount, int value)
        {
            var valuesList = Enumerable.Range(0, itemsCount).ToList();
            // If value lies outside 0 to itemsCount - 1, nothing is removed and any value can be
            // returned.
            valuesList.Remove(value);
            return valuesList[Random.Next(valuesList.Count)];
        }

        private void SetIconValue(int reelIndex, int lineIndex, int iconValue)
        {
            _currentResults[reelIndex, lineIndex] = iconValue;
            var value = new ParamEvent<string>($"value{iconValue}");
            _board[reelIndex, lineIndex].StateMachine.SendEvent(value);
        }

        public async Task ShowWinData(CommonResponse response)
        {
            _winText.Text = response.totalWin.ToShortenedString(6, "#,0", true);
            // _count still points at the reel that just stopped, because CompleteSpin raises
            // Finish synchronously and increments _count only afterwards.
            await _modes.WaitForAnimationComplete($"win{_count}");
        }

        public async void CompleteSpin(int index, bool complete)
        {
            // Stopping the timer first keeps it from rotating the reel after its final values are
            // written.
            _timer.Stop();
            SetReelValue(_count, index, complete);
            await _modes.WaitForAnimationComplete($"stop_reel{_count}");
            if (complete)
            {
                Finish();
            }
            else
            {
                await PlaySwitchAnimation(_count);
                Stopped();
            }
            // Advanced last so the stop, win and transition animations above all use the index of
            // the reel that just stopped.
            _count++;
        }

        public async Task PlaySwitchAnimation(int index)
        {
            // Each call moves the Modes display one reel ahead; the controller replays these calls
            // in order for reels restored from a saved state.
            await _modes.WaitForAnimationComplete($"transition_to_reel{index + 1}");
        }
    }
}
