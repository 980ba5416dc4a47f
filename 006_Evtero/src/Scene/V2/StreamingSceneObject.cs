/*
 * Streams audio by opening a content stream by name, asking the game's media providers for a
 * decoder and handing that decoder to a StreamingPlayer. The decoder is created at initialization
 * and disposed at deinitialization. There is no constructor without a mode, so callers must choose
 * the life mode.
 */
namespace Evtero.Scene.V2 {
	using System.IO;
	using Evtero.Audio;
	using Evtero.AudioPlayers;
	using Evtero.Components;
	using Evtero.Content;
	using Evtero.Media;

	public class StreamingSceneObject : SoundPlayerSceneObject {

		private IAudioDecoder _decoder;
		
		public readonly IContentManager ContentManager;
		public string SoundName;

		public readonly new static PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

		public override PropertyMap GetPropertyMap() {
			return PropertyMap;
		}

		protected static new PropertyMap RegisterProperties(PropertyMap map) {
			map.Register<StreamingSceneObject, string>("SoundName", (o, v) => o.SoundName = v, o => o.SoundName, default(string));
			return SoundPlayerSceneObject.RegisterProperties(map);
		}


		public StreamingSceneObject(Game game, IContentManager contentManager, ComponentLifeMode mode) : base(game, new StreamingPlayer(game.AudioSupport, game.Platform.GameThreadEnvironment, 3, 48000), mode) {
			ContentManager = contentManager;
		}
		
		
		///<summary>Stream player.</summary>
		public StreamingPlayer StreamingPlayer {
			get { return Player as StreamingPlayer; }
		}
		

		protected override void OnInitialize() {
			base.OnInitialize();

			if(!string.IsNullOrEmpty(SoundName)) {
				// A null stream skips the decoder setup entirely, and the player keeps its current
				// decoder.
				Stream stream = ContentManager.OpenStream(SoundName);
				
				if(stream != null) {
					// The decoder provider is looked up on every initialization rather than
					// cached.
					IAudioDecoderProvider provider = Game.MediaProviders.GetProvider<IAudioDecoderProvider>();
					_decoder = provider.GetAudioDecoder(stream);
					// Without a decoder nothing else takes ownership of the stream, so it is
					// disposed here. The null decoder is still assigned to the player.
					if(_decoder == null)
						stream.Dispose();
					StreamingPlayer.Decoder = _decoder;
				}
			}
		}
		
		
		protected override void OnDeinitialize() {
			// The base call stops the player first, so the decoder is disposed only after playback
			// has stopped.
			base.OnDeinitialize();
			if(_decoder != null)
				_decoder.Dispose();
		}
	}
}
