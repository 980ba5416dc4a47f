/*
 * Drives an audio player from a scene object. Each Update sets the player's volume from the
 * SoundModel world volume. Play and Stop go into the method map, and Loop and Category go into the
 * property map. A MonitorFramePulse on the game's end-of-frame pulse is installed as the Pulser,
 * and its pause and resume events pause and resume the player. Deinitialization stops playback,
 * and Dispose disposes the player and unhooks the handlers.
 */
namespace Evtero.Scene.V2 {
	using Evtero.AudioPlayers;
	using Evtero.Components;
	using Evtero.Graphics;
	using Evtero.Models;
	using Evtero.Utils;

	public class SoundPlayerSceneObject : SoundModelSceneObject {

		private readonly MonitorFramePulse _framePulse;
		private readonly ComponentLifeMode _mode;
		private bool _loop;

		public readonly AbstractPlayer Player;

		public readonly static PropertyMap PropertyMap = RegisterProperties(new PropertyMap());
		public readonly static MethodMap MethodMap = RegisterMethods(new MethodMap());

		public override PropertyMap GetPropertyMap() {
			return PropertyMap;
		}

		public override MethodMap GetMethodMap() {
			return MethodMap;
		}

		protected static new MethodMap RegisterMethods(MethodMap map) {
			map.Register<SoundPlayerSceneObject>("Play", o => o.Play());
			map.Register<SoundPlayerSceneObject>("Stop", o => o.Stop());
			return SceneObject.RegisterMethods(map);
		}

		protected static new PropertyMap RegisterProperties(PropertyMap map) {
			map.Register<SoundPlayerSceneObject, bool>("Loop", (o, v) => o.Loop = v, o => o.Loop, false);
			map.Register<SoundPlayerSceneObject, int>("Category", (o, v) => o.Player.VoiceCategory = (Evtero.Audio.VoiceCategory) v, o => (int) o.Player.VoiceCategory, (int)default(Evtero.Audio.VoiceCategory));
			return SoundModelSceneObject.RegisterProperties(map);
		}


		/// <summary>
		/// Protected, so subclasses choose the concrete player and the life mode.
		/// </summary>
		protected SoundPlayerSceneObject(Game game, AbstractPlayer player, ComponentLifeMode mode) : base(game) {
			Player = player;
			_mode = mode;
			_framePulse = new MonitorFramePulse(game.EndFramePulse);
			_framePulse.PausePulsate += OnPausePulse;
			_framePulse.ResumePulsate += OnResumePulse;
			Pulser = _framePulse;
		}


		public bool Loop {
			get { return _loop; }
			// The getter returns the cached field, so a Looping value set directly on Player is
			// not reflected here.
			set { Player.Looping = value; _loop = value;}
		}


		public override void Update(GameTime time, TransformModel transformModel, ColorCorrectionModel colorModel, AbstractModel[] customModels) {
			base.Update(time, transformModel, colorModel, customModels);
			// Runs after base.Update so that WorldVolume already reflects this frame's inherited
			// volume.
			Player.Volume = SoundModel.WorldVolume;
		}


		public void Play() {
			// Play does nothing before initialization. Only in Self mode does Play start the frame
			// pulse monitor.
			if(IsInitialized) {
				if(_mode == ComponentLifeMode.Self)
					_framePulse.StartMonitor();
				Player.Play();
			}
		}


		public void Stop() {
			// Stops the monitor whatever the mode, which also covers Self mode after Play.
			Player.Stop();
			_framePulse.StopMonitor();
		}

		
		private void OnPausePulse() {
			Player.Pause();
		}


		private void OnResumePulse() {
			Player.Resume();
		}


		protected override void OnDeinitialize() {
			base.OnDeinitialize();
			// Playback stops after the base deinitialization, and subclasses that override this
			// method run their own cleanup after this Stop.
			Stop();
		}


		protected override void Dispose(bool disposing) {
			base.Dispose(disposing);
			Player.Dispose();
			// Handlers are removed so that the pulse no longer references this object after
			// disposal.
			_framePulse.PausePulsate -= OnPausePulse;
			_framePulse.ResumePulsate -= OnResumePulse;
		}

	}
}
