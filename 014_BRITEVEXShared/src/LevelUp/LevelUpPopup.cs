/*
 * Level-up reward popup that fills text fields from a LevelUpPopupInfo, hosts an optional coin
 * animation, and closes with Close or CloseAndShare depending on the share checkbox.
 * InitializeComponents resolves the scene children, and the constructor then labels and wires the
 * collect button. Callers supply data with WithData before ApplyTotalRewardsSocialView reads it.
 * The animation container's state machine switches between three-icon and four-icon bonus layouts.
 */
using Evtero.Ext;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;

using SF.Common.UI;

using BRITEVEX.Shared.Tournamania.Views;


namespace BRITEVEX.Shared.LevelUp
{


[SceneResource("LevelUpPopup/sceneLevelUpPopup@.object", ScreenConstructor.DefaultNoNavBar)]
public class LevelUpPopup : Popup<SharingPopupResult>
{
	#region Private Fields

	private LevelUpPopupInfo _levelUpInfo;


	// Animations

	private LevelUpCoins	 _coinsAnimation;

	// GUI

	// Texts
	private TextRendererSceneObject _line1Txt;
	private TextRendererSceneObject _levelUpNumberTxt;
	private SceneObject _particlesContainer;
	private SceneObject _animationContainer;
	private CheckBox _shareCheckbox;
	private TextRendererSceneObject _line3Txt;
	private TextRendererSceneObject _coinsTxt;
	private Button _collectBtn;

	#region AnimationContainer stuff

	private TextRendererSceneObject _socialBonusLabelTxt;
	private TextRendererSceneObject _socialBonusValueTxt;
	private TextRendererSceneObject _megaBonusLevelTxt;
	private TextRendererSceneObject _megaBonusValueTxt;
	private TextRendererSceneObject _specialBonusLabelTxt;
	private TextRendererSceneObject _specialBonusValueTxt;
	private TextRendererSceneObject _maxBetLabelTxt;
	private TextRendererSceneObject _maxBetValueTxt;

	#endregion

	private TextRendererSceneObject _shareTxt;
	private TextRendererSceneObject _btnName;

	#endregion

	#region Constructor & Destructor

	/// <summary>
	/// Relies on the base constructor having run InitializeComponents, since _btnName and
	/// _collectBtn are assigned only there.
	/// </summary>
	public LevelUpPopup(Evtero.Scene.V2.SceneObject rootSceneObject, Evtero.Content.IHierarchicContentManager contentManager)
        : base(rootSceneObject, contentManager)
	{
		_btnName.Text = "COLLECT";
		_collectBtn.Clicked += CollectBtnOnClicked;
	}

	private void CollectBtnOnClicked()
	{
		// A ticked share checkbox turns the collect click into CloseAndShare.
		if (_shareCheckbox.Down)
		{
			DoClose(SharingPopupResult.CloseAndShare);
		}
		else
		{
			DoClose(SharingPopupResult.Close);
		}
	}
	#endregion

	#region Public Methods

	/// <summary>
	/// The info is kept for ApplyTotalRewardsSocialView. Coins get a " COINS" suffix and the mega
	/// bonus an "Up to " prefix.
	/// </summary>
	public void WithData(LevelUpPopupInfo info)
	{
		_levelUpInfo = info;
		_coinsTxt.Text = info.CoinsGift.ToCommaSeparatedString() + " COINS";
		_levelUpNumberTxt.Text = info.Level.ToString();

		_maxBetValueTxt.Text = info.MaxBet.ToCommaSeparatedString();
		_specialBonusValueTxt.Text = info.SpecialBonus.ToCommaSeparatedString();
        _megaBonusValueTxt.Text = "Up to " + info.MaxMegaBonus.ToCommaSeparatedString();
	}
	#endregion

	#region Overriden Methods


	/// <summary>
	/// The coin animation is detached from its container before the base dispose, and the content
	/// manager is unloaded only after it.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			_particlesContainer.RemoveChild(_coinsAnimation);
		}

		base.Dispose(disposing);

		if (disposing)
		{
			ContentManager.UnLoad();
		}
	}

	#endregion



	/// <summary>
	/// The animation is added to the particles container and removed from it again in Dispose.
	/// </summary>
	public void WithAnimationScene(LevelUpCoins coinsAnimation)
	{
		_coinsAnimation = coinsAnimation;
		_particlesContainer.AddChild(coinsAnimation);
	}

	/// <summary>
	/// Sends the ShowFourIcons event to the animation container's state machine.
	/// ApplyTotalRewardsSocialView calls it when there is a social bonus to show.
	/// </summary>
	public void AnimationContainer_ShowFourIcons()
	{
		_animationContainer.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("ShowFourIcons"));
	}

	public void AnimationContainer_ShowThreeIcons()
	{
		_animationContainer.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("ShowThreeIcons"));
	}


	/// <summary>
	/// Top-level children are found first because the bonus texts are searched inside
	/// _animationContainer, the share label inside the checkbox and the button label inside the
	/// collect button. Reordering these lookups would search objects that are still null.
	/// </summary>
	protected override void InitializeComponents()
	{
		_line1Txt = _sceneObject.FindById<TextRendererSceneObject>("Line1Txt");
		_levelUpNumberTxt = _sceneObject.FindById<TextRendererSceneObject>("LevelUpNumberTxt");
		_particlesContainer = _sceneObject.FindById<SceneObject>("ParticlesContainer");
		_animationContainer = _sceneObject.FindById<SceneObject>("AnimationContainer");
		_shareCheckbox = _sceneObject.FindById<CheckBox>("ShareCheckbox");
		_line3Txt = _sceneObject.FindById<TextRendererSceneObject>("Line3Txt");
		_coinsTxt = _sceneObject.FindById<TextRendererSceneObject>("CoinsTxt");
		_collectBtn = _sceneObject.FindById<Button>("CollectBtn");

		#region AnimationContainer stuff

		_socialBonusLabelTxt = _animationContainer.FindById<TextRendererSceneObject>("SocialBonusLabelTxt");
		_socialBonusValueTxt = _animationContainer.FindById<TextRendererSceneObject>("SocialBonusValueTxt");
		_megaBonusLevelTxt = _animationContainer.FindById<TextRendererSceneObject>("MegaBonusLevelTxt");
		_megaBonusValueTxt = _animationContainer.FindById<TextRendererSceneObject>("MegaBonusValueTxt");
		_specialBonusLabelTxt = _animationContainer.FindById<TextRendererSceneObject>("SpecialBonusLabelTxt");
		_specialBonusValueTxt = _animationContainer.FindById<TextRendererSceneObject>("SpecialBonusValueTxt");
		_maxBetLabelTxt = _animationContainer.FindById<TextRendererSceneObject>("MaxBetLabelTxt");
		_maxBetValueTxt = _animationContainer.FindById<TextRendererSceneObject>("MaxBetValueTxt");
		#endregion
		_shareTxt = _shareCheckbox.FindById<TextRendererSceneObject>("shareTxt");
		_btnName = _collectBtn.FindById<TextRendererSceneObject>("BtnName");

		base.InitializeComponents();
	}


	public void ApplyTotalRewardsSocialView()
	{
		// Only a positive TrsPoints switches to four icons and fills the social value, so zero or
		// less changes nothing. WithData must have run first, or _levelUpInfo is null.
		if (_levelUpInfo.TrsPoints > 0)
		{
			AnimationContainer_ShowFourIcons();
			_socialBonusValueTxt.Text = _levelUpInfo.TrsPoints.ToCommaSeparatedString();
		}
	}
}

}
