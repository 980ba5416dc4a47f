/*
 * Drives the level-up notification scene. It binds named nodes under Mode, Sound, TRSMode and
 * Benefit, exposes a text model keyed by placeholder tokens, and plays a timed sequence of
 * state-machine animations. PlayAnimation turns sound on, may disable TRS mode, and plays the
 * level-benefit show/hide pair. Unless cancelled, it then steps through the benefit animations
 * chosen by ExtendedAnimationInfo, each followed by a fixed pause. Hide animations are awaited in
 * finally blocks with CancellationToken.None, so once a show has begun, its hide still plays after
 * cancellation. The Mode_*, Mode_Benefit_* and Sound_* methods each send one named event to one
 * node's state machine.
 */
namespace UI.Common.InGameNotifications
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using SOLMETOR.Areas.Share;
    using SOLMETOR.Resources.Core;
    using Evtero;
    using Evtero.Content;
    using Evtero.Scene.V2;
    using Evtero.Scene.V2.Widgets;
    using SF.Common.UI;
    using SF.Common.Utils;
    [SceneResource(@"UI/Common/InGameNotifications/sceneLevelUp.object", SF.Common.UI.ScreenConstructor.SceneControl)]
    public class LevelUp : UIControl, INotificationSceneObject
    {
        /// <summary>
        /// Text model for this scene. Each property reads and writes the value held under its
        /// brace-wrapped key through the base Model's Get and Set, with this control as the scene
        /// object.
        /// </summary>
        public class LevelUpModel : SOLMETOR.Resources.Core.Model
        {
            /// <summary>
            /// Keys for the properties below; for example, setting Level to "5" stores "5" under
            /// {Level}.
            /// </summary>
            private static readonly string LevelKey = "{Level}";

            private static readonly string PointsKey = "{Points}";

            private static readonly string LevelUpBenefitKey = "{LevelUpBenefit}";

            private static readonly string BonanzaBonusBenefitKey = "{BonanzaBonusBenefit}";

            private static readonly string MaxBetBenefitKey = "{MaxBetBenefit}";

            private static readonly string FourHoursBenefitKey = "{FourHoursBenefit}";

            private static readonly string MultiplierKey = "{Multiplier}";

            public LevelUpModel(LevelUp sceneObject) : base(sceneObject)
            {
            }

            public string Level
            {
                get { return Get(LevelKey); }
                set { Set(LevelKey, value); }
            }

            public string Points
            {
                get { return Get(PointsKey); }
                set { Set(PointsKey, value); }
            }

            public string LevelUpBenefit
            {
                get { return Get(LevelUpBenefitKey); }
                set { Set(LevelUpBenefitKey, value); }
            }

            public string BonanzaBonusBenefit
            {
                get { return Get(BonanzaBonusBenefitKey); }
                set { Set(BonanzaBonusBenefitKey, value); }
            }

            public string MaxBetBenefit
            {
                get { return Get(MaxBetBenefitKey); }
                set { Set(MaxBetBenefitKey, value); }
            }

            public string FourHoursBenefit
            {
                get { return Get(FourHoursBenefitKey); }
                set { Set(FourHoursBenefitKey, value); }
            }

            public string Multiplier
            {
                get { return Get(MultiplierKey); }
                set { Set(MultiplierKey, value); }
            }
        }

        /// <summary>
        /// Pause after each benefit animation, passed to GameTimer.Wait with FramePulse. With all
        /// three extra flags set there are five benefit steps, so 5 × 1600 of waiting in total.
        /// </summary>
        private readonly int BenefitTimeout = 1600;

        private SceneObject _mode;

        private SceneObject _sound;

        private Button _okBtn;

        /// <summary>
        /// Raised through Emit by the OkBtn click handler wired in InitializeComponents.
        /// </summary>
        public Action OkCommand;

        private SceneObject _tRSMode;

        private SceneObject _arrowAnim;

        private SceneObject _benefit;

        private BitmapTextSceneObject _levelText;

        private BitmapTextSceneObject _pointsText;

        private BitmapTextSceneObject _levelUpBenefit;

        private BitmapTextSceneObject _bonanzaBonusBenefit;

        private BitmapTextSceneObject _maxBetBenefit;

        private BitmapTextSceneObject _fourHoursBenefit;

        private SceneObject _multiplier;

        private BitmapTextSceneObject _multiplierText;

        /// <summary>
        /// Created in InitializeComponents, so it is null until then.
        /// </summary>
        public LevelUpModel DataModel;

        /// <summary>
        /// Optional. When it is null, TRS mode is disabled and only the level_up and
        /// more_info_label benefit steps play.
        /// </summary>
        public ExtendedAnimationInfo ExtendedAnimationInfo { get; set; }

        public LevelUp(SceneObject rootSceneObject, IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager)
        {
        }

        protected override void InitializeComponents()
        {
            _mode = _sceneObject.FindById<SceneObject>("Mode");
            _sound = _sceneObject.FindById<SceneObject>("Sound");
            _okBtn = _mode.FindById<Button>("OkBtn");
            // The lambda reads OkCommand at click time, so a handler assigned after initialization
            // is still the one invoked.
            _okBtn.Clicked += () => OkCommand.Emit();
            _tRSMode = _mode.FindById<SceneObject>("TRSMode");
            _arrowAnim = _mode.FindById<SceneObject>("ArrowAnim");
            _benefit = _mode.FindById<SceneObject>("Benefit");
            // Level and points texts live under TRSMode; the benefit texts and the Multiplier node
            // live under Benefit.
            _levelText = _tRSMode.FindById<BitmapTextSceneObject>("LevelText");
            _pointsText = _tRSMode.FindById<BitmapTextSceneObject>("PointsText");
            _levelUpBenefit = _benefit.FindById<BitmapTextSceneObject>("LevelUpBenefit");
            _bonanzaBonusBenefit = _benefit.FindById<BitmapTextSceneObject>("BonanzaBonusBenefit");
            _maxBetBenefit = _benefit.FindById<BitmapTextSceneObject>("MaxBetBenefit");
            _fourHoursBenefit = _benefit.FindById<BitmapTextSceneObject>("FourHoursBenefit");
            _multiplier = _benefit.FindById<SceneObject>("Multiplier");
            _multiplierText = _multiplier.FindById<BitmapTextSceneObject>("MultiplierText");
            // The model is built after every lookup and before base initialization.
            DataModel = new LevelUpModel(this);
            base.InitializeComponents();
        }

        public async Task PlayAnimation(CancellationToken stopToken)
        {
            // Sound goes on first and off at the end. The sound-off step runs even when the
            // sequence was cancelled, because cancellation is caught below.
            Sound_SoundOn();

            // A null info counts as not TRS, so TRS mode is disabled unless IsTrs is set.
            if (ExtendedAnimationInfo == null || !ExtendedAnimationInfo.IsTrs)
            {
                Mode_TRSMode_Disable();
            }

            // This returns normally even when cancelled, so the token is checked again right after
            // it.
            await PlayAnimationInternal("show_level_benefits", "hide_level_benefits", stopToken);
            if (!stopToken.IsCancellationRequested)
            {
                // Sent without awaiting, to switch Mode into its benefits state before the
                // per-benefit animations run.
                Mode_ShowBenefits();

                try
                {
                    // The order is fixed: level_up, then bonanza (IsMaxMegaBonus), higher_max_bet
                    // (IsMaxBet) and four_hours (IsSpecialBonus) as flagged, then more_info_label.
                    // For example, IsMaxBet alone gives level_up, higher_max_bet, more_info_label.
                    await BenefitAnimationWithTimeout("level_up", BenefitTimeout, stopToken);
                    if (ExtendedAnimationInfo != null)
                    {
                        if (ExtendedAnimationInfo.IsMaxMegaBonus)
                        {
                            await BenefitAnimationWithTimeout("bonanza", BenefitTimeout, stopToken);
                        }
                        if (ExtendedAnimationInfo.IsMaxBet)
                        {
                            await BenefitAnimationWithTimeout("higher_max_bet", BenefitTimeout, stopToken);
                        }
                        if (ExtendedAnimationInfo.IsSpecialBonus)
                        {
                            await BenefitAnimationWithTimeout("four_hours", BenefitTimeout, stopToken);
                        }
                    }

                    await BenefitAnimationWithTimeout("more_info_label", BenefitTimeout, stopToken);
                }
                catch (OperationCanceledException)
                {
                }
                finally
                {
                    // Runs after a cancel too, with no token, so the benefits state is hidden
                    // before sound goes off. A cancel partway through only skips the remaining
                    // benefit steps.
                    await _mode.WaitForAnimationComplete("hide_benefits", CancellationToken.None);
                }
            }

            Sound_SoundOff();
        }

        /// <summary>
        /// Waits for one benefit animation on the Benefit node to complete, then holds it for the
        /// timeout on the game timer. Both waits take stopToken.
        /// </summary>
        private async Task BenefitAnimationWithTimeout(string benefitAnimationName, int timeout, CancellationToken stopToken)
        {
            await _benefit.WaitForAnimationComplete(benefitAnimationName, stopToken);
            await GameTimer.Wait(timeout, FramePulse, stopToken);
        }

        /// <summary>
        /// Awaits a show animation on Mode and then its hide. If the token is already cancelled on
        /// entry, neither is played.
        /// </summary>
        private async Task PlayAnimationInternal(string showAnimationName, string hideAnimationName, CancellationToken stopToken)
        {
            if (stopToken.IsCancellationRequested)
            {
                return;
            }

            try
            {
                // A cancel during the show is swallowed here, so the caller sees a normal return.
                await _mode.WaitForAnimationComplete(showAnimationName, stopToken);
            }
            catch (OperationCanceledException)
            {
            }
            finally
            {
                // Awaited with no token, so the hide is not cut short by stopToken.
                await _mode.WaitForAnimationComplete(hideAnimationName, CancellationToken.None);
            }
        }

        /// <summary>
        /// Unlike PlayAnimation's awaited steps, each method from here on sends a single event and
        /// returns at once.
        /// </summary>
        public void Mode_Hide()
        {
            _mode.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("hide"));
        }

        public void Mode_ShowLevelBenefits()
        {
            _mode.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("show_level_benefits"));
        }

        public void Mode_HideLevelBenefits()
        {
            _mode.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("hide_level_benefits"));
        }

        public void Mode_ShowBenefits()
        {
            _mode.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("show_benefits"));
        }

        public void Mode_HideBenefits()
        {
            _mode.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("hide_benefits"));
        }

        public void Mode_ShowLevelupShort()
        {
            _mode.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("show_levelup_short"));
        }

        public void Mode_HideLevelupShort()
        {
            _mode.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("hide_levelup_short"));
        }

        public void Mode_OkBtn_Up()
        {
            _okBtn.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("up"));
        }

        public void Mode_TRSMode_Enable()
        {
            _tRSMode.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("enable"));
        }

        public void Mode_TRSMode_Disable()
        {
            _tRSMode.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("disable"));
        }

        public void Mode_ArrowAnim_PlayAnim()
        {
            _arrowAnim.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("play_anim"));
        }

        public void Mode_ArrowAnim_Replay()
        {
            _arrowAnim.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("replay"));
        }

        /// <summary>
        /// These event names match the animation names PlayAnimation awaits on the Benefit node.
        /// </summary>
        public void Mode_Benefit_LevelUp()
        {
            _benefit.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("level_up"));
        }

        public void Mode_Benefit_Bonanza()
        {
            _benefit.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("bonanza"));
        }

        public void Mode_Benefit_HigherMaxBet()
        {
            _benefit.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("higher_max_bet"));
        }

        public void Mode_Benefit_FourHours()
        {
            _benefit.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("four_hours"));
        }

        public void Mode_Benefit_MoreInfoLabel()
        {
            _benefit.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("more_info_label"));
        }

        public void Mode_Benefit_Multiplier_Hide()
        {
            _multiplier.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("hide"));
        }

        public void Mode_Benefit_Multiplier_Show()
        {
            _multiplier.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("show"));
        }

        /// <summary>
        /// Sound_SoundOn and Sound_SoundOff bracket PlayAnimation.
        /// </summary>
        public void Sound_SoundOff()
        {
            _sound.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("sound_off"));
        }

        public void Sound_SoundOn()
        {
            _sound.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("sound_on"));
        }
    }
}
