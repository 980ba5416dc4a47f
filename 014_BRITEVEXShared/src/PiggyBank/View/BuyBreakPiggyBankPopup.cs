/*
 * Drives the piggy bank popup scene: the pig and break buttons raise purchase or break events,
 * shaking the device plays sounds, and a benefits tooltip can be toggled. InitializeComponents
 * finds the child scene objects by id. Accelerometer readings go through a ShakeDetector to
 * OnShake, which rotates five sound players on the game thread. The many short public methods send
 * named events to the state machines of scene objects to switch their animations. Dispose releases
 * the accelerometer, players and touch hook before the base class and unloads content afterwards.
 */
using System;
using System.Globalization;
using Evtero;
using Evtero.AudioPlayers;
using Evtero.Audio;
using Evtero.Content;
using Evtero.Events;
using Evtero.Ext;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common;
using SF.Common.Device;
using Core.Device.Sensors;
using SF.Common.UI;
using SF.Common.Utils;
using BRITEVEX.Shared.Benefits;
using BRITEVEX.Shared.Loyalty;

namespace BRITEVEX.Shared.PiggyBank.View
{
    /// <summary>
    /// Binds the popup to its scene resource; the ids looked up in InitializeComponents must exist
    /// in that scene.
    /// </summary>
    [SceneResource("Popups/PiggyBank/scenePiggyMoneyBox@.object", ScreenConstructor.Create)]
    public class BuyBreakPiggyBankPopup : Popup<Unit>, IBenefitContainer
    {
        /// <summary>
        /// Stays null until ApplyBenefits runs, so the tell-me button does nothing before then.
        /// </summary>
        private ToggleAction _benefitsToggle;
        private readonly IAccelerometerFactory _acceelerometerFactory;
        private readonly IVibrationService _vibrationService;
        private readonly SoundPlayer[] _shakeSoundEffectInstances;
        /// <summary>
        /// Next slot in the player array, wrapping modulo its length.
        /// </summary>
        private int _nextShakeSoundIndex = 0;
        /// <summary>
        /// In break mode a pig click raises BreakPiggyBank and the break button stops taking
        /// touches.
        /// </summary>
        private bool _breakMode = false;
        /// <summary>
        /// Created on the first OnShow and reused by later calls; Dispose stops and disposes it.
        /// </summary>
        private IAccelerometer _accelerometer;
        private BenefitsTooltip _benefitsTooltip;
        /// <summary>
        /// While the tooltip is shown, the hook is given the tell-me button; when it is canceled
        /// the tooltip is turned off.
        /// </summary>
        private TouchHook _touchHook;

        private SceneObject _pigRoot;
        private SceneObject _tooltipContainer;
        private SceneObject _shake;
        private SceneObject _wobble;
        private SceneObject _arm;
        private TextRendererSceneObject _pigCoin;
        private SceneObject _txt;
        private SceneObject _instrTxt;
        private Button _breakBtn;
        private Button _pigBtn;
        private Button _closeBtn;
        private SceneObject _pig;
        private SceneObject _universe;
        private TextRendererSceneObject _trsTxt1;
        private TextRendererSceneObject _trsTxt2;
        private Button _tellMeBtn;
        private MultilineTextRendererSceneObject _line1Txt;
        private SceneObject _trsIcon;
        private TextRendererSceneObject _coinTxt;
        private TextRendererSceneObject _breakBtnTxt;
        
        /// <summary>
        /// Raised by the break button, and by the pig button outside break mode.
        /// </summary>
        public event Action BuyBreakPiggyBank = () => { };
        public event Action BreakPiggyBank = () => { };

        #region Implementation of IBenefitContainer

        /// <summary>
        /// Showing the tooltip registers the touch hook on the tell-me button and hiding removes
        /// it. A canceled hook forces the toggle off so the tooltip cannot stay open.
        /// </summary>
        public void ApplyBenefits(BenefitType[] benefits)
        {
            _benefitsTooltip.ApplyBenefits(benefits);
            _benefitsToggle = new ToggleAction(
                () =>
                {
                    _benefitsTooltip.Tooltip_ShowElements();
                    _touchHook.Add(true, _tellMeBtn);
                },
                () =>
                {
                    _benefitsTooltip.Tooltip_HideElements();
                    _touchHook.Remove();
                });
            _tellMeBtn.Clicked += _benefitsToggle.Toggle;
            _touchHook.Canceled += () => _benefitsToggle.ToggleOff();
            // Switches the text block to its "ShowMore" state once benefits are applied.
            Txt_ShowMore();
        }
        #endregion

