/*
 * Runs a three-round skull bonus for Game 1009. The constructor finds, for each round, the collect
 * object, progress bar, arrow, multiplier text and seven items. SpinPressed creates a timer whose
 * Elapsed handler plays random hit sounds and blinks random items in the current round. SpinStoped
 * stops that timer and waits for the landed item's blinking, plus the collect's when progress
 * changed. It then recomputes the round and multiplier from response.values, adds 40 once all
 * rounds are filled, and plays any round transition. Finally it raises Finish when bonusState is
 * "CLOSED", or Stopped otherwise. Restore applies the same state from a start response. _ind, the
 * current round, is written only by SetArrow.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Evtero;
using Evtero.Events;
using Evtero.Ext;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common.Utils;
using BRITEVEX.Shared.API.Model.GameNRE;

namespace SOLMETOR.Slots.Game1009
{
    public class Bonus1009UI : IDisposable
    {
        public event Action Stopped = delegate { };
        public event Action Finish = delegate { };

        public SceneObject Triggered;
        public SceneObject Intro;
        public SceneObject Win;
        public SceneObject SceneObject;
        public SceneObject Sound;

        private readonly SceneObject[,] _mas;
        private readonly SceneObject[] _collects;
        private readonly SceneObject[] _arrow;
        private readonly SceneObject _roundNum;

        private readonly ProgressBar[] _progress;
        private readonly TextRendererSceneObject[] _multiplyers;

        private readonly SceneObject _x40;
        private readonly SceneObject _sounds;

        private GameTimer _timer;
        private const int Rounds = 3;
        private const int Sculls = 7;
        private const int CollectCount = 4;
        private const int ExtraMultiplyerValue = 40;
        private const int ValueDevisor = 5;
        private const int TimeToBlink = 100;
        private const double CollectBlinkTreshold = 0.05;
        private const int SoundsCount = 3;

        /// <summary>
        /// Values needed to fill each round: 8, 7 and 5, so 20 in total.
        /// </summary>
        private static readonly int[] ArrowIndices = { 8, 7, 5 };
        /// <summary>
        /// Arrow state sent to a round once it is complete. It is "s4" for the third round, unlike
        /// its fill count of 5.
        /// </summary>
        private static readonly int[] ArrowIndicesR = { 8, 7, 4 };
        private static readonly Random Random = new Random();

        private int _ind;
        private int _curProgress;
        private int _multiplyer;

        public Bonus1009UI(SceneObject so, SceneObject triggered, SceneObject intro, SceneObject win, SceneObject sound)
        {
            SceneObject = so;
            Triggered = triggered;
            Intro = intro;
            Win = win;
            Sound = sound;

            _roundNum = SceneObject.FindById<SceneObject>("RoundNum");

            _mas = new SceneObject[Rounds, Sculls];
            _collects = new SceneObject[Rounds];
            _progress = new ProgressBar[Rounds];
            _arrow = new SceneObject[Rounds];
            _multiplyers = new TextRendererSceneObject[Rounds];

            for (var x = 0; x < Rounds; x++)
            {
                var round = SceneObject.FindById<SceneObject>("Round" + x);
                _collects[x] = round.FindById<SceneObject>("Collect");
                _progress[x] = round.FindById<ProgressBar>("CollectProgress");
                _arrow[x] = round.FindById<SceneObject>("Arrow");
                _multiplyers[x] = round.FindById<TextRendererSceneObject>("Multiplier");

                for (var y = 0; y < Sculls; y++)
                {
                    _mas[x, y] = round.FindById<SceneObject>("Item" + y);
                }
            }

            SetMultiplyer(0);

            _x40 = SceneObject.FindById<SceneObject>("Multiplier40x");
            _sounds = SceneObject.FindById<SceneObject>("Sounds");
        }

        public void Dispose()
        {
            SceneObject.Dispose();
            Triggered.Dispose();
            Intro.Dispose();
            Win.Dispose();
            Sound.Dispose();
        }

        public void SpinPressed()
        {
            _timer = new GameTimer(TimeToBlink, SceneObject.Game.FramePulse, GameTimer.TimerMode.Forward);
            _timer.Elapsed += PlayBlinkAnimation;
        }

        private void PlayBlinkAnimation()
        {
            _sounds.StateMachine.SendEvent(new ParamEvent<string>("hit" + Random.Next(SoundsCount)));
            // Uses _ind from the last SetArrow, so this needs _ind below Rounds.
            var i = Random.Next(Sculls);
            _mas[_ind, i].StateMachine.SendEvent(new ParamEvent<string>("blink"));
            // Roughly one tick in twenty also blinks the round's collect object.
            if (Random.NextDouble() < CollectBlinkTreshold)
            {
                _collects[_ind].StateMachine.SendEvent(new ParamEvent<string>("blink"));
            }
        }

        public async Task SpinStoped(CommonResponse response)
        {
            _timer.Stop();
            // The last value divided by 5 gives the landed item number, counted from 1. For
            // example, 15 gives 3, which is item index 2. values must be non-empty, with a last
            // value of at least 5.
            var scullCount = ToIndex(response.values.Last());
            var newAward = _mas[_ind, scullCount - 1].WaitForAnimationComplete("blinking");

            // Icons equal to 1 count as collected. The progress bars and collect blink update only
            // when that count changed.
            var icons = response.icons.Count(t => t == 1);
            if (icons != _curProgress)
            {
                SetProgress(icons);
                newAward = Task.WhenAll(newAward, _collects[_ind].WaitForAnimationComplete("blinking"));
            }

            var complete = response.bonusState == "CLOSED";
            // oldInd is saved before ValidateState moves _ind, so a round change can be detected.
            var oldInd = _ind;
            ValidateState(response);

            // _ind equals Rounds only when all 20 values are filled. The extra 40 is added to the
            // multiplier derived from values.
            if (_ind == Rounds)
            {
                SetMultiplyer(_multiplyer + ExtraMultiplyerValue);
                newAward = Task.WhenAll(newAward, _x40.WaitForAnimationComplete("blinking"));
            }

            if (!complete && _ind != oldInd)
            {
                _sounds.StateMachine.SendEvent(new ParamEvent<string>("skullmeter"));
            }

            await newAward;

            if (!complete && _ind != oldInd)
            {
                // The round transition plays only after all award animations have finished.
                await _roundNum.WaitForAnimationComplete("transition_to" + _ind);
            }

            if (complete)
            {
                Finish();
            }
            else
            {
                Stopped();
            }
        }

        private int ToIndex(int value)
        {
            return value / ValueDevisor;
        }

        public void Restore(CommonResponse start)
        {
            if (start.icons != null)
            {
                SetProgress(start.icons.Count(t => t == 1));
            }

            if (start.values != null)
            {
                ValidateState(start);
                _roundNum.StateMachine.SendEvent(new ParamEvent<string>("round" + _ind));
            }
        }

        private void ValidateState(CommonResponse response)
        {
            var count = response.values.Length;
            // For example, values {10, 15, 5} give a count of 3 and a multiplier of 30 / 5 = 6.
            var multiplyer = ToIndex(response.values.Sum());
            SetState(count, multiplyer);
        }

        private void SetState(int count, int multiplyer)
        {
            var ind = 0;

            // Subtracts whole rounds from the count. For example, count 10 gives round 1 with 2
            // filled. Count 20 subtracts 8, 7 and 5, which gives round 3 with 0 filled.
            while (ind < Rounds && count >= ArrowIndices[ind])
            {
                count -= ArrowIndices[ind];
                ind++;
            }

            SetArrow(ind, count);
            SetMultiplyer(multiplyer);
        }

        private void SetArrow(int ind, int filledInRound)
        {
            _ind = ind;
            if (_ind < Rounds)
            {
                // The current round's arrow shows how many values it has, as "s" plus the count.
                _arrow[_ind].StateMachine.SendEvent(new ParamEvent<string>("s" + filledInRound));
            }

            if (_ind > 0)
            {
                // The previous round's arrow is set to its completed state. When _ind is 3, the
                // third round gets "s4".
                _arrow[_ind - 1].StateMachine.SendEvent(new ParamEvent<string>("s" + ArrowIndicesR[_ind - 1]));
            }
        }

        private void SetMultiplyer(int multiplyer)
        {
            _multiplyer = multiplyer;
            for (var i = 0; i < Rounds; i++)
            {
                // Every round shows the same multiplier text.
                _multiplyers[i].Text = _multiplyer.ToCommaSeparatedString();
            }
        }

        private void SetProgress(int collectedIcons)
        {
            _curProgress = collectedIcons;
            // For example, 2 of 4 collected gives 0.5 on all three progress bars.
            var value = collectedIcons / (float)CollectCount;

            for (var i = 0; i < Rounds; i++)
            {
                _progress[i].Numeric.Value = value;
            }
        }
    }
}
