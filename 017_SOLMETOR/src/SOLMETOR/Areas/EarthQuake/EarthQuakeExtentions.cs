/*
 * Switches lobby, bonus, piggy bank, tournament and gifts UI between an EQ2 presentation and the
 * default one, based on GameSession.IsFeatureEnabled(GameFeature.EQ2). Most methods post
 * state-machine events or set data-model values on controls found by id, and quietly return when a
 * control is missing. The lobby method keeps one EarthQuakeBenefitsController in a static field
 * that all calls share, replacing or removing it each time it runs. Gifts-popup tooltips end when
 * their animation completes, when the button is clicked again, or when a touch hook is cancelled.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Evtero;
using Evtero.Ext;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common;
using SF.Common.Controllers.Infra;
using SF.Common.Utils;
using BRITEVEX.Shared;
using BRITEVEX.Shared.API.Model.Lobby;
using BRITEVEX.Shared.API.Model.PersonalOffers;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Settings;

namespace SOLMETOR.Areas.EarthQuake
{
    public static class EarthQuakeExtentions
    {
        /// <summary>
        /// Shared by every call on every lobby, so at most one benefits controller is tracked at a
        /// time.
        /// </summary>
        static EarthQuakeBenefitsController _eqBenefitsController;

        /// <summary>
        /// Sets gold style for the banner border when the feature is enabled
        /// </summary>
        public static void WithEarthQuake(this global::UI.Lobby.Banner banner, GameSession gameSession)
        {
            var styleName = gameSession.IsFeatureEnabled(GameFeature.EQ2) ? "gold" : "default";
            var border = banner.FindById<SceneObject>("Border");
            border?.PostStateMachineEvent(styleName);
        }

        /// <summary>
        /// With EQ2 on, a win plays the animated EQ2 state and still runs defaultAction, while a
        /// loss shows the static EQ2 state and skips defaultAction. With EQ2 off, only
        /// defaultAction runs.
        /// </summary>
        public static void WithEarthQuake(this global::UI.Common.Tournaments tournaments, GameSession gameSession, bool won, Action defaultAction)
        {
            if (gameSession.IsFeatureEnabled(GameFeature.EQ2))
            {
                if (won)
                {
                    tournaments.Tournaments_Eq2anim();
                    defaultAction?.Invoke();
                }
                else
                {
                    tournaments.Tournaments_Eq2();
                }
            }
            else
            {
                defaultAction?.Invoke();
            }
        }

        /// <summary>
        /// Calls when on tooltip show after wheel or slot machine bonus
        /// </summary>
        public static void WithEarthQuake(this Ext.MegaBonus.MegaBonus megaBonus, GameSession gameSession)
        {
            ProccesEq2ToolTip(megaBonus, gameSession, "StartBtn");
        }

        public static void WithEarthQuake(this Ext.SpinOfFortune.MegaBonus megaBonus, GameSession gameSession)
        {
            ProccesEq2ToolTip(megaBonus, gameSession, "StartBtn");
        }

        public static void WithEarthQuake(this Ext.piggy.BreakScreen.PiggyBank piggyBank, GameSession gameSession, bool isPayment)
        {
            if (gameSession.IsFeatureEnabled(GameFeature.EQ2))
            {
                // The pair of strings written here depends only on the feature flag.
                piggyBank.DataModel.WasHR =  3.ToString();
                piggyBank.DataModel.HR = 2.ToString();
            } else
            {
                piggyBank.DataModel.WasHR =  4.ToString();
                piggyBank.DataModel.HR = 3.ToString();
            }
            // Passing !isPayment hides the EQ2 tooltip on the payment path, even when the feature
            // is on.
            ProccesEq2ToolTip(piggyBank, gameSession, "BreakBtn", !isPayment);
        }

        /// <summary>
        /// Does nothing if the control has no EQ2ToolTip button. When shown, the tooltip starts
        /// animating and is hidden and disabled on the first click of the named button. Each call
        /// adds another click handler to that button.
        /// </summary>
        static void ProccesEq2ToolTip(this SF.Common.UI.UIControl megaBonus, GameSession gameSession, string btnName, bool showEq = true)
        {
            var eqTt = megaBonus.FindById<Button>("EQ2ToolTip");
            if (eqTt == null)
                return;
            if (gameSession.IsFeatureEnabled(GameFeature.EQ2) && showEq)
            {
                eqTt.PostStateMachineEventAsync("start_anim");
                var startBtn = megaBonus.FindById<Button>(btnName);
                if (startBtn != null)
                {
                    startBtn.Clicked += () =>
                    {
                        eqTt.PostStateMachineEventAsync("tooltip_hide");
                        eqTt.PostStateMachineEventAsync("dis_earthquake");
                    };
                }
            }
            else
            {
                eqTt.PostStateMachineEventAsync("hide");
            }
        }

        /// <summary>
        /// Calls when on tooltip show
        /// </summary>
        public static void HideEqArrows(this global::UI.Lobby.Lobby lobby, SF.Common.UI.UIControl tutorialArrows, int buttonType, GameSession gameSession)
        {
            if (gameSession.IsFeatureEnabled(GameFeature.EQ2))
            {
                if (lobby.FindById<SceneObject>("EQ2") == null)
                    return;
                // Moves the arrows 50 units lower on Y before the switch, so the shift happens
                // even for a buttonType other than 0 or 1.
                tutorialArrows.TransformModel.Position = new Vector2D(tutorialArrows.TransformModel.Position.X, tutorialArrows.TransformModel.Position.Y - 50);
                // buttonType 0 hides the left EQ2 arrow, 1 hides the right one, and any other
                // value hides neither.
                switch (buttonType)
                {
                    case 0:
                        lobby.EQ2_LeftArrow_HideArrow();
                        break;
                    case 1:
                        lobby.EQ2_RightArrow_HideArrow();
                        break;
                    default:
                        break;
                }
            }
        }

        public static void ShowEqStyle(this global::UI.Tutorial.Arrow arrow, GameSession gameSession)
        {
            if (gameSession.IsFeatureEnabled(GameFeature.EQ2))
            {
                arrow.Modes_Style_Eq2();
            }
            else
            {
                arrow.Modes_Style_Default();
            }
        }

        /// <summary>
        /// Calls when on tooltip show
        /// </summary>
        public static void ShowEqArrows(this global::UI.Lobby.Lobby lobby, GameSession gameSession)
        {
            if (gameSession.IsFeatureEnabled(GameFeature.EQ2))
            {
                // The arrows are shown only when the lobby actually contains the EQ2 object.
                if (lobby.FindById<SceneObject>("EQ2") == null)
                    return;
                lobby.EQ2_LeftArrow_ShowArrow();
                lobby.EQ2_RightArrow_ShowArrow();
            }
        }

        public static void WithEarthQuake(this global::UI.Lobby.Lobby lobby, SOLMETOR.LobbyScreen.LobbyController controller, ControllerFactory controllerFactory, GameSession gameSession, GamerSettings gamerSettings, DynamicConfig.IDynamicConfig dynamicConfig, 
            TriggerType enterType, Task<bool> welcomeReadyTask, CancellationToken stopToken)
        {
            var isEq2Enabled = gameSession.IsFeatureEnabled(GameFeature.EQ2);
            // Falls back to 3 when the dynamic config has no integer under this key.
            if (!dynamicConfig.TryGet<int>("hourly_bonus:value", out var hrValue))
                hrValue = 3;
            lobby.DataModel.HR = hrValue.ToCommaSeparatedString();
            var backlight = isEq2Enabled ? "show_backlight" : "hide_backlight";
            // The hourly value and backlight state are applied before the EQ2 object check, so
            // they are set even when that object is missing. Null entries are skipped.
            foreach (var obj in lobby.FindAllById<SceneObject>("Backlight"))
            {
                if (obj == null)
                    continue;
                obj.PostStateMachineEvent(backlight);
            }
            var eq2 = lobby.FindById<SceneObject>("EQ2");
            if (eq2 == null)
                return;

            // May be null; it is passed to the benefits controller as it is.
            var eq2Btn = eq2.FindById<Button>("EQ2Btn");

            if (isEq2Enabled)
            {
                eq2.PostStateMachineEvent("show");
                // Shows the tooltip only on entry from the lobby with an even, positive
                // back-to-lobby count: counts 2 and 4 show it, counts 0, 1 and 3 do not.
                if (enterType == TriggerType.Lobby && gamerSettings.BackToLobbyCounter > 0 && gamerSettings.BackToLobbyCounter % 2 == 0)
                    ShowToolTip(lobby, stopToken);
                // Removes the previous controller first, so repeated calls never leave two
                // registered on the lobby controller.
                if (null != _eqBenefitsController)
                    controller.RemoveController(_eqBenefitsController);
                _eqBenefitsController = controllerFactory.CreateEx<EarthQuakeBenefitsController>(null).WithContext(controller.ViewContext).Set(c =>
                {
                    c.eQ2Btn = eq2Btn;
                    c.Lobby = lobby;
                    // Reads LaunchEqFeature before it is set to true below, so this is true only
                    // on the first enabled launch.
                    c.FirstLaunth = gamerSettings.LaunchEqFeature == false;
                    c.ReadyToShowPopupTask = welcomeReadyTask;
                }).Build();
                controller.AddController(_eqBenefitsController);
                gamerSettings.LaunchEqFeature.Value = true;
            }
            else
            {
                eq2.PostStateMachineEvent("hide");
                // Clears the static field so a later enabled call builds a fresh controller.
                if (_eqBenefitsController != null)
                {
                    controller.RemoveController(_eqBenefitsController);
                    _eqBenefitsController = null;
                }
            }
        }

        /// <summary>
        /// Posts the EQ2 tooltip and waits 2.5 seconds on the lobby's frame pulse. A cancelled wait
        /// is swallowed, so the hide event is still posted when the lobby stops.
        /// </summary>
        static async void ShowToolTip(global::UI.Lobby.Lobby lobby, CancellationToken stopToken)
        {
            lobby.HourlyBonusBtn.PostStateMachineEvent("tooltip_eq2");
            try
            {
                await GameTimer.Wait(TimeSpan.FromSeconds(2.5), lobby.FramePulse, stopToken);
            }
            catch (OperationCanceledException)
            {

            }
            lobby.HourlyBonusBtn.PostStateMachineEvent("tooltip_hide");
        }

        public static void WithEarthQuake(this global::UI.Common.GiftsPopup popup, GameSession gameSession, Navigator navigator, NavigationStack navigationStack)
        {
            var view = popup.View;
            var eq2Btn = view?.FindById<Button>("EQ2Btn");
            // Returns when the popup has no view or no EQ2 button, so no click handler is
            // attached.
            if (eq2Btn == null)
                return;
            var cancelationSource = new CancellationTokenSource();
            // The click handler is attached whatever the flag. Each click cancels the token source
            // the closure currently holds, stopping any tooltip still running, then starts a new
            // tooltip with a new source. Because the handler and the first tooltip share the
            // captured variable, the first click also cancels the tooltip started below.
            eq2Btn.Clicked += () =>
            {
                cancelationSource?.Cancel();
                cancelationSource = new CancellationTokenSource();
                ShowTooltip(eq2Btn, popup.Game, navigator, navigationStack, cancelationSource);
            };
            if (gameSession.IsFeatureEnabled(GameFeature.EQ2))
            {
                eq2Btn?.PostStateMachineEvent("up");
                ShowTooltip(eq2Btn, popup.Game, navigator, navigationStack, cancelationSource);
            }
            else 
            {
                eq2Btn?.PostStateMachineEvent("hide");
            }
        }

        /// <summary>
        /// Runs the show-tooltip animation under a touch hook whose cancel callback hides the
        /// tooltip, cancels the source and disposes the hook.
        /// </summary>
        static async void ShowTooltip(Button eq2Btn, Game game, Navigator navigator, NavigationStack navigationStack, CancellationTokenSource cancelationSource)
        {
            var touchHook = AddTouchHook(game, navigator, navigationStack, (t) => { 
                eq2Btn?.PostStateMachineEvent("hidetooltip"); 
                cancelationSource.Cancel(); 
                t?.Dispose(); 
            });
            try
            {
                // Cancellation from a later click or from the touch hook ends this wait and is
                // swallowed.
                await eq2Btn.WaitForAnimationComplete("showtooltip", cancelationSource.Token);
            }
            catch (OperationCanceledException)
            {
            }
            finally
            {
                // Ends the hook once the animation finishes or is cancelled.
                touchHook?.Cancel();
            }
        }

        static TouchHook AddTouchHook(Game game, Navigator navigator, NavigationStack navigationStack, Action<TouchHook> cancelCallback)
        {
            // The hook is built from the navigator, the navigation stack and the game-thread
            // environment of the platform.
            var touchHook = new TouchHook("EarthQuakeExtentions", navigator, navigationStack, game.Platform.GameThreadEnvironment);

            // Passes the hook itself to the callback so the caller can dispose it from inside the
            // handler.
            touchHook.Canceled += () => {
                cancelCallback(touchHook);
            };

            touchHook.Add(true);
            return touchHook;
        }
    }
}
