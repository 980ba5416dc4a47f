/*
 * Plays sound decoded from a stream rather than from a fully loaded resource. It opens the named
 * stream through the content manager, asks the game's audio decoder provider for a decoder, and
 * hands that decoder to a StreamingPlayer. The decoder is kept in a field so it can be disposed
 * when the node deinitializes.
 */
using OpenTK;
using Evtero.Components;
using Evtero.Content;
using Evtero.AudioPlayers;
using System.IO;
using Evtero.Audio;
using Evtero.Media;

namespace Evtero.Scene.V3
{
    public class StreamingNode : SoundPlayerNode
    {
        public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

        private IAudioDecoder _decoder;

        public readonly IContentManager ContentManager;
        public string SoundName;

        public override PropertyMap GetPropertyMap() { return PropertyMap; }

        protected static PropertyMap RegisterProperties(PropertyMap map)
        {
            map.Register<StreamingNode, string>(
                "SoundName",
                (o, v) => o.SoundName = v,
                o => o.SoundName
            );
            return SoundPlayerNode.RegisterProperties(map);
        }

        public StreamingNode(Game game, IContentManager contentManager, ComponentLifeMode mode)
            : base(
                game,
                new Evtero.AudioPlayers.StreamingPlayer(game.AudioSupport, game.Platform.GameThreadEnvironment, 3, 48000),
                mode)
        {
            ContentManager = contentManager;
        }

        public StreamingPlayer StreamingPlayer { get { return Player as StreamingPlayer; } }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // SoundName must be set before initialization; no decoder is set if the name is empty
            // or OpenStream returns null.
            if (!string.IsNullOrEmpty(SoundName))
            {
                Stream stream = ContentManager.OpenStream(SoundName);
                if (stream != null)
                {
                    var mediaProvider = Game.MediaProviders.GetProvider<IAudioDecoderProvider>();
                    _decoder = mediaProvider.GetAudioDecoder(stream);
                    // When there is no decoder, the stream is disposed here. When a decoder
                    // exists, this node keeps only the decoder and does not dispose the stream
                    // itself.
                    if (_decoder == null)
                    {
                        stream.Dispose();
                    }
                    // Assigned even when null, so a stream that no provider can decode leaves the
                    // player with a null Decoder.
                    StreamingPlayer.Decoder = _decoder;
                }
            }
        }

        protected override void OnDeinitialize()
        {
            base.OnDeinitialize();
            // The decoder is disposed only if one was created.
            if (_decoder != null)
            {
                _decoder.Dispose();
            }
        }
    }
}
