/*
 * Binds named nodes of the sceneSounds object resource to fields, so that the control keeps direct
 * references to its sound objects. InitializeComponents first resolves four group nodes from the
 * root scene object. It then looks up each sound node by id through the group field that holds it:
 * three SoundSceneObject nodes under anticipation and 36 StreamingSceneObject nodes spread over
 * icons, game and ui. The base class initialization runs only after every field has been assigned.
 */
using Evtero.Content;
using Evtero.Scene.V2;
using SF.Common.UI;

using SF.Common;
using Evtero.Graphics;


namespace room0.Sounds
{
	/// <summary>
	/// Generated scene control
	/// </summary>
	[SceneResource("room0/Sounds/sceneSounds.object", ScreenConstructor.UI)]
	public class Sounds : UIControl
	{
		/// <summary>
		/// These group nodes are found directly from the root scene object, and each later child
		/// lookup goes through one of them.
		/// </summary>
		SceneObject _anticipation;
		SceneObject _icons;
		SceneObject _game;
		SceneObject _ui;
		/// <summary>
		/// The three anticipation entries are SoundSceneObject, unlike the StreamingSceneObject
		/// fields that follow. A field's type must match the type argument passed to its FindById
		/// call.
		/// </summary>
		SoundSceneObject _anticipation_sound_0_2;
		SoundSceneObject _anticipation_sound_0_1;
		SoundSceneObject _anticipation_sound_0_0;
		StreamingSceneObject _icon_2;
		StreamingSceneObject _reel_spin_background;
		StreamingSceneObject _background_sound;
		StreamingSceneObject _bonus_win_sound;
		StreamingSceneObject _reel_stop;
		StreamingSceneObject _tournament_5_sec_countdown;
		StreamingSceneObject _general_win0;
		StreamingSceneObject _general_win1;
		StreamingSceneObject _general_win2;
		StreamingSceneObject _general_win3;
		StreamingSceneObject _general_win4;
		StreamingSceneObject _reels_spin_3;
		StreamingSceneObject _reels_spin_2;
		StreamingSceneObject _reels_spin_1;
		StreamingSceneObject _reels_spin;
		StreamingSceneObject _welcome_sound;
		StreamingSceneObject _piggy_falling_coins;
		StreamingSceneObject _piggy_blocked_coins;
		StreamingSceneObject _spin_click;
		StreamingSceneObject _max_bet;
		StreamingSceneObject _increase_0;
		StreamingSceneObject _increase_5;
		StreamingSceneObject _increase_4;
		StreamingSceneObject _increase_3;
		StreamingSceneObject _increase_2;
		StreamingSceneObject _increase_1;
		StreamingSceneObject _increase_6;
		StreamingSceneObject _increase_7;
		StreamingSceneObject _decrease_0;
		StreamingSceneObject _decrease_5;
		StreamingSceneObject _decrease_4;
		StreamingSceneObject _decrease_3;
		StreamingSceneObject _decrease_2;
		StreamingSceneObject _decrease_1;
		StreamingSceneObject _decrease_6;
		StreamingSceneObject _decrease_7;
		/// <summary>
		/// Passes the root scene object and content manager straight to UIControl. Every field
		/// lookup happens in InitializeComponents, not here.
		/// </summary>
		public Sounds(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
			: base(rootSceneObject, contentManager)
		{
		}
		
		protected override void InitializeComponents()
		{
			// The groups must be resolved before the lookups below, because those calls go through
			// these fields rather than through the root.
			_anticipation = _sceneObject.FindById<SceneObject>("anticipation");
			_icons = _sceneObject.FindById<SceneObject>("icons");
			_game = _sceneObject.FindById<SceneObject>("game");
			_ui = _sceneObject.FindById<SceneObject>("ui");

			// Each anticipation sound is looked up through the _anticipation field, so it relies
			// on that group having been assigned above.
			_anticipation_sound_0_2 = _anticipation.FindById<SoundSceneObject>("anticipation_sound_0_2");
			_anticipation_sound_0_1 = _anticipation.FindById<SoundSceneObject>("anticipation_sound_0_1");
			_anticipation_sound_0_0 = _anticipation.FindById<SoundSceneObject>("anticipation_sound_0_0");
			// The icons group supplies a single streaming object.
			_icon_2 = _icons.FindById<StreamingSceneObject>("icon_2");
			// Fourteen streaming objects come from the game group. They include five general_win
			// entries numbered 0 to 4, and reels_spin with three numbered variants.
			_reel_spin_background = _game.FindById<StreamingSceneObject>("reel_spin_background");
			_background_sound = _game.FindById<StreamingSceneObject>("background_sound");
			_bonus_win_sound = _game.FindById<StreamingSceneObject>("bonus_win_sound");
			_reel_stop = _game.FindById<StreamingSceneObject>("reel_stop");
			_tournament_5_sec_countdown = _game.FindById<StreamingSceneObject>("tournament_5_sec_countdown");
			_general_win0 = _game.FindById<StreamingSceneObject>("general_win0");
			_general_win1 = _game.FindById<StreamingSceneObject>("general_win1");
			_general_win2 = _game.FindById<StreamingSceneObject>("general_win2");
			_general_win3 = _game.FindById<StreamingSceneObject>("general_win3");
			_general_win4 = _game.FindById<StreamingSceneObject>("general_win4");
			_reels_spin_3 = _game.FindById<StreamingSceneObject>("reels_spin_3");
			_reels_spin_2 = _game.FindById<StreamingSceneObject>("reels_spin_2");
			_reels_spin_1 = _game.FindById<StreamingSceneObject>("reels_spin_1");
			_reels_spin = _game.FindById<StreamingSceneObject>("reels_spin");
			// The remaining 21 streaming objects come from ui: four single entries, then the
			// increase and decrease sets, each numbered 0 to 7 but assigned out of numeric order.
			_welcome_sound = _ui.FindById<StreamingSceneObject>("welcome_sound");
			_piggy_falling_coins = _ui.FindById<StreamingSceneObject>("piggy_falling_coins");
			_piggy_blocked_coins = _ui.FindById<StreamingSceneObject>("piggy_blocked_coins");
			_spin_click = _ui.FindById<StreamingSceneObject>("spin_click");
			_max_bet = _ui.FindById<StreamingSceneObject>("max_bet");
			_increase_0 = _ui.FindById<StreamingSceneObject>("increase_0");
			_increase_5 = _ui.FindById<StreamingSceneObject>("increase_5");
			_increase_4 = _ui.FindById<StreamingSceneObject>("increase_4");
			_increase_3 = _ui.FindById<StreamingSceneObject>("increase_3");
			_increase_2 = _ui.FindById<StreamingSceneObject>("increase_2");
			_increase_1 = _ui.FindById<StreamingSceneObject>("increase_1");
			_increase_6 = _ui.FindById<StreamingSceneObject>("increase_6");
			_increase_7 = _ui.FindById<StreamingSceneObject>("increase_7");
			_decrease_0 = _ui.FindById<StreamingSceneObject>("decrease_0");
			_decrease_5 = _ui.FindById<StreamingSceneObject>("decrease_5");
			_decrease_4 = _ui.FindById<StreamingSceneObject>("decrease_4");
			_decrease_3 = _ui.FindById<StreamingSceneObject>("decrease_3");
			_decrease_2 = _ui.FindById<StreamingSceneObject>("decrease_2");
			_decrease_1 = _ui.FindById<StreamingSceneObject>("decrease_1");
			_decrease_6 = _ui.FindById<StreamingSceneObject>("decrease_6");
			_decrease_7 = _ui.FindById<StreamingSceneObject>("decrease_7");
			// Runs last, after every field above has been assigned.
			base.InitializeComponents();
		}

		#region UIControl overrides
		#endregion

	}
}