        /// <summary>
        /// Checked by OnShake before any sound is scheduled; SetSoundMode changes it.
        /// </summary>
        private bool _soundEnabled = true;

        /// <summary>
        /// The body subscribes to buttons that only InitializeComponents assigns, so it relies on
        /// those lookups having run before it.
        /// </summary>
        public BuyBreakPiggyBankPopup(SceneObject rootSceneObject,
            IAccelerometerFactory acceelerometerFactory,
            IVibrationService vibrationService,
            UIFactory uiFactory, //Needed for BenefitsTooltip(injected).
            Navigator navigator, //Needed for TouchHook(injected).
            NavigationStack navigationStack, //Needed for TouchHook(injected).
            IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager)
        {
            _acceelerometerFactory = acceelerometerFactory;
            _vibrationService = vibrationService;
            
            _closeBtn.Clicked += () => { DoClose(Unit.Nothing); };
            _breakBtn.Clicked += () => { BuyBreakPiggyBank(); };
            _pigBtn.Clicked += OnPigClicked;

            /* wczytanie dźwięku */
            ContentManager.Load<SoundResource>("pig - shake 1.ogg"); /* swego rodzaju cache */
            // Five players rotated by OnShake so quick shakes can overlap. Only the array is
            // created here; OnShake fills a slot with a new player of the cached sound.
            _shakeSoundEffectInstances = new SoundPlayer[5];
            /* benefit tooltip */
            _benefitsTooltip = uiFactory.Create<BenefitsTooltip>();
            // The tooltip is parented under the container and starts hidden until the toggle shows
            // it.
            _tooltipContainer.AddChild(_benefitsTooltip);
            _benefitsTooltip.Tooltip_HideElements();
            _touchHook = new TouchHook(nameof(BuyBreakPiggyBankPopup), navigator, navigationStack, rootSceneObject.Game.Platform.GameThreadEnvironment);
        }

        /// <summary>
        /// Also starts the wobble animation. Cost uses the invariant culture with two decimals, so
        /// 4.5 becomes "$4.50".
        /// </summary>
        public void SetAmountAndCost(double amount, double cost)
        {
            Wobble_SchowWobble();
            _pigCoin.Text = amount.ToCommaSeparatedString();
            _coinTxt.Text = string.Format(CultureInfo.InvariantCulture, "${0:F2}", cost);
        }

        public void SetBreakMode(bool breakMode)
        {
            _breakMode = breakMode;
            // Disabled in break mode so only the pig can trigger the break.
            _breakBtn.IsTouchable= !_breakMode;
        }

        public void SetSoundMode(bool enabled)
        {
            _soundEnabled = enabled;
        }

        public void Vibrate()
        {
            // One-second vibration; Dispose cancels any vibration still running.
            _vibrationService.Vibrate(TimeSpan.FromSeconds(1));
        }

        /// <summary>
        /// async void, so exceptions from the accelerometer factory are not returned to the caller.
        /// Each call makes a new detector and attaches it to the same accelerometer.
        /// </summary>
        public override async void OnShow()
        {
            var shakeDetector = new ShakeDetector();
            shakeDetector.Shake += OnShake;

            var accelerometer = this._accelerometer;
            if (accelerometer == null)
            {
                // Stored in the field so later calls and Dispose use the same instance.
                accelerometer = _accelerometer = await _acceelerometerFactory.Create();
            }
            accelerometer.CurrentValueChanged += shakeDetector.ProcessReading;
            accelerometer.Start();
        }

        /// <summary>
        /// The IsDisposed guard makes repeated calls do nothing. Content is unloaded only after the
        /// base dispose has run.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (IsDisposed) return;

            if (disposing)
            {
                _vibrationService.CancelVibration();

                _accelerometer?.Stop();
                _accelerometer?.Dispose();

                for (var i = 0; i < _shakeSoundEffectInstances.Length; i++)
                {
                    _shakeSoundEffectInstances[i]?.Dispose();
                }

                _touchHook.Dispose();
            }

            base.Dispose(disposing);

            if (disposing)
            {
                ContentManager.UnLoad();
            }
        }

