/*
 * Sprite node whose frame sheet is loaded by name when the node initializes. It adds stretch
 * properties that are reached through the concrete SpriteRenderer.
 */
using OpenTK;
using Evtero.Components;
using Evtero.Content;
using Evtero.Graphics;
using Evtero.AudioPlayers;
using Evtero.Renderers;

namespace Evtero.Scene.V3
{
    public class SpriteNode : SpriteRendererNode
    {
        public static readonly PropertyMap PropertyMap = RegisterProperties(new PropertyMap());

        public readonly IContentManager ContentManager;

        public string SpriteName;

        public override PropertyMap GetPropertyMap() { return PropertyMap; }

        protected static PropertyMap RegisterProperties(PropertyMap map)
        {
            map.Register<SpriteNode, string>(
                "SpriteName",
                (o, v) => o.SpriteName = v,
                o => o.SpriteName
            );
            // StretchMode and StretchDirection go through NormalSpriteRenderer, and both ints are
            // cast to their enums without a check.
            map.Register<SpriteNode, int>(
                "StretchMode",
                (o, v) => o.NormalSpriteRenderer.StretchMode = (StretchMode)v,
                o => (int)o.NormalSpriteRenderer.StretchMode,
                0
            );
            map.Register<SpriteNode, int>(
                "StretchDirection",
                (o, v) => o.NormalSpriteRenderer.StretchDirection = (StretchDirection)v,
                o => (int)o.NormalSpriteRenderer.StretchDirection,
                0
            );
            return SpriteRendererNode.RegisterProperties(map);
        }

        public SpriteNode(Game game, IContentManager contentManager)
            : base(game, new Evtero.Renderers.SpriteRenderer())
        {
            ContentManager = contentManager;
        }

        /// <summary>
        /// A hard cast, so it would throw if SpriteRenderer were any other AbstractSpriteRenderer.
        /// </summary>
        public SpriteRenderer NormalSpriteRenderer { get { return (SpriteRenderer)SpriteRenderer; } }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // SpriteName must be set before initialization; a null or empty name leaves the frame
            // sheet unset.
            if (!string.IsNullOrEmpty(SpriteName))
            {
                SpriteRenderer.SpriteFrameSheet = ContentManager.Load<SpriteFrameSheet>(SpriteName);
            }
        }
    }
}
