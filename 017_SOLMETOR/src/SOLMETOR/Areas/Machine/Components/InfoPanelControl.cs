/*
 * Slides an info text panel between a hidden Y and Y 0 and decides which messages may replace the
 * shown one. Show(message) filters by priority, a running animation, spinning and empty text. It
 * then sets the panel style, writes the text to the data model and animates the panel in.
 * HideAsync animates the panel out and clears the text and the priority. _messagePriority and
 * _isAnimation are the shared state that gates new messages. The animation helpers set
 * _isAnimation and clear it in their done callbacks.
 */
using System;
using System.Threading.Tasks;
using SOLMETOR.UI;
using Evtero;
using Evtero.Models;
using Evtero.Scene.V2;
using SF.Common.Utils;
using BRITEVEX.Shared.InfoPanel;
using UI.Common;
using Animator = SF.Common.Utils.Animator;

namespace SOLMETOR.Areas.Machine.Components
{
    public class InfoPanelControl : AbstractControl
    {
        /// <summary>
        /// The current panel state; a message with a different state forces a hide before its text
        /// is shown.
        /// </summary>
        private InfoPanelState _currentState;
        /// <summary>
        /// Messages with a lower priority than this are rejected until it is reset to Low.
        /// </summary>
        private InfoPanelPriority _messagePriority;
        private readonly BottomPanel _bottomPanel;
        private readonly SceneObject _panel;
        /// <summary>
        /// The panel's Y at construction, which is taken as the hidden position.
        /// </summary>
        private readonly float _hiddenPosition;
        private readonly Animator _animator;
        /// <summary>
        /// True while a slide runs; meanwhile only Critical messages get through.
        /// </summary>
        private bool _isAnimation;
        private bool _isSpinning;
        private bool _stateChanged;

        public InfoPanelControl(BottomPanel bottomPanel, Game game)
        {
            _bottomPanel = bottomPanel;
            _panel = bottomPanel.InfoPanel;
            _hiddenPosition = _panel.TransformModel.Position.Y;
            _animator = new Animator(game.FramePulse);
        }

        public void SetSpinning(bool value)
        {
            _isSpinning = value;
        }

        public bool HasText
        {
            get { return !string.IsNullOrEmpty(_bottomPanel.DataModel.Info); }
        }

        public async void Show(InfoPanelMessage message)
        {
            // For example, after a higher-priority message is shown, lower ones return here until
            // ResetPriorityToDefault or HideAsync resets the priority to Low.
            if (_messagePriority > message.Priority || (_isAnimation && message.Priority != InfoPanelPriority.Critical) || _isSpinning || string.IsNullOrEmpty(message.Message))
            {
                return;
            }

            _messagePriority = message.Priority;
            // With an unchanged state the text is swapped in place. ShowAnimation then completes
            // at once if the panel is already up.
            if (message.State != _currentState)
            {
                _currentState = message.State;
                if (message.Priority == InfoPanelPriority.Critical)
                {
                    // The running animation is stopped and the panel snaps to hidden. When the
                    // hidden Y is above 0, the hide below then completes at once.
                    ResetInfoPanel();
                }
                await HideAnimation(); // can be awaited because priority is blocked
            }

            switch (message.State)
            {
                case InfoPanelState.Tournaments:
                    _bottomPanel.GameInfoPanel_Panel_Tournaments();
                    break;
                default:
                    _bottomPanel.GameInfoPanel_Panel_Default();
                    break;
            }

            SetInfo(message.Message);
            await ShowAnimation();
        }

        public void ResetPriorityToDefault()
        {
            _messagePriority = InfoPanelPriority.Low;
        }

        public void Show(string text)
        {
            Show(new InfoPanelMessage(text));
        }

        public override void Show()
        {
            // Re-sends the stored text, state and priority. An equal priority passes the check and
            // an equal state skips the hide, so this only re-shows the panel.
            if (HasText)
            {
                Show(new InfoPanelMessage(_bottomPanel.DataModel.Info, _currentState, _messagePriority));
            }
        }

        public async Task HideAsync()
        {
            if (_isAnimation)
            {
                // The running animation is interrupted and the panel is left where it is, so the
                // hide starts from there.
                ResetInfoPanel(true);
            }
            await HideAnimation();
            // Priority and text are cleared only after the slide out, so a lower-priority message
            // is still rejected while the panel moves.
            ResetPriorityToDefault();
            SetInfo(string.Empty);
        }

        public override async void Hide()
        {
            await HideAsync();
        }

        private Task<Unit> HideAnimation()
        {
            var currentPosition = _panel.TransformModel.Position.Y;
            var taskSource = new TaskCompletionSource<Unit>();

            // Counts as already hidden when Y is positive and within 1 of the hidden Y. For
            // example, hidden 120 and current 119.5 completes at once.
            if (currentPosition > 0 && currentPosition >= _hiddenPosition - 1)
            {
                taskSource.TrySetResult(Unit.Nothing);
                return taskSource.Task;
            }

            _isAnimation = true;
            // Slides from the current Y to the hidden Y, so a half-shown panel is hidden from
            // where it stands.
            _animator.LinearInterpolationWithDone(
                200f,
                currentPosition, _hiddenPosition,
                f => _panel.TransformModel.Position = new Vector2D(0, f),
                done: () =>
                    {
                        taskSource.TrySetResult(Unit.Nothing);
                        _isAnimation = false;
                    });

            return taskSource.Task;
        }

        private Task ShowAnimation()
        {
            var currentPosition = _panel.TransformModel.Position.Y;
            var taskSource = new TaskCompletionSource<Unit>();

            // Any Y below the hidden one counts as already shown, including a panel partway
            // through a slide.
            if (currentPosition < _hiddenPosition)
            {
                taskSource.TrySetResult(Unit.Nothing);
                return taskSource.Task;
            }

            _isAnimation = true;
            // Always starts from the hidden Y rather than the current one and ends at 0.
            _animator.LinearInterpolationWithDone(
                200f,
                _hiddenPosition, 0,
                f => _panel.TransformModel.Position = new Vector2D(0, f),
                done: () =>
                    {
                        taskSource.TrySetResult(Unit.Nothing);
                        _isAnimation = false;
                    });
            return taskSource.Task;
        }

        private void SetInfo(string text)
        {
            _bottomPanel.DataModel.Info = text;
        }

        public override void Dispose()
        {
            // Only stops the animation and snaps the panel hidden; the text in the data model is
            // left as is.
            ResetInfoPanel();
        }

        private void ResetInfoPanel(bool useCurrentPosition = false)
        {
            // With useCurrentPosition the panel stays where the interrupted slide left it;
            // otherwise it jumps to the hidden Y. X is kept, unlike in the slides, which set X to
            // 0.
            var y = useCurrentPosition ? _panel.TransformModel.Position.Y : _hiddenPosition;
            _animator.InterruptAction();
            _panel.TransformModel.Position = new Vector2D(_panel.TransformModel.Position.X, y);
        }
    }
}
