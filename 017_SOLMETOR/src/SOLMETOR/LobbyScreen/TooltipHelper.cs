/*
 * Runs the show-and-hide cycle of one piggy tooltip. Show picks a pair of animation state names
 * and a display time from the trigger type, starts waiting on the show animation, and starts a
 * timer whose expiry closes the tooltip. Closing cancels the token for this showing, waits for the
 * show animation and any extra animation, then for the finish state, and posts "hide_piggy".
 * IsAnimating and the token together block repeated calls, so Show must run before ResetTimer,
 * ForceClose or PlayExtraAnimation touch the timer or token.
 */
using System.Threading;
using System.Threading.Tasks;
using Core.Controllers.Infra.Events;
using Evtero;
using Evtero.Ext;
using SF.Common.Utils;
using UI.Common;

namespace SOLMETOR.LobbyScreen
{
    /// <summary>
    /// Marker attribute with no members and no data.
    /// </summary>
    public class SkipAutoRegistrationAttribute : System.Attribute
    {
        public SkipAutoRegistrationAttribute ()
        {
        }
    }
}

namespace SOLMETOR.LobbyScreen
{
    /// <summary>
    /// Event with no payload; its type alone carries the meaning.
    /// </summary>
    public class HideTooltipEvent : IEvent
    {
        public HideTooltipEvent ()
        {
        }
    }
}

namespace SOLMETOR.LobbyScreen
{
    public class TooltipHelper
    {
        /// <summary>
        /// Supplies PiggyContainerTooltips, the target of every wait and state-machine event posted
        /// here.
        /// </summary>
        private readonly Tooltip _tooltip;

        /// <summary>
        /// Replaced on each Show; its Elapsed handler closes the tooltip.
        /// </summary>
        private GameTimer _timer;
        /// <summary>
        /// Created fresh in each Show; once cancelled, the current showing counts as closing and a
        /// second close does nothing.
        /// </summary>
        private CancellationTokenSource _animationStopToken;

        /// <summary>
        ///     Показ анимации тултипа.
        /// </summary>
        private Task _showAnimation;

        /// <summary>
        ///     Конфигурация текущего тултипа
        /// </summary>
        private AnimationDescription _animationDescription;

        /// <summary>
        /// Reset to Empty after a close; PlayExtraAnimation reads it to pick the extra state.
        /// </summary>
        private TooltipTriggerType _triggerType;

        /// <summary>
        ///     Дополнительная анимация для тултипа
        /// </summary>
        private Task _extraAnimation;

        /// <summary>
        /// Default time, used by Locked, Maintenance and any trigger type without its own case.
        /// </summary>
        private const float TooltipShowTime = 3000f;
        private const float TooltipMiddleShowTime = 6000f;
        private const float TooltipLongShowTime = 10000f;

        /// <summary>
        /// True from Show until its close finishes, and while true any further Show is ignored.
        /// </summary>
        public bool IsAnimating { get; private set; }

        public TooltipHelper (Tooltip tooltip)
        {
            this._tooltip = tooltip;
        }

        public void Show (TooltipTriggerType triggerType)
        {
            // A tooltip that is already showing is neither restarted nor switched to another type.
            if (this.IsAnimating) {
                return;
            }

            this.IsAnimating = true;
            this._triggerType = triggerType;
            this._animationStopToken = new CancellationTokenSource ();
            this._animationDescription = null;
            // Only some cases override this, e.g. Cap gives 6000 and AttributionFull gives 10000.
            var showTime = TooltipShowTime;
            switch (triggerType) {
                case TooltipTriggerType.AttributionFull:
                    this._animationDescription = new AnimationDescription ("piggy_balance_tooltip_show",
                        "piggy_balance_tooltip_hide");
                    showTime = TooltipLongShowTime;
                    break;
                case TooltipTriggerType.AttributionNotFull:
                    this._animationDescription = new AnimationDescription ("piggy_balance_tooltip_show",
                        "piggy_balance_tooltip_hide");
                    showTime = TooltipLongShowTime;
                    break;
                case TooltipTriggerType.Common:
                    this._animationDescription = new AnimationDescription ("piggy_common_tooltip_show",
                        "piggy_common_tooltip_hide");
                    showTime = TooltipMiddleShowTime;
                    break;
                case TooltipTriggerType.Cap:
                    this._animationDescription = new AnimationDescription ("piggy_full_tooltip_show",
                        "piggy_full_tooltip_hide");
                    showTime = TooltipMiddleShowTime;
                    break;
                case TooltipTriggerType.Locked:
                    this._animationDescription = new AnimationDescription ("piggy_unlock_tooltip_show",
                        "piggy_unlock_tooltip_hide");
                    break;
                case TooltipTriggerType.PiggySale:
                    this._animationDescription = new AnimationDescription ("piggy_sale_tooltip_show",
                        "piggy_sale_tooltip_hide");
                    showTime = TooltipMiddleShowTime;
                    break;
                case TooltipTriggerType.PiggyDoubleSeed:
                    this._animationDescription = new AnimationDescription ("piggy_double_seed_tooltip_show",
                        "piggy_double_seed_tooltip_hide");
                    showTime = TooltipMiddleShowTime;
                    break;
                case TooltipTriggerType.Maintenance:
                    this._animationDescription = new AnimationDescription ("piggy_maintenance_show",
                        "piggy_maintenance_hide");
                    break;
            }

            // The timer is built after the switch, so it always gets the chosen time, even when no
            // description matched.
            this._timer = new GameTimer (showTime);
            this._timer.Elapsed += async () => {
                await this.CloseTooltip ();
            };
            // Kept so the hide step can await it and a hide never starts before the show state
            // completes.
            this._showAnimation = this.CreateShowingAnimation (this._animationDescription);
            this._timer.Start ();
        }

