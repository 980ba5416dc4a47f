/*
 * Plays a whole loaded sound resource: a SoundPlayerNode built around a SoundPlayer whose resource
 * is looked up by name when the node initializes.
 */
using OpenTK;
using Evtero.Components;
using Evtero.Content;
using Evtero.AudioPlayers;
using Evtero.Audio;

namespace Evtero.Scene.V3
{
    public class SoundNode : SoundPlayerNode
    {
        public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

        public readonly IContentManager ContentManager;
        public string SoundName;

        public override PropertyMap GetPropertyMap() { return PropertyMap; }

        protected static PropertyMap RegisterProperties(PropertyMap map)
        {
            map.Register<SoundNode, string>(
                "SoundName",
                (o, v) => o.SoundName = v,
                o => o.SoundName
            );
            return SoundPlayerNode.RegisterProperties(map);
        }


        public SoundNode(Game game, IContentManager contentManager, ComponentLifeMode mode)
            : base(game, new Evtero.AudioPlayers.SoundPlayer(game.AudioSupport, game.Platform.GameThreadEnvironment), mode)
        {
            ContentManager = contentManager;
        }

        /// <summary>
        /// Uses an as-cast, which yields null only if Player is not a SoundPlayer; the constructor
        /// always passes a SoundPlayer.
        /// </summary>
        public SoundPlayer SoundPlayer { get { return Player as SoundPlayer; } }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // SoundName must be set before initialization; a null or empty name leaves the player
            // without a resource.
            if (!string.IsNullOrEmpty(SoundName))
            {
                SoundPlayer.SoundResource = ContentManager.Load<SoundResource>(SoundName);
            }
        }
    }
}