        /// <summary>
        /// The back button closes the popup the same way the close button does.
        /// </summary>
        protected override void OnBackButton()
        {
            DoClose(Unit.Nothing);
        }

        private void OnPigClicked()
        {
            if (_breakMode)
            {
                BreakPiggyBank();
            }
            else
            {
                BuyBreakPiggyBank();
            }
        }

        /// <summary>
        /// The sound flag is checked on the calling thread, and the player work is marshalled onto
        /// the game thread environment.
        /// </summary>
        private void OnShake()
        {
            if (!_soundEnabled) return;

            _pigRoot.Game.Platform.GameThreadEnvironment.Marshal(() =>
            {
                // A player plays once, so the slot's earlier player is disposed and replaced.
                _shakeSoundEffectInstances[_nextShakeSoundIndex]?.Dispose();
                _shakeSoundEffectInstances[_nextShakeSoundIndex] = new SoundPlayer(_pigRoot.Game.AudioSupport, _pigRoot.Game.Platform.GameThreadEnvironment) { SoundResource = ContentManager.Load<SoundResource>("pig - shake 1.ogg") };
                _shakeSoundEffectInstances[_nextShakeSoundIndex].Play();
                // With five slots, index 4 wraps to 0, so the sixth shake reuses the first player.
                _nextShakeSoundIndex = (_nextShakeSoundIndex + 1) % _shakeSoundEffectInstances.Length;
            });
        }
		

        /// <summary>
        /// Each helper sends one named event to a scene object's state machine; the strings must
        /// match state names in the scene, including their spellings such as "schow".
        /// </summary>
        public void PigRoot_Default() {
            _pigRoot.StateMachine.SendEvent(new ParamEvent<string>("default"));
        }

        public void PigRoot_Hide() {
            _pigRoot.StateMachine.SendEvent(new ParamEvent<string>("hide"));
        }

        public void PigRoot_Schow() {
            _pigRoot.StateMachine.SendEvent(new ParamEvent<string>("schow"));
        }

        public void Wobble_Default() {
            _wobble.StateMachine.SendEvent(new ParamEvent<string>("default"));
        }

        public void Wobble_HideWobble() {
            _wobble.StateMachine.SendEvent(new ParamEvent<string>("hide_wobble"));
        }

        public void Wobble_SchowWobble() {
            _wobble.StateMachine.SendEvent(new ParamEvent<string>("schow_wobble"));
        }

        public void Arm_Default() {
            _arm.StateMachine.SendEvent(new ParamEvent<string>("default"));
        }

        public void Arm_Anim() {
            _arm.StateMachine.SendEvent(new ParamEvent<string>("anim"));
        }

        public void Txt_Default() {
            _txt.StateMachine.SendEvent(new ParamEvent<string>("default"));
        }

        public void Txt_ShowMore() {
            _txt.StateMachine.SendEvent(new ParamEvent<string>("ShowMore"));
        }

        public void Txt_ShowTrs() {
            _txt.StateMachine.SendEvent(new ParamEvent<string>("ShowTrs"));
        }

        public void Txt_Hide() {
            _txt.StateMachine.SendEvent(new ParamEvent<string>("hide"));
        }

        public void Txt_Schow() {
            _txt.StateMachine.SendEvent(new ParamEvent<string>("schow"));
        }

        public void InstrTxt_Default() {
            _instrTxt.StateMachine.SendEvent(new ParamEvent<string>("default"));
        }

        public void InstrTxt_HideStatic() {
            _instrTxt.StateMachine.SendEvent(new ParamEvent<string>("hideStatic"));
        }

        public void InstrTxt_Anim() {
            _instrTxt.StateMachine.SendEvent(new ParamEvent<string>("anim"));
        }

        public void InstrTxt_HideDefault() {
            _instrTxt.StateMachine.SendEvent(new ParamEvent<string>("hideDefault"));
        }

        public void BreakBtn_Hideup() {
            _breakBtn.StateMachine.SendEvent(new ParamEvent<string>("hideup"));
        }

        public void BreakBtn_Up() {
            _breakBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }

        public void PigBtn_Up() {
            _pigBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }

        public void CloseBtn_HideBtn() {
            _closeBtn.StateMachine.SendEvent(new ParamEvent<string>("hide_btn"));
        }