        private async Task CloseTooltip ()
        {
            // The token acts as a once-only guard, so a timer expiry and ForceClose together still
            // hide only once.
            if (!this._animationStopToken.IsCancellationRequested) {
                this._animationStopToken.Cancel ();
                await this.CreaHideAnimation (this._animationDescription);
                // State is cleared only after the hide finishes, so Show stays blocked for the
                // whole hide.
                this._triggerType = TooltipTriggerType.Empty;
                this.IsAnimating = false;
            }
        }

        private async Task CreaHideAnimation (AnimationDescription animationDescription)
        {
            // Awaited before the null check, so even with no description the show wait is finished
            // first.
            await this._showAnimation;

            if (animationDescription == null) {
                return;
            }

            // Ждём завершения доп анимации, если она ещё не закончилась
            if (this._extraAnimation != null) {
                // The extra animation clears this field when it ends, so a null here means none is
                // running.
                await this._extraAnimation;
            }

            await this._tooltip.PiggyContainerTooltips.WaitForAnimationComplete (animationDescription.FinishName);

            // Posted only after the finish state has completed.
            this._tooltip.PiggyContainerTooltips.PostStateMachineEvent ("hide_piggy");
        }

        private async Task CreateShowingAnimation (AnimationDescription animationDescription)
        {
            // With no description, the returned task is already complete, so a hide does not wait
            // on it.
            if (animationDescription == null) {
                return;
            }

            await this._tooltip.PiggyContainerTooltips.WaitForAnimationComplete (animationDescription.StartName);
        }

        public void ResetTimer ()
        {
            // Needs Show to have run first; before that _timer is null.
            this._timer.Reset ();
        }

        public Task ForceClose ()
        {
            // Stopping first keeps the timer from firing a close later; CloseTooltip's guard also
            // covers a close already started.
            this._timer.Stop ();
            return this.CloseTooltip ();
        }

        /// <summary>
        ///     Запускает доп анимацию в тултипе, если она поддерживается и если анимация сейчас не идёт.
        /// </summary>
        public void PlayExtraAnimation ()
        {
            // Plays only while the tooltip is showing, not closing, and with no extra animation
            // already running.
            if (this.IsAnimating && this._extraAnimation == null && !this._animationStopToken.IsCancellationRequested) {
                // Only the two attribution types have an extra state; any other type makes this a
                // no-op.
                if (this._triggerType == TooltipTriggerType.AttributionFull) {
                    this._extraAnimation = this.CreateExtraAnimation ("piggy_balance_tooltip_cap");
                }

                if (this._triggerType == TooltipTriggerType.AttributionNotFull) {
                    this._extraAnimation = this.CreateExtraAnimation ("piggy_balance_tooltip_btn");
                }
            }
        }

        /// <summary>
        ///     Проигрывает доп анимацию тултипа
        /// </summary>
        private async Task CreateExtraAnimation (string stateId)
        {
            await this._tooltip.PiggyContainerTooltips.WaitForAnimationComplete (stateId);
            this._tooltip.PiggyContainerTooltips.PostStateMachineEvent ("piggy_balance_tooltip_count");
            // Clearing the field lets the same showing play the extra animation again.
            this._extraAnimation = null;
        }
    }

    /// <summary>
    /// Pair of state-machine names: StartName is awaited on show and FinishName is awaited on hide.
    /// </summary>
    public class AnimationDescription
    {
        public string StartName { get; private set; }
        public string FinishName { get; private set; }

        public AnimationDescription (string startName, string finishName)
        {
            this.StartName = startName;
            this.FinishName = finishName;
        }
    }

    public class TriggerResult
    {
        /// <summary>
        /// Writable after construction, unlike the two readonly fields below.
        /// </summary>
        public bool IsSkipCooldown;

        public readonly bool IsActive;
        public readonly TooltipTriggerType TriggerType;

        /// <summary>
        /// With only isActive given, the result has trigger type Empty and does not skip the
        /// cooldown.
        /// </summary>
        public TriggerResult (bool isActive, TooltipTriggerType triggerType = TooltipTriggerType.Empty, bool isSkipCooldown = false)
        {
            this.IsSkipCooldown = isSkipCooldown;
            this.IsActive = isActive;
            this.TriggerType = triggerType;
        }
    }
}
