/*
 * Drives the top-panel label that advertises active loyalty promotions, together with its
 * tap-to-toggle tooltip. Start arms a timer that calls UpdateTrsPromoWidget, which fetches the
 * OneReward promotions. GetWidgetVO turns those promotions into label and tooltip entries, and
 * RebuildActionPlan swaps in the new animation and tooltip. Each update stops the timer first and
 * re-arms it in finally, until Dispose cancels the shared token source. Initialization must run
 * before updates do anything, because the label, tooltip and animator it creates are used by every
 * rebuild.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Evtero.Events;
using Evtero.Scene.V2;
using SF.Common;
using SF.Common.UI;
using BRITEVEX.Shared.TotalRewardsSocial.Communicator;
using BRITEVEX.Shared.TotalRewardsSocial.Exceptions;
using BRITEVEX.Shared.TotalRewardsSocial.Service;
using BRITEVEX.Shared.TrsPromo;
using UI.Common;

using Evtero;
using Evtero.Dev;
using SF.Common.Utils;

namespace SOLMETOR.Areas.TopPanel.FeatureWidget
{
    public class FeatureWidget : IDisposable
    {
        /// <summary>
        /// Period is the interval used once FistAttempts timers have been started, and InitPeriod
        /// is the shorter interval used before that.
        /// </summary>
        private const int Period = 60000;
        private const int InitPeriod = 8000;
        private const int FistAttempts = 3;

        private SceneObject _label;
        private SceneObject _tooltip;
        private global::UI.Common.Tooltip _tooltipUI;
        private FeatureWidgetVO[] _widgetVO;
        
        private readonly Navigator _navigator;
        private readonly NavigationStack _navigationStack;
        private readonly Game _game;
        private readonly IOneReward _oneReward;
        private readonly TrsService _trsService;

		private FeatureWidgetLabelAnimator _animator;
        private TouchHook _touchHook;
        private DisablerEventFilter _touchFilter;
        private GameTimer _watchTimer;
        private int _attempsCounter;
        private bool _initialized;
        /// <summary>
        /// Cancelled only by Dispose; it aborts an in-flight fetch and stops the timer from being
        /// re-armed.
        /// </summary>
        private readonly CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();

        public FeatureWidget(Navigator navigator, NavigationStack navigationStack, Game game, IOneReward oneReward, TrsService trsService)
        {
            // Starting with no entries makes the first Initialization build the hide-only
            // animation and leave the label untouchable.
            _widgetVO = new FeatureWidgetVO[0];

            _navigator = navigator;
            _navigationStack = navigationStack;
            _game = game;
            _oneReward = oneReward;
            _trsService = trsService;
        }

        /// <summary>
        /// InitUI must come first because BuildActionPlan needs _animator and CreateTooltip needs
        /// _label; _initialized is set last, so timer ticks before then return early.
        /// </summary>
        public void Initialization(Tooltip tooltipUI)
        {
            InitUI(tooltipUI);
            BuildActionPlan();
            StartAnimation();
            CreateTooltip();

            _initialized = true;
        }

        private void InitUI(Tooltip tooltipUI)
        {
            _label = tooltipUI.LeftLabel;
            _tooltipUI = tooltipUI;
            _tooltip = tooltipUI.LeftTooltip;
            _animator = new FeatureWidgetLabelAnimator(_label);
        }

        public void Start()
        {
            StartWatchTimer();
        }

        private void BuildActionPlan()
        {
            var labels = _widgetVO.Select(v => v.LabelVO);

            _animator.BuildAnimation(labels.ToArray());
        }

        /// <summary>
        /// A null input becomes an empty array. StopAnimation unsubscribes OnLabelTouch and hides
        /// any open tooltip before CreateTooltip subscribes again, so each rebuild leaves at most
        /// one subscription.
        /// </summary>
        private void RebuildActionPlan(FeatureWidgetVO[] widgetVO)
        {
            _widgetVO = widgetVO ?? new FeatureWidgetVO[0];

            StopAnimation();
            BuildActionPlan();
            StartAnimation();
            CreateTooltip();
        }

        /// <summary>
        /// Without entries the label is made untouchable and the tooltip lines are left as they
        /// were.
        /// </summary>
        private void CreateTooltip()
        {
            var tooltipVOs = _widgetVO.Select(v => v.TooltipVO).ToList();
            if (tooltipVOs.Count == 0)
            {
                _label.IsTouchable = false;
                return;
            }

            _label.IsTouchable = true;
			_label.TouchEvent += OnLabelTouch;

            // The no-title layout is used only for a single entry without a title; counts of one
            // to three pick Single, Double or Triple, and a count above three selects no mode here
            // and fills only the first three entries' lines.
            if (!tooltipVOs.Any(v => v.HasTitle) && tooltipVOs.Count == 1)
            {
                _tooltipUI.Modes_LeftLabelInfo_SingleNoTitle();
            }
            else
            {
                switch (tooltipVOs.Count)
                {
                    case 1:
                        _tooltipUI.Modes_LeftLabelInfo_Single();
                        break;
                    case 2:
                        _tooltipUI.Modes_LeftLabelInfo_Double();
                        break;
                    case 3:
                        _tooltipUI.Modes_LeftLabelInfo_Triple();
                        break;
                }
            }

            if (tooltipVOs.Count >= 1)
            {
                _tooltipUI.DataModel.LabelInfoLine0 = tooltipVOs[0].FirstLine;
                _tooltipUI.DataModel.LabelInfoLine1 = tooltipVOs[0].SecondLine;
            }

            if (tooltipVOs.Count >= 2)
            {
                _tooltipUI.DataModel.LabelInfoLine2 = tooltipVOs[1].FirstLine;
                _tooltipUI.DataModel.LabelInfoLine3 = tooltipVOs[1].SecondLine;
            }

            if (tooltipVOs.Count >= 3)
            {
                _tooltipUI.DataModel.LabelInfoLine4 = tooltipVOs[2].FirstLine;
                _tooltipUI.DataModel.LabelInfoLine5 = tooltipVOs[2].SecondLine;
            }

            // The tooltip always starts hidden after a rebuild, so a tooltip that was open before
            // the rebuild does not stay open.
            _tooltip.Visible = false;
        }

        /// <summary>
        /// Only taps toggle the tooltip; when it opens, a TouchHook is added whose Canceled event
        /// calls HideTooltip.
        /// </summary>
        private void OnLabelTouch(SceneObject arg1, AbstractTouchEvent touchEvent)
        {
            var tapEvent = touchEvent as TapEvent;
            if (tapEvent != null)
            {
                _tooltip.Visible = !_tooltip.Visible;

                if (_tooltip.Visible)
                {
                    _touchHook = new TouchHook("TrsPromoTooltip", _navigator, _navigationStack, _game.Platform.GameThreadEnvironment, _label);
                    _touchHook.Canceled += HideTooltip;
                    _touchHook.Add(true);
                }
            }
        }

        /// <summary>
        /// The null check matters because Dispose can reach this through StopAnimation before
        /// InitUI has assigned _tooltip.
        /// </summary>
        private void HideTooltip()
        {
            if (_tooltip != null)
                _tooltip.Visible = false;

            DisposeTouchHook();
        }

        /// <summary>
        /// The counter grows on every call, so the first two timers use InitPeriod and the third
        /// and later ones use Period: call 1 gives 1, call 2 gives 2, and call 3 gives 3, which is
        /// not less than 3.
        /// </summary>
        private void StartWatchTimer()
        {
            _attempsCounter++;
            if (_attempsCounter >= FistAttempts)
            {
                _watchTimer = new GameTimer(Period, GameTimer.TimerMode.NonStop);
                _watchTimer.Elapsed += UpdateTrsPromoWidget;
            }
            else
            {
                _watchTimer = new GameTimer(InitPeriod, GameTimer.TimerMode.NonStop);
                _watchTimer.Elapsed += UpdateTrsPromoWidget;
            }
        }

        /// <summary>
        /// Unsubscribing before Stop and nulling the field make repeated calls harmless.
        /// </summary>
        private void StopWatchTimer()
        {
            if (_watchTimer != null)
            {
                _watchTimer.Elapsed -= UpdateTrsPromoWidget;
                _watchTimer.Stop();
                _watchTimer = null;
            }
        }

        private void StopAnimation()
        {
            HideTooltip();

            if (_label != null)
            {
				_label.TouchEvent -= OnLabelTouch;
            }

            _animator?.Stop();
        }

        private void StartAnimation()
        {
            _animator.Start();
        }

        /// <summary>
        /// async void: exceptions must be caught here, and the finally re-arms the timer unless
        /// disposed, even when not initialized or disabled.
        /// </summary>
        public async void UpdateTrsPromoWidget()
        {
            //may be called when _initialized == false from timer
            StopWatchTimer();

            try
            {
                // After an early return, finally still re-arms the timer, so updates keep polling
                // until initialization completes.
                if (!_initialized)
                {
                    return;
                }

                if (!_trsService.IsTrsAndLoyaltyEnabled)
                {
                    // Disabling only stops the animator; the previous entries and tooltip stay in
                    // place until a later successful update rebuilds them.
                    _animator.Stop();
                    return;
                }

                await _oneReward.RetriveOneRewardData(_cancellationTokenSource.Token);

                RebuildActionPlan(GetWidgetVO(_oneReward.OneRewardPromotions, _oneReward.TrEnabled));
            }
            catch (OneRewardException ex)
            {
                // A OneRewardException only logs, so the widget keeps showing the entries from the
                // last successful update.
                Log.WriteLine("OneReward widget update failed: {0}", ex.Message);
            }
            catch (Exception ex)
            {
                // An exception caused by Dispose cancelling the fetch is swallowed; the finally
                // block then sees the cancellation and does not re-arm.
                if (_cancellationTokenSource.IsCancellationRequested)
                {
                    return;
                }

                Log.WriteLine("OneReward widget Unhandled exception: {0}", ex.Message);

                // Any other failure clears the widget by rebuilding from no promotions, which
                // leaves the hide-only animation and an untouchable label.
                RebuildActionPlan(GetWidgetVO(new List<TrsPromotionModel>(), false));
            }
            finally
            {
                if (!_cancellationTokenSource.IsCancellationRequested)
                    StartWatchTimer();
            }
        }

        /// <summary>
        /// Entries follow the order of the promotions, and one promotion can add at most one entry
        /// per branch. For example, [STATUS_BOOST, SP_MULTIPLIER with 2] gives status_boost and
        /// then double_sp.
        /// </summary>
        private FeatureWidgetVO[] GetWidgetVO(List<TrsPromotionModel> promotions, bool trEnabled)
        {
            var widgetVO = new List<FeatureWidgetVO>();
            foreach (var promo in promotions)
            {
                if (promo.type == "STATUS_BOOST")
                {
                    widgetVO.Add(new FeatureWidgetVO()
                    {
                        LabelVO = new LabelVO()
                        {
                            FirstLineState = "status_boost",
                            SecondLineState = "bigger_benefits"
                        },
                        TooltipVO = new TooltipVO()
                        {
                            HasTitle = false,
                            FirstLine = "ENJOY ALL THE BENEFITS",
                            SecondLine = "OF YOUR NEXT STATUS!"
                        }
                    });
                }

                // Reward-credit multipliers are shown only when trEnabled is true.
                if (trEnabled &&
                    promo.type == "RC_MULTIPLIER")
                {
                    // Math.Abs(x - 2) <= 0 holds only for exactly 2, so a multiplier such as 2.5
                    // or 4 adds no entry.
                    if (Math.Abs(promo.rewardCreditsPromotionMultiplier - 2) <= 0)
                    {
                        widgetVO.Add(new FeatureWidgetVO()
                        {
                            LabelVO = new LabelVO()
                            {
                                FirstLineState = "double_rc",
                                SecondLineState = "x2_rc"
                            },
                            TooltipVO = new TooltipVO()
                            {
                                FirstLine = "X2 REWARD CREDITS", 
                                SecondLine = "ON EVERY PURCHASE!"
                            }
                        });
                    }

                    if (Math.Abs(promo.rewardCreditsPromotionMultiplier - 3) <= 0)
                    {
                        widgetVO.Add(new FeatureWidgetVO()
                        {
                            LabelVO = new LabelVO()
                            {
                                FirstLineState = "tripple_rc",
                                SecondLineState = "x3_rc"
                            },
                            TooltipVO = new TooltipVO()
                            {
                                FirstLine = "X3 REWARD CREDITS",
                                SecondLine = "ON EVERY PURCHASE!"
                            }
                        });
                    }
                }

                // Status-point multipliers do not depend on trEnabled, and only exactly 2 or
                // exactly 3 adds an entry.
                if (promo.type == "SP_MULTIPLIER")
                {
                    if (Math.Abs(promo.statusPointsPromotionMultiplier - 2) <= 0)
                    {
                        widgetVO.Add(new FeatureWidgetVO()
                        {
                            LabelVO = new LabelVO()
                            {
                                FirstLineState = "double_sp",
                                SecondLineState = "x2_sp"
                            },
                            TooltipVO = new TooltipVO()
                            {
                                FirstLine = "X2 STATUS POINTS ON",
                                SecondLine = "EVERY PURCHASE AND LEVEL UP!"
                            }
                        });
                    }
                    if (Math.Abs(promo.statusPointsPromotionMultiplier - 3) <= 0)
                    {
                        widgetVO.Add(new FeatureWidgetVO()
                        {
                            LabelVO = new LabelVO()
                            {
                                FirstLineState = "tripple_sp",
                                SecondLineState = "x3_sp"
                            },
                            TooltipVO = new TooltipVO()
                            {
                                FirstLine = "X3 STATUS POINTS ON",
                                SecondLine = "EVERY PURCHASE AND LEVEL UP!"
                            }
                        });
                    }
                }
            }

            return widgetVO.ToArray();
        }

        private void DisposeTouchHook()
        {
            _touchHook?.Dispose();
            _touchHook = null;
        }

        /// <summary>
        /// The token is cancelled first so that an update still awaiting the fetch does not re-arm
        /// the timer after disposal.
        /// </summary>
        public void Dispose()
        {
            _cancellationTokenSource.Cancel();
            DisposeTouchHook();
            StopWatchTimer();
            StopAnimation();
            _animator?.Dispose();
        }
    }
}
