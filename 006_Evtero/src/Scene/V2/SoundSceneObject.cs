/*
 * Plays a sound resource that the content manager loads by name into a SoundPlayer. SoundName must
 * be set before initialization, because the resource is loaded in OnInitialize. The two-argument
 * constructor uses Auto life mode, so Play does not start the frame pulse monitor there.
 */
namespace Evtero.Scene.V2 {
	using Evtero.Audio;
	using Evtero.AudioPlayers;
	using Evtero.Components;
	using Evtero.Content;

	public class SoundSceneObject : SoundPlayerSceneObject {

		public readonly IContentManager ContentManager;
		public string SoundName;

		public readonly new static PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

		public override PropertyMap GetPropertyMap() {
			return PropertyMap;
		}

		protected static new PropertyMap RegisterProperties(PropertyMap map) {
			map.Register<SoundSceneObject, string>("SoundName", (o, v) => o.SoundName = v, o => o.SoundName, default(string));
			return SoundPlayerSceneObject.RegisterProperties(map);
		}


		public SoundSceneObject(Game game, IContentManager contentManager, ComponentLifeMode mode) : base(game, new SoundPlayer(game.AudioSupport, game.Platform.GameThreadEnvironment), mode) {
			ContentManager = contentManager;
		}

		public SoundSceneObject(Game game, IContentManager contentManager) : this(game, contentManager, ComponentLifeMode.Auto) {
		}


		///<summary>Sound player.</summary>
		public SoundPlayer SoundPlayer {
			// Uses an as cast, but both constructors pass a SoundPlayer, so the cast succeeds for
			// this class.
			get { return Player as SoundPlayer; }
		}

		protected override void OnInitialize() {
			base.OnInitialize();
			// The load happens after base initialization and passes SoundName as it stands.
			SoundPlayer.SoundResource = ContentManager.Load<SoundResource>(SoundName);
		}
	}
}
