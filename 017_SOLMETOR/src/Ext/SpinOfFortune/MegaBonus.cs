/*
 * Drives a fifteen-sector prize wheel screen. InitializeComponents looks up the scene objects and
 * wires button clicks to public command delegates. SetData writes the prize amounts and computes a
 * rotation offset so the largest prize sits on visual sector 6, and Stop and SetSector map a
 * logical sector through that same offset. Start, the per-frame Update and the wheel rotator's
 * stop callback form the spin loop, which turns the wheel, tilts the lug, and raises SectorChanged
 * and Stopped. SetTrs, SetInfoPanelStatus and the panel methods fill the loyalty-tier and bonus
 * panels, and each Mode_ helper sends one named event to one scene object's state machine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using SOLMETOR.Core.RotatingSectors;
using SOLMETOR.Resources.Core;
using Evtero;
using Evtero.Actions;
using Evtero.Content;
using Evtero.Events;
using Evtero.Ext;
using Evtero.Fsm;
using Evtero.Models;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using Evtero.Utils;
using SF.Common.UI;
using SF.Common.Utils;
using BRITEVEX.Shared.Loyalty;
using BRITEVEX.Shared.TotalRewardsSocial.UI;

namespace Ext.SpinOfFortune
{
	/// <summary>
	/// InitializeComponents finds every child by its id string in the scene this class is bound to,
	/// so renaming an id in the scene means renaming the matching string here as well.
	/// </summary>
	[SceneResource(@"Ext/SpinOfFortune/sceneMegaBonus@.object", ScreenConstructor.Screen)]
	public class MegaBonus : UIControl
	{
		/// <summary>
		/// How far the segment keys are shifted to reach visual sectors. SetData sets it, and Stop
		/// and SetSector subtract it. It stays 0 until SetData runs.
		/// </summary>
		private int _offset;
		/// <summary>
		/// Visual sector that must hold the largest prize. SetData picks _offset so the maximum key
		/// lands here, and its text-colour copy skips this index, whose text sits inside the
		/// Sector6Color object that the colour is taken from.
		/// </summary>
		private const int SectorWithMaxValue = 6;
		private const int SectorsCount = 15;
		/// <summary>
		/// 24 degrees per sector (360 / 15). Update subtracts half of it (12) to measure the
		/// position inside a sector, and its integer value 24 matches the length of SpeedArray.
		/// </summary>
		private static readonly float SectorSize = 360f / SectorsCount;
		private LoyaltyStatus _socialStatus;
		/// <summary>
		/// Both flags are stored by SetTrs. _isTrsEnabled picks between showing and hiding the
		/// strip, and _isTrsBoosted picks the boosted label event for the player's row.
		/// </summary>
		private bool _isTrsEnabled;
		private bool _isTrsBoosted;

		/// <summary>
		/// Rotator for the wheel itself, with 15 sectors to match SectorsCount, plus run, stop and
		/// bounce timings. While a spin is active, Update copies its Angle to the wheel every
		/// frame, and its OnStop callback ends the spin.
		/// </summary>
		private readonly RotatingSectors _rotating = new RotatingSectors(new RotatingSectorsSettings
		{
			SectorsCount = SectorsCount,
			Speed = 180.0f,
			AcceleratingTime = TimeSpan.FromSeconds(1.0),
			StoppingTime = TimeSpan.FromSeconds(1.0),
			MinimalRunTime = TimeSpan.FromSeconds(5.0),
			BounceTime = TimeSpan.FromSeconds(2.0),
			BounceMaxAngle = 2.4f
		});

		/// <summary>
		/// Short-timed light rotator for the spin button. StartRotation starts it and Start stops
		/// it. Its speed has the opposite sign to the wheel rotator's.
		/// </summary>
		private readonly RotatingSectors _rLightBegin = new RotatingSectors(new RotatingSectorsSettings
		{
			SectorsCount = 10,
			Speed = -72.0f,
			AcceleratingTime = TimeSpan.FromSeconds(0.1),
			StoppingTime = TimeSpan.FromSeconds(0.1),
			MinimalRunTime = TimeSpan.FromSeconds(0.5)
		});

		/// <summary>
		/// Second light rotator. Start starts it when the spin begins and Stop stops it. Update
		/// adds its angle to _rLightBegin's, so both drive the same light object.
		/// </summary>
		private readonly RotatingSectors _rLightEnd = new RotatingSectors(new RotatingSectorsSettings
		{
			SectorsCount = 10,
			Speed = -240.0f,
			AcceleratingTime = TimeSpan.FromSeconds(1.0),
			StoppingTime = TimeSpan.FromSeconds(1.0),
			MinimalRunTime = TimeSpan.FromSeconds(5.0)
		});

		/// <summary>
		/// Lug tilt factors, one per degree of a 24-degree sector, indexed by Update with the
		/// wheel's position inside the current sector. Positive entries times the negative spin
		/// direction give a negative tilt. Negative entries give a positive product, which the
		/// clamp in Update cuts to 0 while the direction is -1.
		/// </summary>
		private static readonly float[] SpeedArray = new float[]
			{
				0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, -2.0f, -4.0f, -4.0f, -3.0f,
				-3.0f, -2.0f, -2.0f, -2.0f, -1.0f, -1.0f, 0.0f, 0.5f, 0.5f, 0.5f, 0.5f
			};

		/// <summary>
		/// _lugDirection is -1 while spinning and 0 after the stop. _ind holds the last coarse
		/// sector number seen by Update and starts at 0.
		/// </summary>
		private int _lugDirection, _ind;
		private const float downSpeed = 0.5f;
		/// <summary>
		/// Gates the wheel part of Update. Start sets it and OnStop clears it.
		/// </summary>
		private bool _isStarted;
		/// <summary>
		/// _showArrow records the latest ShowArrow or HideArrow request, so a pending ShowArrow can
		/// drop its later steps. _isArrowAppeared lets HideArrow skip the hide event until the
		/// 2-second wait in ShowArrow has ended.
		/// </summary>
		private bool _showArrow;
		private bool _isArrowAppeared;

		/// <summary>
		/// Exposes the info panel's inner Mode object, which is assigned in InitializeComponents.
		/// </summary>
		public SceneObject InfoPanelMode
		{
			get { return _infoPanelMode; }
		}

		/// <summary>
		/// The body adds nothing. All scene lookups happen in InitializeComponents.
		/// </summary>
		public MegaBonus(SceneObject rootSceneObject, IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager)
		{
		}

		/// <summary>
		/// This only blocks touches and leaves the button's look unchanged. DisableCollectButton,
		/// by contrast, also sends the 'dis' event.
		/// </summary>
		public void DisableStartButton()
		{
			_startBtn.IsTouchable = false;
		}

		/// <summary>
		/// Blocks touches and also switches the collect button to its 'dis' state.
		/// </summary>
		public void DisableCollectButton()
		{
			_collectBtn.IsTouchable = false;
			Mode_CollectBtn_Dis();
		}

		/// <summary>
		/// Write-only; it sets the wheel's rotation directly. Update feeds it the rotator's angle
		/// on each spinning frame, and SetSector uses it to place the wheel without a spin.
		/// </summary>
		public float Angle
		{
			set { _wheel.TransformModel.Angle = value; }
		}

		SceneObject _mode;
		private Button _closeBtn;
		/// <summary>
		/// Each click handler reads its command field at click time, not at initialization, so a
		/// command may be assigned or replaced later. A null command makes the click do nothing.
		/// </summary>
		public Action CloseCommand;
		private SceneObject _tRS;
		private SceneObject _spinOfFortunePanel;
		private SceneObject _lightFrame;
		/// <summary>
		/// The rotating wheel. It contains the sector text and background objects, which SetData
		/// looks up by building their names.
		/// </summary>
		private SceneObject _wheel;
		/// <summary>
		/// Sprite that Update tilts during a spin. It is reset to 0 on each sector change and on
		/// stop.
		/// </summary>
		private SpriteSceneObject _lug;
		private Button _startBtn;
		public Action StartCommand;
		private SceneObject _lightSpinBtn;
		private Button _eQ2ToolTip;
		public Action Eq2tooltipCommand;
		private SceneObject _boostPanel;
		private SceneObject _arrow_spin;
		private SceneObject _infoPanel;
		private Button _collectBtn;
		public Action CollectCommand;
		private Button _friendsBonusInfoBtn;
		public Action FriendsbonusinfoCommand;
		private Button _houseBonusInfoBtn;
		public Action HousebonusinfoCommand;
		private BitmapTextSceneObject _bonanzaBonusTest;
		private BitmapTextSceneObject _houseBonusTest;
		private BitmapTextSceneObject _friendsBonusTest;
		private BitmapTextSceneObject _totalWinText;
		private Button _specialBtn;
		public Action SpecialCommand;
		private SceneObject _bonusType;
		private SceneObject _backLights;
		private SceneObject _trsStatus0;
		private SceneObject _trsStatus1;
		private SceneObject _trsStatus2;
		private SceneObject _trsStatus3;
		private SceneObject _trsStatus4;
		private SceneObject _boostedLabel0;
		private SceneObject _boostedLabel1;
		private SceneObject _boostedLabel2;
		private SceneObject _boostedLabel3;
		private SceneObject _boostedLabel4;
		private SceneObject _multiplier;
		private SceneObject _sectorBgSOF1;
		private SceneObject _sectorBgSOF12;
		private SceneObject _sectorBgSOF13;
		private SceneObject _sectorBgSOF14;
		private SceneObject _sectorBgSOF0;
		private SceneObject _sectorBgSOF11;
		private SceneObject _sectorBgSOF7;
		private SceneObject _sectorBgSOF8;
		private SceneObject _sectorBgSOF9;
		private SceneObject _sectorBgSOF10;
		private SceneObject _sectorBgSOF6;
		private SceneObject _sectorBgSOF2;
		private SceneObject _sectorBgSOF3;
		private SceneObject _sectorBgSOF4;
		private SceneObject _sectorBgSOF5;
		private TileSceneObject _sectorBg3;
		private TileSceneObject _sectorBg4;
		private TileSceneObject _sectorBg5;
		private TileSceneObject _sectorBg6;
		private TileSceneObject _sectorBg7;
		private TileSceneObject _sectorBg8;
		private TileSceneObject _sectorBg9;
		private TileSceneObject _sectorBg10;
		private TileSceneObject _sectorBg11;
		private TileSceneObject _sectorBg12;
		private TileSceneObject _sectorBg13;
		private TileSceneObject _sectorBg14;
		private TileSceneObject _sectorBg0;
		private TileSceneObject _sectorBg1;
		private TileSceneObject _sectorBg2;
		private BitmapTextSceneObject _sector11;
		private BitmapTextSceneObject _sector12;
		private BitmapTextSceneObject _sector13;
		private BitmapTextSceneObject _sector14;
		private BitmapTextSceneObject _sector0;
		private BitmapTextSceneObject _sector1;
		private BitmapTextSceneObject _sector2;
		private BitmapTextSceneObject _sector3;
		private BitmapTextSceneObject _sector4;
		private SceneObject _sector6Color;
		private BitmapTextSceneObject _sector7;
		private BitmapTextSceneObject _sector8;
		private BitmapTextSceneObject _sector9;
		private BitmapTextSceneObject _sector10;
		private BitmapTextSceneObject _sector5;
		private SceneObject _lightSpin;
		private SceneObject _blinkingTextEarthquake;
		private SceneObject _bonusBoost;
		private BitmapTextSceneObject _multiplierWedgesText;
		private SceneObject _infoPanelMode;
		/// <summary>
		/// Every object with the id PriceText under the start button, gathered by FindAllById.
		/// </summary>
		private IReadOnlyCollection<BitmapTextSceneObject> _startBtnPriceText;
		private SceneObject _statusSymbol;
		private BitmapTextSceneObject _multiplierText0;
		private BitmapTextSceneObject _multiplierText1;
		private BitmapTextSceneObject _multiplierText2;
		private BitmapTextSceneObject _sector6;
		private BitmapTextSceneObject _bonusBoostDateText;
		private BitmapTextSceneObject _numberWinText;
		private BitmapTextSceneObject _statusPointsText;
		private BitmapTextSceneObject _rewardCreditsText;
		private BitmapTextSceneObject _statusBonus;
		private SceneObject _vipLabel;
		private SceneObject _modeBoostedLabel0;
		private SceneObject _trsStatus0BonusText;
		private SceneObject _trsStatus1BonusText;
		private SceneObject _trsStatus2BonusText;
		private SceneObject _trsStatus3BonusText;
		private SceneObject _trsStatus4BonusText;
		private SceneObject _trsStatus0StatusText;
		private SceneObject _trsStatus1StatusText;
		private SceneObject _trsStatus2StatusText;
		private SceneObject _trsStatus3StatusText;
		private SceneObject _trsStatus4StatusText;
		private BitmapTextSceneObject _trsStatus0BonusTextValueText;
		private BitmapTextSceneObject _trsStatus1BonusTextValueText;
		private BitmapTextSceneObject _trsStatus2BonusTextValueText;
		private BitmapTextSceneObject _trsStatus3BonusTextValueText;
		private BitmapTextSceneObject _trsStatus4BonusTextValueText;

		// Models
		public MegaBonusModel DataModel;

		/// <summary>
		/// Model exposing string properties. Each one is stored through the base Model's Get and
		/// Set under a brace-wrapped key. SetPromotionMultiplyer and the ShowPanelAfterPurchase
		/// methods write to it.
		/// </summary>
		public class MegaBonusModel : Model
		{
			public MegaBonusModel(MegaBonus sceneObject) : base(sceneObject)
			{
			}

			private static readonly string MultiplierKey = "{Multiplier}";
			/// <summary>
			/// Plain formatted multiplier written by SetPromotionMultiplyer.
			/// </summary>
			public string Multiplier
			{
				get { return Get(MultiplierKey); }
				set { Set(MultiplierKey, value); }
			}

			private static readonly string PriceKey = "{Price}";
			public string Price
			{
				get { return Get(PriceKey); }
				set { Set(PriceKey, value); }
			}

			private static readonly string DateKey = "{Date}";
			/// <summary>
			/// Day count written by SetPromotionMultiplyer.
			/// </summary>
			public string Date
			{
				get { return Get(DateKey); }
				set { Set(DateKey, value); }
			}

			private static readonly string RewardcreditsKey = "{Rewardcredits}";
			/// <summary>
			/// Written only by ShowPanelAfterPurchaseWithTotalRewards.
			/// </summary>
			public string Rewardcredits
			{
				get { return Get(RewardcreditsKey); }
				set { Set(RewardcreditsKey, value); }
			}

			private static readonly string NumberwinKey = "{Numberwin}";
			/// <summary>
			/// Multiplier with an 'X' prefix, written by SetPromotionMultiplyer.
			/// </summary>
			public string Numberwin
			{
				get { return Get(NumberwinKey); }
				set { Set(NumberwinKey, value); }
			}

			private static readonly string StatuspointsKey = "{Statuspoints}";
			/// <summary>
			/// Written by both ShowPanelAfterPurchase methods before their panel events run.
			/// </summary>
			public string Statuspoints
			{
				get { return Get(StatuspointsKey); }
				set { Set(StatuspointsKey, value); }
			}

			private static readonly string BonanzaBonusKey = "{BonanzaBonus}";
			/// <summary>
			/// BonanzaBonus, HouseBonus, FriendsBonus and TotalWin are not written by any method in
			/// this class.
			/// </summary>
			public string BonanzaBonus
			{
				get { return Get(BonanzaBonusKey); }
				set { Set(BonanzaBonusKey, value); }
			}

			private static readonly string HouseBonusKey = "{HouseBonus}";
			public string HouseBonus
			{
				get { return Get(HouseBonusKey); }
				set { Set(HouseBonusKey, value); }
			}

			private static readonly string FriendsBonusKey = "{FriendsBonus}";
			public string FriendsBonus
			{
				get { return Get(FriendsBonusKey); }
				set { Set(FriendsBonusKey, value); }
			}

			private static readonly string TotalWinKey = "{TotalWin}";
			public string TotalWin
			{
				get { return Get(TotalWinKey); }
				set { Set(TotalWinKey, value); }
			}
		}

		/// <summary>
		/// Looks up every named child. It starts with direct lookups under the root 'Mode' object,
		/// then goes into containers found earlier, so the order matters: _trsStatus0BonusText must
		/// exist before its ValueText is searched. Click handlers are attached here.
		/// </summary>
		protected override void InitializeComponents()
		{
			// Every other lookup starts from _mode, so this one has to come first.
			_mode = _sceneObject.FindById<SceneObject>("Mode");
			_closeBtn = _mode.FindById<Button>("CloseBtn");
			_closeBtn.Clicked += () =>
			{
				if (CloseCommand != null)
				{
					CloseCommand();
				}
			};
			_tRS = _mode.FindById<SceneObject>("TRS");
			_spinOfFortunePanel = _mode.FindById<SceneObject>("SpinOfFortunePanel");
			_lightFrame = _mode.FindById<SceneObject>("LightFrame");
			_wheel = _mode.FindById<SceneObject>("Wheel");
			_lug = _mode.FindById<SpriteSceneObject>("Lug");
			_startBtn = _mode.FindById<Button>("StartBtn");
			_startBtn.Clicked += () =>
			{
				if (StartCommand != null)
				{
					StartCommand();
				}
			};
			_lightSpinBtn = _mode.FindById<SceneObject>("LightSpinBtn");
			_eQ2ToolTip = _mode.FindById<Button>("EQ2ToolTip");
			_eQ2ToolTip.Clicked += () =>
			{
				if (Eq2tooltipCommand != null)
				{
					Eq2tooltipCommand();
				}
			};
			_boostPanel = _mode.FindById<SceneObject>("BoostPanel");
			_arrow_spin = _mode.FindById<SceneObject>("arrow_spin");
			_infoPanel = _mode.FindById<SceneObject>("InfoPanel");
			_collectBtn = _mode.FindById<Button>("CollectBtn");
			_collectBtn.Clicked += () =>
			{
				if (CollectCommand != null)
				{
					CollectCommand();
				}
			};
			_friendsBonusInfoBtn = _mode.FindById<Button>("FriendsBonusInfoBtn");
			_friendsBonusInfoBtn.Clicked += () =>
			{
				if (FriendsbonusinfoCommand != null)
				{
					FriendsbonusinfoCommand();
				}
			};
			_houseBonusInfoBtn = _mode.FindById<Button>("HouseBonusInfoBtn");
			_houseBonusInfoBtn.Clicked += () =>
			{
				if (HousebonusinfoCommand != null)
				{
					HousebonusinfoCommand();
				}
			};
			_bonanzaBonusTest = _mode.FindById<BitmapTextSceneObject>("BonanzaBonusTest");
			_houseBonusTest = _mode.FindById<BitmapTextSceneObject>("HouseBonusTest");
			_friendsBonusTest = _mode.FindById<BitmapTextSceneObject>("FriendsBonusTest");
			_totalWinText = _mode.FindById<BitmapTextSceneObject>("TotalWinText");
			_specialBtn = _mode.FindById<Button>("SpecialBtn");
			_specialBtn.Clicked += () =>
			{
				if (SpecialCommand != null)
				{
					SpecialCommand();
				}
			};
			_bonusType = _mode.FindById<SceneObject>("BonusType");
			// From here the lookups search inside the containers found above rather than under
			// _mode.
			_backLights = _tRS.FindById<SceneObject>("BackLights");
			_trsStatus0 = _tRS.FindById<SceneObject>("TrsStatus0");
			_trsStatus1 = _tRS.FindById<SceneObject>("TrsStatus1");
			_trsStatus2 = _tRS.FindById<SceneObject>("TrsStatus2");
			_trsStatus3 = _tRS.FindById<SceneObject>("TrsStatus3");
			_trsStatus4 = _tRS.FindById<SceneObject>("TrsStatus4");
			_boostedLabel0 = _tRS.FindById<SceneObject>("BoostedLabel0");
			_boostedLabel1 = _tRS.FindById<SceneObject>("BoostedLabel1");
			_boostedLabel2 = _tRS.FindById<SceneObject>("BoostedLabel2");
			_boostedLabel3 = _tRS.FindById<SceneObject>("BoostedLabel3");
			_boostedLabel4 = _tRS.FindById<SceneObject>("BoostedLabel4");
			_multiplier = _spinOfFortunePanel.FindById<SceneObject>("Multiplier");
			_sectorBgSOF1 = _wheel.FindById<SceneObject>("SectorBgSOF1");
			_sectorBgSOF12 = _wheel.FindById<SceneObject>("SectorBgSOF12");
			_sectorBgSOF13 = _wheel.FindById<SceneObject>("SectorBgSOF13");
			_sectorBgSOF14 = _wheel.FindById<SceneObject>("SectorBgSOF14");
			_sectorBgSOF0 = _wheel.FindById<SceneObject>("SectorBgSOF0");
			_sectorBgSOF11 = _wheel.FindById<SceneObject>("SectorBgSOF11");
			_sectorBgSOF7 = _wheel.FindById<SceneObject>("SectorBgSOF7");
			_sectorBgSOF8 = _wheel.FindById<SceneObject>("SectorBgSOF8");
			_sectorBgSOF9 = _wheel.FindById<SceneObject>("SectorBgSOF9");
			_sectorBgSOF10 = _wheel.FindById<SceneObject>("SectorBgSOF10");
			_sectorBgSOF6 = _wheel.FindById<SceneObject>("SectorBgSOF6");
			_sectorBgSOF2 = _wheel.FindById<SceneObject>("SectorBgSOF2");
			_sectorBgSOF3 = _wheel.FindById<SceneObject>("SectorBgSOF3");
			_sectorBgSOF4 = _wheel.FindById<SceneObject>("SectorBgSOF4");
			_sectorBgSOF5 = _wheel.FindById<SceneObject>("SectorBgSOF5");
			_sectorBg3 = _wheel.FindById<TileSceneObject>("SectorBg3");
			_sectorBg4 = _wheel.FindById<TileSceneObject>("SectorBg4");
			_sectorBg5 = _wheel.FindById<TileSceneObject>("SectorBg5");
			_sectorBg6 = _wheel.FindById<TileSceneObject>("SectorBg6");
			_sectorBg7 = _wheel.FindById<TileSceneObject>("SectorBg7");
			_sectorBg8 = _wheel.FindById<TileSceneObject>("SectorBg8");
			_sectorBg9 = _wheel.FindById<TileSceneObject>("SectorBg9");
			_sectorBg10 = _wheel.FindById<TileSceneObject>("SectorBg10");
			_sectorBg11 = _wheel.FindById<TileSceneObject>("SectorBg11");
			_sectorBg12 = _wheel.FindById<TileSceneObject>("SectorBg12");
			_sectorBg13 = _wheel.FindById<TileSceneObject>("SectorBg13");
			_sectorBg14 = _wheel.FindById<TileSceneObject>("SectorBg14");
			_sectorBg0 = _wheel.FindById<TileSceneObject>("SectorBg0");
			_sectorBg1 = _wheel.FindById<TileSceneObject>("SectorBg1");
			_sectorBg2 = _wheel.FindById<TileSceneObject>("SectorBg2");
			_sector11 = _wheel.FindById<BitmapTextSceneObject>("Sector11");
			_sector12 = _wheel.FindById<BitmapTextSceneObject>("Sector12");
			_sector13 = _wheel.FindById<BitmapTextSceneObject>("Sector13");
			_sector14 = _wheel.FindById<BitmapTextSceneObject>("Sector14");
			_sector0 = _wheel.FindById<BitmapTextSceneObject>("Sector0");
			_sector1 = _wheel.FindById<BitmapTextSceneObject>("Sector1");
			_sector2 = _wheel.FindById<BitmapTextSceneObject>("Sector2");
			_sector3 = _wheel.FindById<BitmapTextSceneObject>("Sector3");
			_sector4 = _wheel.FindById<BitmapTextSceneObject>("Sector4");
			// Sector 6's text is not looked up beside the others; it sits inside Sector6Color and
			// is fetched from there further down.
			_sector6Color = _wheel.FindById<SceneObject>("Sector6Color");
			_sector7 = _wheel.FindById<BitmapTextSceneObject>("Sector7");
			_sector8 = _wheel.FindById<BitmapTextSceneObject>("Sector8");
			_sector9 = _wheel.FindById<BitmapTextSceneObject>("Sector9");
			_sector10 = _wheel.FindById<BitmapTextSceneObject>("Sector10");
			_sector5 = _wheel.FindById<BitmapTextSceneObject>("Sector5");
			_lightSpin = _lightSpinBtn.FindById<SceneObject>("LightSpin");
			_blinkingTextEarthquake = _eQ2ToolTip.FindById<SceneObject>("BlinkingTextEarthquake");
			_bonusBoost = _boostPanel.FindById<SceneObject>("BonusBoost");
			_multiplierWedgesText = _arrow_spin.FindById<BitmapTextSceneObject>("MultiplierWedgesText");
			// The info panel has its own child named 'Mode', which is a different object from the
			// root _mode.
			_infoPanelMode = _infoPanel.FindById<SceneObject>("Mode");
			_startBtnPriceText = _startBtn.FindAllById<BitmapTextSceneObject>("PriceText");
			_statusSymbol = _trsStatus4.FindById<SceneObject>("StatusSymbol");
			_multiplierText0 = _multiplier.FindById<BitmapTextSceneObject>("MultiplierText0");
			_multiplierText1 = _multiplier.FindById<BitmapTextSceneObject>("MultiplierText1");
			_multiplierText2 = _multiplier.FindById<BitmapTextSceneObject>("MultiplierText2");
			_sector6 = _sector6Color.FindById<BitmapTextSceneObject>("Sector6");
			_bonusBoostDateText = _bonusBoost.FindById<BitmapTextSceneObject>("BonusBoostDateText");
			_numberWinText = _bonusBoost.FindById<BitmapTextSceneObject>("NumberWinText");
			_statusPointsText = _bonusBoost.FindById<BitmapTextSceneObject>("StatusPointsText");
			_rewardCreditsText = _bonusBoost.FindById<BitmapTextSceneObject>("RewardCreditsText");
			_statusBonus = _infoPanelMode.FindById<BitmapTextSceneObject>("StatusBonus");
			_vipLabel = _infoPanelMode.FindById<SceneObject>("VipLabel");
			// This BoostedLabel0 belongs to the info panel. It is separate from the TRS
			// _boostedLabel0 found above.
			_modeBoostedLabel0 = _infoPanelMode.FindById<SceneObject>("BoostedLabel0");
			_trsStatus0BonusText = _trsStatus0.FindById<SceneObject>("BonusText");
			_trsStatus1BonusText = _trsStatus1.FindById<SceneObject>("BonusText");
			_trsStatus2BonusText = _trsStatus2.FindById<SceneObject>("BonusText");
			_trsStatus3BonusText = _trsStatus3.FindById<SceneObject>("BonusText");
			_trsStatus4BonusText = _trsStatus4.FindById<SceneObject>("BonusText");
			_trsStatus0StatusText = _trsStatus0.FindById<SceneObject>("StatusText");
			_trsStatus1StatusText = _trsStatus1.FindById<SceneObject>("StatusText");
			_trsStatus2StatusText = _trsStatus2.FindById<SceneObject>("StatusText");
			_trsStatus3StatusText = _trsStatus3.FindById<SceneObject>("StatusText");
			_trsStatus4StatusText = _trsStatus4.FindById<SceneObject>("StatusText");
			// These ValueText lookups rely on the BonusText objects found just above.
			_trsStatus0BonusTextValueText = _trsStatus0BonusText.FindById<BitmapTextSceneObject>("ValueText");
			_trsStatus1BonusTextValueText = _trsStatus1BonusText.FindById<BitmapTextSceneObject>("ValueText");
			_trsStatus2BonusTextValueText = _trsStatus2BonusText.FindById<BitmapTextSceneObject>("ValueText");
			_trsStatus3BonusTextValueText = _trsStatus3BonusText.FindById<BitmapTextSceneObject>("ValueText");
			_trsStatus4BonusTextValueText = _trsStatus4BonusText.FindById<BitmapTextSceneObject>("ValueText");
			DataModel = new MegaBonusModel(this);
			base.InitializeComponents();
		}

		/// <summary>
		/// Per-frame tick. The two light rotators advance on every frame even when no spin is
		/// running, so the button light can turn before Start. The wheel, lug and sector tracking
		/// advance only while _isStarted is set.
		/// </summary>
		public override void Update(GameTime time, TransformModel transformModel, ColorCorrectionModel colorModel, AbstractModel[] customModels)
		{
			base.Update(time, transformModel, colorModel, customModels);
			_rLightBegin.Update(time.ElapsedTime);
			_rLightEnd.Update(time.ElapsedTime);

			// The light's angle is the sum of both light rotators, so the switch from _rLightBegin
			// to _rLightEnd at Start drives the same object.
			_lightSpin.TransformModel.Angle = _rLightEnd.Angle + _rLightBegin.Angle;

			if (!_isStarted)
			{
				return;
			}

			_rotating.Update(time.ElapsedTime);
			Angle = _rotating.Angle;

			// Lug scale for this frame: the direction times half the elapsed milliseconds. With
			// direction -1 and a 16 ms frame this is -8. With direction 0 it is 0, and the lug
			// stays straight.
			float speed_mul = _lugDirection*(float) time.ElapsedTime.TotalMilliseconds/2;
			// Degrees into the current 24-degree sector, measured from 12 degrees before a
			// boundary; adding 360 keeps the value non-negative for angles down to -348. For
			// example, angle 100 gives (int)(100 - 12 + 360) = 448, and 448 % 24 = 16, so
			// SpeedArray[16] is used. The final % SpeedArray.Length changes nothing while both are
			// 24.
			int localSector = (((int)(_rotating.Angle - SectorSize/2 + 360f)%(int) SectorSize)) % SpeedArray.Length;

			// The tilt is the factor times the scale, clamped to [-30, 0] when the direction is
			// negative and to [0, 30] otherwise. Trace with a scale of -8: at index 16 the factor
			// -2.0 gives 16, which is clamped to 0. At index 0 the factor 0.5 gives -4, which is
			// kept.
			float angle = _lugDirection < 0 ? MathHelper.Clamp(SpeedArray[localSector] * speed_mul, -30f, 0f) :
				MathHelper.Clamp(SpeedArray[localSector] * speed_mul, 0f, 30f);

			_lug.TransformModel.Angle = angle;

			// Coarse sector number: the integer part of the angle divided by the rotator's sector
			// count (15), so it steps once every 15 degrees. Angle 47 gives 3, and any value that
			// differs from _ind counts as a change.
			var sector = (int)(_rotating.Angle / _rotating.SectorsCount);
			if (sector != _ind)
			{
				_ind = sector;
				// SectorChanged starts with an empty handler, so it can be called without a null
				// check. The lug reset comes after the event and overrides the tilt set above for
				// this frame.
				SectorChanged.Invoke();
				_lug.TransformModel.Angle = 0;
			}
		}

		/// <summary>
		/// Begins a spin. It swaps the light rotators, hooks the end of the disappearance state to
		/// Disappeared, subscribes the stop callback, starts the wheel rotator and sets the lug
		/// direction to -1. The wheel then turns in Update until Stop is called and the rotator
		/// reports that it has stopped.
		/// </summary>
		public void Start()
		{
			_isStarted = true;
			_rLightBegin.Stop();
			_rLightEnd.Start();

			(_mode.StateMachine.FindStateById("disappearance").EnterAction).Done += () => Disappeared();

			// OnStop removes itself when it runs, so this subscription lasts for one spin and the
			// next Start adds it again.
			_rotating.OnStop += OnStop;
			_rotating.Start();
			_lugDirection = -1;
		}

		/// <summary>
		/// Runs when the wheel rotator stops. It straightens the lug and clears _isStarted before
		/// raising Stopped, so later Update calls no longer move the wheel; then it unsubscribes
		/// itself.
		/// </summary>
		private void OnStop()
		{
			_lugDirection = 0;
			_lug.TransformModel.Angle = 0;
			_isStarted = false;
			Stopped();
			_rotating.OnStop -= OnStop;
		}

		/// <summary>
		/// Raised when the enter action of the 'disappearance' state completes, through the hook
		/// added in Start. The empty default handler lets it be raised without a null check.
		/// </summary>
		public event Action Disappeared = () => { };

		/// <summary>
		/// Raised from OnStop once the wheel rotator has stopped.
		/// </summary>
		public event Action Stopped = () => { };

		/// <summary>
		/// Raised from Update each time the coarse sector number changes during a spin.
		/// </summary>
		public event Action SectorChanged = () => { };

		/// <summary>
		/// Ends a spin on a logical sector. It stops the light rotator and asks the wheel rotator
		/// to stop at visual sector (sector - _offset + 15) % 15; with _offset 11, logical sector 2
		/// becomes visual sector 6. The spin only ends when the rotator raises OnStop, so Stopped
		/// fires later.
		/// </summary>
		public void Stop(int sector)
		{
			_rLightEnd.Stop();
			_rotating.Stop((sector - _offset + SectorsCount) % SectorsCount);
		}

		/// <summary>
		/// Places the wheel at a logical sector without animation. The visual index s becomes the
		/// angle 360 / count * (count - s). With 15 sectors and s = 6 that is 24 * 9 = 216 degrees,
		/// and s = 0 gives 360, a full turn.
		/// </summary>
		public void SetSector(int sector)
		{
			var s = (sector - _offset + SectorsCount)%SectorsCount;
			var angle = 360.0f/_rotating.SectorsCount*(_rotating.SectorsCount - s);
			Angle = angle;
		}

		/// <summary>
		/// Fills the wheel from segments keyed by integer strings. The largest value decides
		/// _offset so that its key lands on visual sector SectorWithMaxValue, and every key is then
		/// shifted by that offset to find its objects. An empty dictionary makes Max throw, and a
		/// key that is not an integer makes int.Parse throw.
		/// </summary>
		public void SetData(Dictionary<string, double> segments)
		{
			double maxValue = segments.Values.Max();
			// Example: if the largest value is under key '2', _offset = (2 - 6 + 15) % 15 = 11,
			// and key 2 later maps to (2 - 11 + 15) % 15 = 6. When several keys share the maximum,
			// the first one returned by GetKeyWithMaxValue decides the offset.
			_offset = (GetKeyWithMaxValue(segments, maxValue) - SectorWithMaxValue + SectorsCount) % SectorsCount;

			foreach (var segment in segments)
			{
				// This is the same shift that Stop and SetSector use. With _offset 11, key '0'
				// lands on visual sector 4.
				int sector = (int.Parse(segment.Key) - _offset + SectorsCount) % SectorsCount;
				// Setting the prize for each sector
				var text = _wheel.FindById<BitmapTextSceneObject>("Sector" + sector);

				// Inverse colors for sectors with the maximum value
				if (segment.Value == maxValue)
				{
					// Every sector whose value equals the maximum, not only the one that set the
					// offset, has both of its background objects set to the colour (1, 1, 1, 1).
					_wheel.FindById<SceneObject>(string.Format("SectorBg{0}", sector)).TransformModel.Color = new Color(new ColorF(1f, 1f, 1f, 1f));
					_wheel.FindById<SceneObject>(string.Format("SectorBgSOF{0}", sector)).TransformModel.Color = new Color(new ColorF(1f, 1f, 1f, 1f));

					// The other maximum-value sectors copy the colour of the Sector6Color object
					// into their own text.
					if (sector != 6)
					{
						text.TransformModel.Color = _sector6Color.TransformModel.Color;
					}
				}

				// Rounds half away from zero before converting to long, so 1234.5 becomes 1235
				// rather than the banker's-rounding result 1234. The number is then formatted by
				// ToCommaSeparatedString.
				var money = ((long)Math.Round(segment.Value, MidpointRounding.AwayFromZero)).ToCommaSeparatedString();

				text.Text = money;
			}
		}

		/// <summary>
		/// Returns the parsed key of the first entry, in dictionary enumeration order, whose value
		/// equals maxValue. First throws if no value matches.
		/// </summary>
		private int GetKeyWithMaxValue(Dictionary<string,double> segments, double maxValue)
		{ 
			return int.Parse(segments.First(v => v.Value == maxValue).Key);
		}

		/// <summary>
		/// Fills the five-row loyalty tier strip. When enabled, it builds a window of five statuses
		/// around the player's own, marks the player's row, and writes each row's boost percent and
		/// status name. When disabled, it only hides the strip.
		/// </summary>
		public void SetTrs(bool isTrsEnabled, LoyaltyService loyaltyService, bool isBoosted)
		{
			_isTrsEnabled = isTrsEnabled;
			_isTrsBoosted = isBoosted;
			if (_isTrsEnabled)
			{
				Mode_TRS_Show();
				// The window is cut from the status values returned by EnumToArray, in that order.
				var loyaltyStatusList = EnumExt.EnumToArray<LoyaltyStatus>().ToList();
				_socialStatus = loyaltyService.SocialStatus;
				// Position of the player's status in the full list. The Diamond increment below
				// adds one for DiamondCard and for every status that compares greater than it.
				var verticalOffset = loyaltyStatusList.IndexOf(_socialStatus);
				// Offset for Diamond because statuses is not enum
				if (_socialStatus >= LoyaltyStatus.DiamondCard)
					verticalOffset++;

				/* This code snippet is necessary if we want to hide the status of higher levels by VIP and Diamond.
				If the player's status is Red or any higher state, the player will see the current state, 
				and the last four. To get the beginning, we need to take the offset number from the player's status.
				 If we had a simple enum, then the offset would be 2 since such players do not have two statuses:
				 Bronze and Silver, because the minimum player status is already Gold. Everything is complicated
				 because of the Diamond status, which is not an enum.The offset is adjusted by -2.
				*/
				var minOffset = MathHelper.Clamp(verticalOffset - 2, 0, Math.Min(verticalOffset, loyaltyStatusList.Count - 5));
				// Worked example for the clamp above: with 8 statuses and an adjusted index of 6,
				// Clamp(6 - 2, 0, Min(6, 8 - 5)) = 3, so entries 3 to 7 are shown. With index 1,
				// Clamp(-1, 0, 1) = 0 and the window starts at the first entry. Take(5) yields
				// five items only if the list holds at least five, which the loop below needs.
				var trsCurrentState = loyaltyStatusList.Skip(minOffset).Take(5).ToArray();
				for (var i = 0; i < 5; i++)
				{
					// Row i of the scene shows the i-th status of the window.
					var loyalty = trsCurrentState[i];
					// This is the boost for the row's tier, not for the player's own status.
					// SetInfoPanelStatus uses the overload without a status.
					var value = loyaltyService.GetBenefitRealValue(loyalty, LoyaltyBenefit.SocialBoostSpin);
					var svg = loyalty.ToSolmetorState();
					// Row objects are looked up here by building their names rather than through
					// the _trsStatus fields.
					var trsStatus = _tRS.FindById<SceneObject>(string.Format("TrsStatus{0}", i));
					// The player's row is switched on and the backlight moves to row i. The
					// boosted label used is BoostedLabel{4 - i}, counted from the other end, so
					// row 0 uses BoostedLabel4.
					if (_socialStatus == loyalty)
					{
						trsStatus.PostStateMachineEvent("trs_status_on");
						_backLights.PostStateMachineEvent(string.Format("backlight{0}", i));
						_tRS.FindById<SceneObject>(string.Format("BoostedLabel{0}", 4 - i)).PostStateMachineEvent
							(_isTrsBoosted ? "boosted" : "no_boosted");
                    }
                    else if (loyalty == LoyaltyStatus.BlackDiamond)
                    {
                        // When BlackDiamond is in the window but is not the player's status, these
                        // helpers target the symbol and bonus text of TrsStatus4, whatever i is.
                        Mode_TRS_TrsStatus4_StatusSymbol_ShowSymbol();
						Mode_TRS_TrsStatus4_BonusText_Empty();
                    }
						
					// The benefit is shown as a percent with a plus sign, so 0.25 becomes '+25%'.
					// This text is written for every row, including a row whose bonus text was set
					// to empty above.
					trsStatus.FindById<BitmapTextSceneObject>("ValueText").Text = string.Format("+{0}%", value * 100);
					// The status name from ToSolmetorState is passed as a parameter event to the
					// row's StatusText object.
					trsStatus.FindById<SceneObject>("StatusText").PostTrsEvent(new ParamEvent<string>(svg));
				}
				// Once the rows are filled, the bonus type switches to its 'status' state.
				Mode_BonusType_Status();
			}
			else
			{
				Mode_TRS_Hide();
			}
		}

		/// <summary>
		/// Shows the panel and writes the multiplier in three forms, each formatted by
		/// ToCommaSeparatedString: plain for Multiplier, with an 'X' prefix for Numberwin, and with
		/// an 'X' prefix on the wedge text. Days goes to Date.
		/// </summary>
		public void SetPromotionMultiplyer(int multiplyer, int days)
		{
			Mode_SpinOfFortunePanel_AppearanceAfterResponse();
			DataModel.Multiplier = multiplyer.ToCommaSeparatedString();
			DataModel.Numberwin = string.Format("X{0}", multiplyer.ToCommaSeparatedString());
			DataModel.Date = days.ToCommaSeparatedString();

			_multiplierWedgesText.Text = string.Format("X{0}", multiplyer.ToCommaSeparatedString());
		}

		/// <summary>
		/// Runs the info panel's show, wait and hide cycle. Both animation waits ignore the token,
		/// so cancelling only cuts the 2-second pause short, and the panel is still hidden and its
		/// boosted label reset.
		/// </summary>
		public async Task PlayPanelAnimation(CancellationToken token)
		{
			await _infoPanel.WaitForAnimationComplete("appearance_info_panel", CancellationToken.None);
			Mode_InfoPanel_ShowInfoPanel();
			try
			{
				// A token that is already cancelled makes Task.Delay throw at once. The empty
				// catch turns either kind of cancellation into an early end of the pause.
				await Task.Delay(2000, token);
			}
			catch (OperationCanceledException)
			{
			}
			await _infoPanel.WaitForAnimationComplete("disappearance_info_panel", CancellationToken.None);
			Mode_InfoPanel_Hide();
			Mode_InfoPanel_Mode_BoostedLabel0_NoBoosted();
		}

		/// <summary>
		/// Sets the info panel to the player's own status and writes the bonus as a percentage, so
		/// a benefit of 0.5 becomes 50 before formatting. The boosted label follows isTrsBoosted.
		/// </summary>
		public void SetInfoPanelStatus(LoyaltyService loyaltyService, bool isTrsBoosted)
		{
			_infoPanelMode.PostTrsEvent(new ParamEvent<string>(loyaltyService.SocialStatus.ToSolmetorState()));
			_statusBonus.Text =  (loyaltyService.GetBenefitRealValue(LoyaltyBenefit.SocialBoostSpin) * 100).ToCommaSeparatedString();
			if (isTrsBoosted)
			{
				Mode_InfoPanel_Mode_BoostedLabel0_Boosted();
			}
			else
			{
				Mode_InfoPanel_Mode_BoostedLabel0_NoBoosted();
			}
		}

		/// <summary>
		/// True while either the appearance or the disappearance state of the info panel is active.
		/// </summary>
		public bool IsInfoPanelAnimation()
		{
			return _infoPanel.StateMachine.GetActiveStates().Any(s => s.Id == "appearance_info_panel" || s.Id == "disappearance_info_panel");
		}

		/// <summary>
		/// Posting 'disappearance' enters the state whose enter action Start hooked to Disappeared.
		/// The returned task comes from PostStateMachineEventAsync.
		/// </summary>
		public Task Disappearance()
		{
			return _mode.PostStateMachineEventAsync("disappearance");
		}

		/// <summary>
		/// The boost panel's restore event is sent before the await, so it runs alongside the main
		/// appearance instead of after it.
		/// </summary>
		public async Task RestoreAppearance()
		{
			var appearance = _mode.PostStateMachineEventAsync("appearance_after_recovery");
			Mode_BoostPanel_BonusBoostAfterRestoreShow();
			await appearance;
		}

		public Task AfterResponseAppearance()
		{
			return _mode.PostStateMachineEventAsync("appearance_after_response");
		}

		/// <summary>
		/// Stores the status points before any panel event. It then waits for the after-response
		/// panel to hide before showing the after-purchase panel.
		/// </summary>
		public async Task ShowPanelAfterPurchase(string trsPoints)
		{
			DataModel.Statuspoints = trsPoints;
			await _boostPanel.PostStateMachineEventAsync("bonus_boost_after_response_hide");
			await _boostPanel.PostStateMachineEventAsync("bonus_boost_after_purchase_show");
		}

		/// <summary>
		/// Same sequence as ShowPanelAfterPurchase, but it also stores reward credits and ends on
		/// the 'usa' variant of the after-purchase panel.
		/// </summary>
		public async Task ShowPanelAfterPurchaseWithTotalRewards(string trsPoints, string totalRewardsPoints)
		{
			DataModel.Statuspoints = trsPoints;
			DataModel.Rewardcredits = totalRewardsPoints;
			await _boostPanel.PostStateMachineEventAsync("bonus_boost_after_response_hide");
			await _boostPanel.PostStateMachineEventAsync("bonus_boost_after_purchase_usa_show");
		}

		/// <summary>
		/// Idle light animation before a spin: it rotates the spin button and starts _rLightBegin,
		/// which Start later stops.
		/// </summary>
		public void StartRotation()
		{
			Mode_LightSpinBtn_Rotate();
			_rLightBegin.Start();
		}

		/// <summary>
		/// Because this is async void, callers cannot await it. After a 2-second wait on FramePulse
		/// it marks the arrow as appeared and, if HideArrow has not run meanwhile, plays the
		/// appearance and then the looping animation. The flag is checked again after the
		/// appearance because HideArrow may run while it plays.
		/// </summary>
		public async void ShowArrow()
		{
			_showArrow = true;
			await GameTimer.Wait(2000, FramePulse);
			_isArrowAppeared = true;
			if (_showArrow)
			{
				await _arrow_spin.PostStateMachineEventAsync("arrow_spin_appearance");
			}
			if(_showArrow)
				Mode_Arrow_spin_ArrowSpinAnim();
		}

		/// <summary>
		/// Clears the request flag so a pending ShowArrow skips its remaining steps. The hide event
		/// is sent only after the wait in ShowArrow has finished.
		/// </summary>
		public void HideArrow()
		{
			_showArrow = false;
			if(_isArrowAppeared)
				Mode_Arrow_spin_ArrowSpinHide();
		}

		// Mode System
		public void Mode_Hide(){ _mode.StateMachine.SendEvent(new ParamEvent<string>("hide"));}
		/// <summary>
		/// Helpers like this one send their event with SendEvent on the object's state machine.
		/// Other methods in this class use PostStateMachineEvent or its async form for some of the
		/// same event names.
		/// </summary>
		public void Mode_Appearance(){ _mode.StateMachine.SendEvent(new ParamEvent<string>("appearance"));}
		public void Mode_AppearanceBeforeResponse(){ _mode.StateMachine.SendEvent(new ParamEvent<string>("appearance_before_response"));}
		public void Mode_AppearanceAfterResponse(){ _mode.StateMachine.SendEvent(new ParamEvent<string>("appearance_after_response"));}
		public void Mode_AppearanceAfterRecovery(){ _mode.StateMachine.SendEvent(new ParamEvent<string>("appearance_after_recovery"));}
		public void Mode_StateAfterPurchase(){ _mode.StateMachine.SendEvent(new ParamEvent<string>("state_after_purchase"));}
		public void Mode_Rotate(){ _mode.StateMachine.SendEvent(new ParamEvent<string>("rotate"));}
		public void Mode_WinAnimation(){ _mode.StateMachine.SendEvent(new ParamEvent<string>("win_animation"));}
		public void Mode_Disappearance(){ _mode.StateMachine.SendEvent(new ParamEvent<string>("disappearance"));}
		// CloseBtn System
		public void Mode_CloseBtn_Up(){ _closeBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));}
		// TRS System
		public void Mode_TRS_Hide(){ _tRS.StateMachine.SendEvent(new ParamEvent<string>("hide"));}
		/// <summary>
		/// SetTrs calls this or Mode_TRS_Hide to show or hide the whole tier strip.
		/// </summary>
		public void Mode_TRS_Show(){ _tRS.StateMachine.SendEvent(new ParamEvent<string>("show"));}
		// TRS_BackLights System
		public void Mode_TRS_BackLights_Backlight0(){ _backLights.StateMachine.SendEvent(new ParamEvent<string>("backlight0"));}
		/// <summary>
		/// These helpers match the 'backlight{i}' events that SetTrs builds as strings, so renaming
		/// a state in the scene means updating both places.
		/// </summary>
		public void Mode_TRS_BackLights_Backlight1(){ _backLights.StateMachine.SendEvent(new ParamEvent<string>("backlight1"));}
		public void Mode_TRS_BackLights_Backlight2(){ _backLights.StateMachine.SendEvent(new ParamEvent<string>("backlight2"));}
		public void Mode_TRS_BackLights_Backlight3(){ _backLights.StateMachine.SendEvent(new ParamEvent<string>("backlight3"));}
		public void Mode_TRS_BackLights_Backlight4(){ _backLights.StateMachine.SendEvent(new ParamEvent<string>("backlight4"));}
		// TRS_TrsStatus0 System
		public void Mode_TRS_TrsStatus0_TrsStatusOff(){ _trsStatus0.StateMachine.SendEvent(new ParamEvent<string>("trs_status_off"));}
		/// <summary>
		/// SetTrs posts the same 'trs_status_on' event to the player's row.
		/// </summary>
		public void Mode_TRS_TrsStatus0_TrsStatusOn(){ _trsStatus0.StateMachine.SendEvent(new ParamEvent<string>("trs_status_on"));}
		// TRS_TrsStatus0_BonusText System
		public void Mode_TRS_TrsStatus0_BonusText_Bronze(){ _trsStatus0BonusText.StateMachine.SendEvent(new ParamEvent<string>("bronze"));}
		/// <summary>
		/// Each BonusText row accepts one event per tier plus 'empty'. SetTrs uses 'empty' only on
		/// row 4, through Mode_TRS_TrsStatus4_BonusText_Empty.
		/// </summary>
		public void Mode_TRS_TrsStatus0_BonusText_Silver(){ _trsStatus0BonusText.StateMachine.SendEvent(new ParamEvent<string>("silver"));}
		public void Mode_TRS_TrsStatus0_BonusText_Gold(){ _trsStatus0BonusText.StateMachine.SendEvent(new ParamEvent<string>("gold"));}
		public void Mode_TRS_TrsStatus0_BonusText_Platinum(){ _trsStatus0BonusText.StateMachine.SendEvent(new ParamEvent<string>("platinum"));}
		public void Mode_TRS_TrsStatus0_BonusText_Diamond(){ _trsStatus0BonusText.StateMachine.SendEvent(new ParamEvent<string>("diamond"));}
		public void Mode_TRS_TrsStatus0_BonusText_RoyalDiamond(){ _trsStatus0BonusText.StateMachine.SendEvent(new ParamEvent<string>("royal_diamond"));}
		public void Mode_TRS_TrsStatus0_BonusText_BlackDiamond(){ _trsStatus0BonusText.StateMachine.SendEvent(new ParamEvent<string>("black_diamond"));}
		public void Mode_TRS_TrsStatus0_BonusText_Empty(){ _trsStatus0BonusText.StateMachine.SendEvent(new ParamEvent<string>("empty"));}
		// TRS_TrsStatus0_StatusText System
		public void Mode_TRS_TrsStatus0_StatusText_Bronze(){ _trsStatus0StatusText.StateMachine.SendEvent(new ParamEvent<string>("bronze"));}
		public void Mode_TRS_TrsStatus0_StatusText_Silver(){ _trsStatus0StatusText.StateMachine.SendEvent(new ParamEvent<string>("silver"));}
		public void Mode_TRS_TrsStatus0_StatusText_Gold(){ _trsStatus0StatusText.StateMachine.SendEvent(new ParamEvent<string>("gold"));}
		public void Mode_TRS_TrsStatus0_StatusText_Platinum(){ _trsStatus0StatusText.StateMachine.SendEvent(new ParamEvent<string>("platinum"));}
		public void Mode_TRS_TrsStatus0_StatusText_Diamond(){ _trsStatus0StatusText.StateMachine.SendEvent(new ParamEvent<string>("diamond"));}
		public void Mode_TRS_TrsStatus0_StatusText_RoyalDiamond(){ _trsStatus0StatusText.StateMachine.SendEvent(new ParamEvent<string>("royal_diamond"));}
		public void Mode_TRS_TrsStatus0_StatusText_BlackDiamond(){ _trsStatus0StatusText.StateMachine.SendEvent(new ParamEvent<string>("black_diamond"));}
		// TRS_TrsStatus1 System
		public void Mode_TRS_TrsStatus1_TrsStatusOff(){ _trsStatus1.StateMachine.SendEvent(new ParamEvent<string>("trs_status_off"));}
		public void Mode_TRS_TrsStatus1_TrsStatusOn(){ _trsStatus1.StateMachine.SendEvent(new ParamEvent<string>("trs_status_on"));}
		// TRS_TrsStatus1_BonusText System
		public void Mode_TRS_TrsStatus1_BonusText_Bronze(){ _trsStatus1BonusText.StateMachine.SendEvent(new ParamEvent<string>("bronze"));}
		public void Mode_TRS_TrsStatus1_BonusText_Silver(){ _trsStatus1BonusText.StateMachine.SendEvent(new ParamEvent<string>("silver"));}
		public void Mode_TRS_TrsStatus1_BonusText_Gold(){ _trsStatus1BonusText.StateMachine.SendEvent(new ParamEvent<string>("gold"));}
		public void Mode_TRS_TrsStatus1_BonusText_Platinum(){ _trsStatus1BonusText.StateMachine.SendEvent(new ParamEvent<string>("platinum"));}
		public void Mode_TRS_TrsStatus1_BonusText_Diamond(){ _trsStatus1BonusText.StateMachine.SendEvent(new ParamEvent<string>("diamond"));}
		public void Mode_TRS_TrsStatus1_BonusText_RoyalDiamond(){ _trsStatus1BonusText.StateMachine.SendEvent(new ParamEvent<string>("royal_diamond"));}
		public void Mode_TRS_TrsStatus1_BonusText_BlackDiamond(){ _trsStatus1BonusText.StateMachine.SendEvent(new ParamEvent<string>("black_diamond"));}
		public void Mode_TRS_TrsStatus1_BonusText_Empty(){ _trsStatus1BonusText.StateMachine.SendEvent(new ParamEvent<string>("empty"));}
		// TRS_TrsStatus1_StatusText System
		public void Mode_TRS_TrsStatus1_StatusText_Bronze(){ _trsStatus1StatusText.StateMachine.SendEvent(new ParamEvent<string>("bronze"));}
		public void Mode_TRS_TrsStatus1_StatusText_Silver(){ _trsStatus1StatusText.StateMachine.SendEvent(new ParamEvent<string>("silver"));}
		public void Mode_TRS_TrsStatus1_StatusText_Gold(){ _trsStatus1StatusText.StateMachine.SendEvent(new ParamEvent<string>("gold"));}
		public void Mode_TRS_TrsStatus1_StatusText_Platinum(){ _trsStatus1StatusText.StateMachine.SendEvent(new ParamEvent<string>("platinum"));}
		public void Mode_TRS_TrsStatus1_StatusText_Diamond(){ _trsStatus1StatusText.StateMachine.SendEvent(new ParamEvent<string>("diamond"));}
		public void Mode_TRS_TrsStatus1_StatusText_RoyalDiamond(){ _trsStatus1StatusText.StateMachine.SendEvent(new ParamEvent<string>("royal_diamond"));}
		public void Mode_TRS_TrsStatus1_StatusText_BlackDiamond(){ _trsStatus1StatusText.StateMachine.SendEvent(new ParamEvent<string>("black_diamond"));}
		// TRS_TrsStatus2 System
		public void Mode_TRS_TrsStatus2_TrsStatusOff(){ _trsStatus2.StateMachine.SendEvent(new ParamEvent<string>("trs_status_off"));}
		public void Mode_TRS_TrsStatus2_TrsStatusOn(){ _trsStatus2.StateMachine.SendEvent(new ParamEvent<string>("trs_status_on"));}
		// TRS_TrsStatus2_BonusText System
		public void Mode_TRS_TrsStatus2_BonusText_Bronze(){ _trsStatus2BonusText.StateMachine.SendEvent(new ParamEvent<string>("bronze"));}
		public void Mode_TRS_TrsStatus2_BonusText_Silver(){ _trsStatus2BonusText.StateMachine.SendEvent(new ParamEvent<string>("silver"));}
		public void Mode_TRS_TrsStatus2_BonusText_Gold(){ _trsStatus2BonusText.StateMachine.SendEvent(new ParamEvent<string>("gold"));}
		public void Mode_TRS_TrsStatus2_BonusText_Platinum(){ _trsStatus2BonusText.StateMachine.SendEvent(new ParamEvent<string>("platinum"));}
		public void Mode_TRS_TrsStatus2_BonusText_Diamond(){ _trsStatus2BonusText.StateMachine.SendEvent(new ParamEvent<string>("diamond"));}
		public void Mode_TRS_TrsStatus2_BonusText_RoyalDiamond(){ _trsStatus2BonusText.StateMachine.SendEvent(new ParamEvent<string>("royal_diamond"));}
		public void Mode_TRS_TrsStatus2_BonusText_BlackDiamond(){ _trsStatus2BonusText.StateMachine.SendEvent(new ParamEvent<string>("black_diamond"));}
		public void Mode_TRS_TrsStatus2_BonusText_Empty(){ _trsStatus2BonusText.StateMachine.SendEvent(new ParamEvent<string>("empty"));}
		// TRS_TrsStatus2_StatusText System
		public void Mode_TRS_TrsStatus2_StatusText_Bronze(){ _trsStatus2StatusText.StateMachine.SendEvent(new ParamEvent<string>("bronze"));}
		public void Mode_TRS_TrsStatus2_StatusText_Silver(){ _trsStatus2StatusText.StateMachine.SendEvent(new ParamEvent<string>("silver"));}
		public void Mode_TRS_TrsStatus2_StatusText_Gold(){ _trsStatus2StatusText.StateMachine.SendEvent(new ParamEvent<string>("gold"));}
		public void Mode_TRS_TrsStatus2_StatusText_Platinum(){ _trsStatus2StatusText.StateMachine.SendEvent(new ParamEvent<string>("platinum"));}
		public void Mode_TRS_TrsStatus2_StatusText_Diamond(){ _trsStatus2StatusText.StateMachine.SendEvent(new ParamEvent<string>("diamond"));}
		public void Mode_TRS_TrsStatus2_StatusText_RoyalDiamond(){ _trsStatus2StatusText.StateMachine.SendEvent(new ParamEvent<string>("royal_diamond"));}
		public void Mode_TRS_TrsStatus2_StatusText_BlackDiamond(){ _trsStatus2StatusText.StateMachine.SendEvent(new ParamEvent<string>("black_diamond"));}
		// TRS_TrsStatus3 System
		public void Mode_TRS_TrsStatus3_TrsStatusOff(){ _trsStatus3.StateMachine.SendEvent(new ParamEvent<string>("trs_status_off"));}
		public void Mode_TRS_TrsStatus3_TrsStatusOn(){ _trsStatus3.StateMachine.SendEvent(new ParamEvent<string>("trs_status_on"));}
		// TRS_TrsStatus3_BonusText System
		public void Mode_TRS_TrsStatus3_BonusText_Bronze(){ _trsStatus3BonusText.StateMachine.SendEvent(new ParamEvent<string>("bronze"));}
		public void Mode_TRS_TrsStatus3_BonusText_Silver(){ _trsStatus3BonusText.StateMachine.SendEvent(new ParamEvent<string>("silver"));}
		public void Mode_TRS_TrsStatus3_BonusText_Gold(){ _trsStatus3BonusText.StateMachine.SendEvent(new ParamEvent<string>("gold"));}
		public void Mode_TRS_TrsStatus3_BonusText_Platinum(){ _trsStatus3BonusText.StateMachine.SendEvent(new ParamEvent<string>("platinum"));}
		public void Mode_TRS_TrsStatus3_BonusText_Diamond(){ _trsStatus3BonusText.StateMachine.SendEvent(new ParamEvent<string>("diamond"));}
		public void Mode_TRS_TrsStatus3_BonusText_RoyalDiamond(){ _trsStatus3BonusText.StateMachine.SendEvent(new ParamEvent<string>("royal_diamond"));}
		public void Mode_TRS_TrsStatus3_BonusText_BlackDiamond(){ _trsStatus3BonusText.StateMachine.SendEvent(new ParamEvent<string>("black_diamond"));}
		public void Mode_TRS_TrsStatus3_BonusText_Empty(){ _trsStatus3BonusText.StateMachine.SendEvent(new ParamEvent<string>("empty"));}
		// TRS_TrsStatus3_StatusText System
		public void Mode_TRS_TrsStatus3_StatusText_Bronze(){ _trsStatus3StatusText.StateMachine.SendEvent(new ParamEvent<string>("bronze"));}
		public void Mode_TRS_TrsStatus3_StatusText_Silver(){ _trsStatus3StatusText.StateMachine.SendEvent(new ParamEvent<string>("silver"));}
		public void Mode_TRS_TrsStatus3_StatusText_Gold(){ _trsStatus3StatusText.StateMachine.SendEvent(new ParamEvent<string>("gold"));}
		public void Mode_TRS_TrsStatus3_StatusText_Platinum(){ _trsStatus3StatusText.StateMachine.SendEvent(new ParamEvent<string>("platinum"));}
		public void Mode_TRS_TrsStatus3_StatusText_Diamond(){ _trsStatus3StatusText.StateMachine.SendEvent(new ParamEvent<string>("diamond"));}
		public void Mode_TRS_TrsStatus3_StatusText_RoyalDiamond(){ _trsStatus3StatusText.StateMachine.SendEvent(new ParamEvent<string>("royal_diamond"));}
		public void Mode_TRS_TrsStatus3_StatusText_BlackDiamond(){ _trsStatus3StatusText.StateMachine.SendEvent(new ParamEvent<string>("black_diamond"));}
		// TRS_TrsStatus4 System
		public void Mode_TRS_TrsStatus4_TrsStatusOff(){ _trsStatus4.StateMachine.SendEvent(new ParamEvent<string>("trs_status_off"));}
		public void Mode_TRS_TrsStatus4_TrsStatusOn(){ _trsStatus4.StateMachine.SendEvent(new ParamEvent<string>("trs_status_on"));}
		// TRS_TrsStatus4_StatusSymbol System
		public void Mode_TRS_TrsStatus4_StatusSymbol_HideSymbol(){ _statusSymbol.StateMachine.SendEvent(new ParamEvent<string>("hide_symbol"));}
		/// <summary>
		/// SetTrs calls this when BlackDiamond is in the window but is not the player's status. The
		/// symbol exists only on row 4.
		/// </summary>
		public void Mode_TRS_TrsStatus4_StatusSymbol_ShowSymbol(){ _statusSymbol.StateMachine.SendEvent(new ParamEvent<string>("show_symbol"));}
		// TRS_TrsStatus4_BonusText System
		public void Mode_TRS_TrsStatus4_BonusText_Bronze(){ _trsStatus4BonusText.StateMachine.SendEvent(new ParamEvent<string>("bronze"));}
		public void Mode_TRS_TrsStatus4_BonusText_Silver(){ _trsStatus4BonusText.StateMachine.SendEvent(new ParamEvent<string>("silver"));}
		public void Mode_TRS_TrsStatus4_BonusText_Gold(){ _trsStatus4BonusText.StateMachine.SendEvent(new ParamEvent<string>("gold"));}
		public void Mode_TRS_TrsStatus4_BonusText_Platinum(){ _trsStatus4BonusText.StateMachine.SendEvent(new ParamEvent<string>("platinum"));}
		public void Mode_TRS_TrsStatus4_BonusText_Diamond(){ _trsStatus4BonusText.StateMachine.SendEvent(new ParamEvent<string>("diamond"));}
		public void Mode_TRS_TrsStatus4_BonusText_RoyalDiamond(){ _trsStatus4BonusText.StateMachine.SendEvent(new ParamEvent<string>("royal_diamond"));}
		public void Mode_TRS_TrsStatus4_BonusText_BlackDiamond(){ _trsStatus4BonusText.StateMachine.SendEvent(new ParamEvent<string>("black_diamond"));}
		/// <summary>
		/// SetTrs calls this together with the symbol helper above, before it writes the row's
		/// ValueText.
		/// </summary>
		public void Mode_TRS_TrsStatus4_BonusText_Empty(){ _trsStatus4BonusText.StateMachine.SendEvent(new ParamEvent<string>("empty"));}
		// TRS_TrsStatus4_StatusText System
		public void Mode_TRS_TrsStatus4_StatusText_Bronze(){ _trsStatus4StatusText.StateMachine.SendEvent(new ParamEvent<string>("bronze"));}
		public void Mode_TRS_TrsStatus4_StatusText_Silver(){ _trsStatus4StatusText.StateMachine.SendEvent(new ParamEvent<string>("silver"));}
		public void Mode_TRS_TrsStatus4_StatusText_Gold(){ _trsStatus4StatusText.StateMachine.SendEvent(new ParamEvent<string>("gold"));}
		public void Mode_TRS_TrsStatus4_StatusText_Platinum(){ _trsStatus4StatusText.StateMachine.SendEvent(new ParamEvent<string>("platinum"));}
		public void Mode_TRS_TrsStatus4_StatusText_Diamond(){ _trsStatus4StatusText.StateMachine.SendEvent(new ParamEvent<string>("diamond"));}
		public void Mode_TRS_TrsStatus4_StatusText_RoyalDiamond(){ _trsStatus4StatusText.StateMachine.SendEvent(new ParamEvent<string>("royal_diamond"));}
		public void Mode_TRS_TrsStatus4_StatusText_BlackDiamond(){ _trsStatus4StatusText.StateMachine.SendEvent(new ParamEvent<string>("black_diamond"));}
		// TRS_BoostedLabel0 System
		public void Mode_TRS_BoostedLabel0_NoBoosted(){ _boostedLabel0.StateMachine.SendEvent(new ParamEvent<string>("no_boosted"));}
		/// <summary>
		/// SetTrs reaches these labels by building 'BoostedLabel{4 - i}' and posting 'boosted' or
		/// 'no_boosted', the same events these helpers send.
		/// </summary>
		public void Mode_TRS_BoostedLabel0_Boosted(){ _boostedLabel0.StateMachine.SendEvent(new ParamEvent<string>("boosted"));}
		// TRS_BoostedLabel1 System
		public void Mode_TRS_BoostedLabel1_NoBoosted(){ _boostedLabel1.StateMachine.SendEvent(new ParamEvent<string>("no_boosted"));}
		public void Mode_TRS_BoostedLabel1_Boosted(){ _boostedLabel1.StateMachine.SendEvent(new ParamEvent<string>("boosted"));}
		// TRS_BoostedLabel2 System
		public void Mode_TRS_BoostedLabel2_NoBoosted(){ _boostedLabel2.StateMachine.SendEvent(new ParamEvent<string>("no_boosted"));}
		public void Mode_TRS_BoostedLabel2_Boosted(){ _boostedLabel2.StateMachine.SendEvent(new ParamEvent<string>("boosted"));}
		// TRS_BoostedLabel3 System
		public void Mode_TRS_BoostedLabel3_NoBoosted(){ _boostedLabel3.StateMachine.SendEvent(new ParamEvent<string>("no_boosted"));}
		public void Mode_TRS_BoostedLabel3_Boosted(){ _boostedLabel3.StateMachine.SendEvent(new ParamEvent<string>("boosted"));}
		// TRS_BoostedLabel4 System
		public void Mode_TRS_BoostedLabel4_NoBoosted(){ _boostedLabel4.StateMachine.SendEvent(new ParamEvent<string>("no_boosted"));}
		public void Mode_TRS_BoostedLabel4_Boosted(){ _boostedLabel4.StateMachine.SendEvent(new ParamEvent<string>("boosted"));}
		// SpinOfFortunePanel System
		public void Mode_SpinOfFortunePanel_Hide(){ _spinOfFortunePanel.StateMachine.SendEvent(new ParamEvent<string>("hide"));}
		/// <summary>
		/// SetPromotionMultiplyer sends this before it fills the model.
		/// </summary>
		public void Mode_SpinOfFortunePanel_AppearanceAfterResponse(){ _spinOfFortunePanel.StateMachine.SendEvent(new ParamEvent<string>("appearance_after_response"));}
		public void Mode_SpinOfFortunePanel_BigMoney(){ _spinOfFortunePanel.StateMachine.SendEvent(new ParamEvent<string>("big_money"));}
		public void Mode_SpinOfFortunePanel_WillDone(){ _spinOfFortunePanel.StateMachine.SendEvent(new ParamEvent<string>("will_done"));}
		// LightFrame System
		public void Mode_LightFrame_Hide(){ _lightFrame.StateMachine.SendEvent(new ParamEvent<string>("hide"));}
		public void Mode_LightFrame_Appearance(){ _lightFrame.StateMachine.SendEvent(new ParamEvent<string>("appearance"));}
		public void Mode_LightFrame_Rotate(){ _lightFrame.StateMachine.SendEvent(new ParamEvent<string>("rotate"));}
		public void Mode_LightFrame_WinAnimation(){ _lightFrame.StateMachine.SendEvent(new ParamEvent<string>("win_animation"));}
		// Wheel System
		public void Mode_Wheel_SectorAnim(){ _wheel.StateMachine.SendEvent(new ParamEvent<string>("sector_anim"));}
		// StartBtn System
		public void Mode_StartBtn_Up(){ _startBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));}
		/// <summary>
		/// 'dis' only changes the button's look; DisableStartButton is what blocks touches.
		/// </summary>
		public void Mode_StartBtn_Dis(){ _startBtn.StateMachine.SendEvent(new ParamEvent<string>("dis"));}
		public void Mode_StartBtn_UpSpinNow(){ _startBtn.StateMachine.SendEvent(new ParamEvent<string>("up_spin_now"));}
		public void Mode_StartBtn_DisSpinNow(){ _startBtn.StateMachine.SendEvent(new ParamEvent<string>("dis_spin_now"));}
		// LightSpinBtn System
		public void Mode_LightSpinBtn_Hide(){ _lightSpinBtn.StateMachine.SendEvent(new ParamEvent<string>("hide"));}
		public void Mode_LightSpinBtn_Appearance(){ _lightSpinBtn.StateMachine.SendEvent(new ParamEvent<string>("appearance"));}
		public void Mode_LightSpinBtn_Rotate(){ _lightSpinBtn.StateMachine.SendEvent(new ParamEvent<string>("rotate"));}
		public void Mode_LightSpinBtn_WinAnimation(){ _lightSpinBtn.StateMachine.SendEvent(new ParamEvent<string>("win_animation"));}
		// EQ2ToolTip System
		public void Mode_EQ2ToolTip_Hide(){ _eQ2ToolTip.StateMachine.SendEvent(new ParamEvent<string>("hide"));}
		public void Mode_EQ2ToolTip_StartAnim(){ _eQ2ToolTip.StateMachine.SendEvent(new ParamEvent<string>("start_anim"));}
		public void Mode_EQ2ToolTip_TooltipShow(){ _eQ2ToolTip.StateMachine.SendEvent(new ParamEvent<string>("tooltip_show"));}
		public void Mode_EQ2ToolTip_TooltipHide(){ _eQ2ToolTip.StateMachine.SendEvent(new ParamEvent<string>("tooltip_hide"));}
		public void Mode_EQ2ToolTip_DisEarthquake(){ _eQ2ToolTip.StateMachine.SendEvent(new ParamEvent<string>("dis_earthquake"));}
		public void Mode_EQ2ToolTip_Up(){ _eQ2ToolTip.StateMachine.SendEvent(new ParamEvent<string>("up"));}
		public void Mode_EQ2ToolTip_EarthquakeShow(){ _eQ2ToolTip.StateMachine.SendEvent(new ParamEvent<string>("earthquake_show"));}
		// BoostPanel System
		public void Mode_BoostPanel_BonusBoostAfterResponseShow(){ _boostPanel.StateMachine.SendEvent(new ParamEvent<string>("bonus_boost_after_response_show"));}
		public void Mode_BoostPanel_BonusBoostAfterResponseHide(){ _boostPanel.StateMachine.SendEvent(new ParamEvent<string>("bonus_boost_after_response_hide"));}
		public void Mode_BoostPanel_BonusBoostAfterPurchaseShow(){ _boostPanel.StateMachine.SendEvent(new ParamEvent<string>("bonus_boost_after_purchase_show"));}
		public void Mode_BoostPanel_BonusBoostAfterPurchaseHide(){ _boostPanel.StateMachine.SendEvent(new ParamEvent<string>("bonus_boost_after_purchase_hide"));}
		/// <summary>
		/// RestoreAppearance sends this while the main appearance is still playing.
		/// </summary>
		public void Mode_BoostPanel_BonusBoostAfterRestoreShow(){ _boostPanel.StateMachine.SendEvent(new ParamEvent<string>("bonus_boost_after_restore_show"));}
		public void Mode_BoostPanel_BonusBoostAfterRestoreHide(){ _boostPanel.StateMachine.SendEvent(new ParamEvent<string>("bonus_boost_after_restore_hide"));}
		public void Mode_BoostPanel_BonusBoostAfterPurchaseUsaShow(){ _boostPanel.StateMachine.SendEvent(new ParamEvent<string>("bonus_boost_after_purchase_usa_show"));}
		public void Mode_BoostPanel_BonusBoostAfterPurchaseUsaHide(){ _boostPanel.StateMachine.SendEvent(new ParamEvent<string>("bonus_boost_after_purchase_usa_hide"));}
		// arrow_spin System
		public void Mode_Arrow_spin_ArrowSpinEmpty(){ _arrow_spin.StateMachine.SendEvent(new ParamEvent<string>("arrow_spin_empty"));}
		public void Mode_Arrow_spin_ArrowSpinAppearance(){ _arrow_spin.StateMachine.SendEvent(new ParamEvent<string>("arrow_spin_appearance"));}
		/// <summary>
		/// ShowArrow sends this after the task of the appearance event has completed, and HideArrow
		/// sends the hide event below.
		/// </summary>
		public void Mode_Arrow_spin_ArrowSpinAnim(){ _arrow_spin.StateMachine.SendEvent(new ParamEvent<string>("arrow_spin_anim"));}
		public void Mode_Arrow_spin_ArrowSpinHide(){ _arrow_spin.StateMachine.SendEvent(new ParamEvent<string>("arrow_spin_hide"));}
		// InfoPanel System
		public void Mode_InfoPanel_Hide(){ _infoPanel.StateMachine.SendEvent(new ParamEvent<string>("hide"));}
		public void Mode_InfoPanel_AppearanceInfoPanel(){ _infoPanel.StateMachine.SendEvent(new ParamEvent<string>("appearance_info_panel"));}
		public void Mode_InfoPanel_DisappearanceInfoPanel(){ _infoPanel.StateMachine.SendEvent(new ParamEvent<string>("disappearance_info_panel"));}
		/// <summary>
		/// PlayPanelAnimation sends this after the appearance wait, and sends Mode_InfoPanel_Hide
		/// after the disappearance wait.
		/// </summary>
		public void Mode_InfoPanel_ShowInfoPanel(){ _infoPanel.StateMachine.SendEvent(new ParamEvent<string>("show_info_panel"));}
		// InfoPanel_Mode System
		public void Mode_InfoPanel_Mode_NoTrs(){ _infoPanelMode.StateMachine.SendEvent(new ParamEvent<string>("no_trs"));}
		public void Mode_InfoPanel_Mode_HouseBonus(){ _infoPanelMode.StateMachine.SendEvent(new ParamEvent<string>("house_bonus"));}
		public void Mode_InfoPanel_Mode_FirendsBonus(){ _infoPanelMode.StateMachine.SendEvent(new ParamEvent<string>("firends_bonus"));}
		public void Mode_InfoPanel_Mode_FirendsBonus2(){ _infoPanelMode.StateMachine.SendEvent(new ParamEvent<string>("firends_bonus2"));}
		public void Mode_InfoPanel_Mode_ComboBonus(){ _infoPanelMode.StateMachine.SendEvent(new ParamEvent<string>("combo_bonus"));}
		public void Mode_InfoPanel_Mode_ConnectBonus(){ _infoPanelMode.StateMachine.SendEvent(new ParamEvent<string>("connect_bonus"));}
		public void Mode_InfoPanel_Mode_Bronze(){ _infoPanelMode.StateMachine.SendEvent(new ParamEvent<string>("bronze"));}
		public void Mode_InfoPanel_Mode_Silver(){ _infoPanelMode.StateMachine.SendEvent(new ParamEvent<string>("silver"));}
		public void Mode_InfoPanel_Mode_Gold(){ _infoPanelMode.StateMachine.SendEvent(new ParamEvent<string>("gold"));}
		public void Mode_InfoPanel_Mode_Platinum(){ _infoPanelMode.StateMachine.SendEvent(new ParamEvent<string>("platinum"));}
		public void Mode_InfoPanel_Mode_Diamond(){ _infoPanelMode.StateMachine.SendEvent(new ParamEvent<string>("diamond"));}
		public void Mode_InfoPanel_Mode_RoyalDiamond(){ _infoPanelMode.StateMachine.SendEvent(new ParamEvent<string>("royal_diamond"));}
		public void Mode_InfoPanel_Mode_BlackDiamond(){ _infoPanelMode.StateMachine.SendEvent(new ParamEvent<string>("black_diamond"));}
		// InfoPanel_Mode_VipLabel System
		public void Mode_InfoPanel_Mode_VipLabel_Hide(){ _vipLabel.StateMachine.SendEvent(new ParamEvent<string>("hide"));}
		public void Mode_InfoPanel_Mode_VipLabel_Show(){ _vipLabel.StateMachine.SendEvent(new ParamEvent<string>("show"));}
		// InfoPanel_Mode_BoostedLabel0 System
		public void Mode_InfoPanel_Mode_BoostedLabel0_NoBoosted(){ _modeBoostedLabel0.StateMachine.SendEvent(new ParamEvent<string>("no_boosted"));}
		/// <summary>
		/// SetInfoPanelStatus chooses between these two, and PlayPanelAnimation ends on NoBoosted.
		/// </summary>
		public void Mode_InfoPanel_Mode_BoostedLabel0_Boosted(){ _modeBoostedLabel0.StateMachine.SendEvent(new ParamEvent<string>("boosted"));}
		// CollectBtn System
		public void Mode_CollectBtn_StartAnim(){ _collectBtn.StateMachine.SendEvent(new ParamEvent<string>("start_anim"));}
		public void Mode_CollectBtn_TransitionToUp(){ _collectBtn.StateMachine.SendEvent(new ParamEvent<string>("transition_to_up"));}
		public void Mode_CollectBtn_Up(){ _collectBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));}
		/// <summary>
		/// DisableCollectButton sends this after making the button untouchable.
		/// </summary>
		public void Mode_CollectBtn_Dis(){ _collectBtn.StateMachine.SendEvent(new ParamEvent<string>("dis"));}
		// FriendsBonusInfoBtn System
		public void Mode_FriendsBonusInfoBtn_Up(){ _friendsBonusInfoBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));}
		public void Mode_FriendsBonusInfoBtn_Dis(){ _friendsBonusInfoBtn.StateMachine.SendEvent(new ParamEvent<string>("dis"));}
		// HouseBonusInfoBtn System
		public void Mode_HouseBonusInfoBtn_Up(){ _houseBonusInfoBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));}
		public void Mode_HouseBonusInfoBtn_Dis(){ _houseBonusInfoBtn.StateMachine.SendEvent(new ParamEvent<string>("dis"));}
		// SpecialBtn System
		public void Mode_SpecialBtn_Hide(){ _specialBtn.StateMachine.SendEvent(new ParamEvent<string>("hide"));}
		public void Mode_SpecialBtn_Up(){ _specialBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));}
		public void Mode_SpecialBtn_Dis(){ _specialBtn.StateMachine.SendEvent(new ParamEvent<string>("dis"));}
		public void Mode_SpecialBtn_Up2(){ _specialBtn.StateMachine.SendEvent(new ParamEvent<string>("up2"));}
		public void Mode_SpecialBtn_Dis2(){ _specialBtn.StateMachine.SendEvent(new ParamEvent<string>("dis2"));}
		// BonusType System
		public void Mode_BonusType_House(){ _bonusType.StateMachine.SendEvent(new ParamEvent<string>("house"));}
		/// <summary>
		/// SetTrs sends this once all five tier rows are filled.
		/// </summary>
		public void Mode_BonusType_Status(){ _bonusType.StateMachine.SendEvent(new ParamEvent<string>("status"));}
	}
}