        public void CloseBtn_Up() {
            _closeBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }

        /// <summary>
        /// The pig has three animations, each with a matching "st" variant, plus flying, flying-st
        /// and default states.
        /// </summary>
        public void Pig_Flyingst() {
            _pig.StateMachine.SendEvent(new ParamEvent<string>("flyingst"));
        }

        public void Pig_Anim1() {
            _pig.StateMachine.SendEvent(new ParamEvent<string>("anim1"));
        }

        public void Pig_Anim2() {
            _pig.StateMachine.SendEvent(new ParamEvent<string>("anim2"));
        }

        public void Pig_Anim3() {
            _pig.StateMachine.SendEvent(new ParamEvent<string>("anim3"));
        }

        public void Pig_Anim2st() {
            _pig.StateMachine.SendEvent(new ParamEvent<string>("anim2st"));
        }

        public void Pig_Default() {
            _pig.StateMachine.SendEvent(new ParamEvent<string>("default"));
        }

        public void Pig_Flying() {
            _pig.StateMachine.SendEvent(new ParamEvent<string>("flying"));
        }

        public void Pig_Anim1st() {
            _pig.StateMachine.SendEvent(new ParamEvent<string>("anim1st"));
        }

        public void Pig_Anim3st() {
            _pig.StateMachine.SendEvent(new ParamEvent<string>("anim3st"));
        }

        public void Universe_Default() {
            _universe.StateMachine.SendEvent(new ParamEvent<string>("default"));
        }

        public void Universe_Hide() {
            _universe.StateMachine.SendEvent(new ParamEvent<string>("hide"));
        }
		

        /// <summary>
        /// PigRoot is found from the popup root and most parts inside it; the text, button and icon
        /// children are found under txt, and the coin and label texts under the break button. The
        /// base call comes after the fields are set.
        /// </summary>
        protected override void InitializeComponents()
        {
            _pigRoot = _sceneObject.FindById<SceneObject>("PigRoot");
            _tooltipContainer = _pigRoot.FindById<SceneObject>("TooltipContainer");
            _shake = _pigRoot.FindById<SceneObject>("shake");
            _wobble = _pigRoot.FindById<SceneObject>("wobble");
            _arm = _pigRoot.FindById<SceneObject>("arm");
            _pigCoin = _pigRoot.FindById<TextRendererSceneObject>("PigCoin");
            _txt = _pigRoot.FindById<SceneObject>("txt");
            _instrTxt = _pigRoot.FindById<SceneObject>("instrTxt");
            _breakBtn = _pigRoot.FindById<Button>("BreakBtn");
            _pigBtn = _pigRoot.FindById<Button>("PigBtn");
            _closeBtn = _pigRoot.FindById<Button>("CloseBtn");
            _pig = _pigRoot.FindById<SceneObject>("Pig");
            _universe = _pigRoot.FindById<SceneObject>("universe");
            _trsTxt1 = _txt.FindById<TextRendererSceneObject>("TrsTxt1");
            _trsTxt2 = _txt.FindById<TextRendererSceneObject>("TrsTxt2");
            _tellMeBtn = _txt.FindById<Button>("TellMeBtn");
            _line1Txt = _txt.FindById<MultilineTextRendererSceneObject>("Line1Txt");
            _trsIcon = _txt.FindById<SceneObject>("TrsIcon");
            _coinTxt = _breakBtn.FindById<TextRendererSceneObject>("CoinTxt");
            _breakBtnTxt = _breakBtn.FindById<TextRendererSceneObject>("BreakBtnTxt");
            base.InitializeComponents();
        }

        /// <summary>
        /// Only the status points and maintenance flag are forwarded; the status argument is not
        /// used here.
        /// </summary>
        public void ApplyTotalRewardsSocialView(LoyaltyStatus status, double statusPoints, bool isMaintenance)
        {
            _benefitsTooltip.ApplyTotalRewardsSocialView(statusPoints, isMaintenance);
        }

        /// <summary>
        /// Shows the text block and replaces its first line with a fixed message for the break
        /// case.
        /// </summary>
        public void ApplyTotalRewardsSocialViewOnBreak()
        {
            Txt_Schow();
            _line1Txt.Text= "A new Piggy Bank is waiting for you!\r\nThe higher you TR-Social Status, the more Coins you start with!";
        }
    }
}
