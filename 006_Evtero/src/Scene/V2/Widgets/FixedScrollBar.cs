/*
 * Scroll-bar thumb drawn with a sprite and moved in proportion to the content's scroll offset.
 * UpdateScrollBarParams converts the lengths along the bar's direction into a travel distance and
 * a scale factor. UpdatePosition then maps each content offset onto that travel. The sprite sheet
 * is loaded by SpriteName when the bar initializes.
 */
using System;

using Evtero.Components;
using Evtero.Graphics;
using Evtero.Content;
using Evtero.Renderers;
using Evtero.Utils;

namespace Evtero.Scene.V2.Widgets {

    public class FixedScrollBar: AbstractScrollBar {

        public readonly IContentManager ContentManager;

        public String SpriteName;

        public FixedScrollBar(Game game, IContentManager manager, AbstractSpriteRenderer spriteRenderer,
                              Direction direction): base(game, direction) {
            _spriteRenderer = spriteRenderer;
            ContentManager = manager;
        }

        protected override void OnInitialize() {
            base.OnInitialize();
            if (!String.IsNullOrEmpty(SpriteName)) {
                _spriteRenderer.SpriteFrameSheet = ContentManager.Load<SpriteFrameSheet>(SpriteName);
            }
        }

        /// <summary>
        /// Travel is the track length minus the thumb's own length. The factor maps scrollable
        /// content length onto that travel. For example, a 200 track with a 40 thumb gives a travel
        /// of 160. Content of 1000 in a 200 viewport gives a factor of 160 / 800 = 0.2.
        /// </summary>
        protected override void UpdateScrollBarParams(Size scrollSliderSize, Size contentSize, Size viewPortSize) {
            Boolean isHorizontal = Direction == Direction.Horizontal;
            int sliderLength = isHorizontal ? scrollSliderSize.Width : scrollSliderSize.Height;
            int contentLength = isHorizontal ? contentSize.Width : contentSize.Height;
            int selfLength = isHorizontal ? BoundingRect.Width : BoundingRect.Height;
            int viewPortLength = isHorizontal ? viewPortSize.Width : viewPortSize.Height;

            _distance = sliderLength - selfLength;
            _factor = _distance/(contentLength - viewPortLength);
        }

        /// <summary>
        /// The content moves in the negative direction as it scrolls, so the offset is negated.
        /// With a factor of 0.2, an offset of -400 places the thumb at 80. The result is clamped to
        /// the range 0 to _distance.
        /// </summary>
        public override void UpdatePosition(Vector2D contentPosition) {
            Boolean isHorizontal = Direction == Direction.Horizontal;
            float position = isHorizontal ? -contentPosition.X : -contentPosition.Y;
            position *= _factor;
            position = MathHelper.Clamp(position, 0, _distance);
            TransformModel.Position = isHorizontal ? new Vector2D(position, 0) : new Vector2D(0, position);
        }

        /// <summary>
        /// The sprite is resized on every draw so that it follows any change to the bounding
        /// rectangle.
        /// </summary>
        protected override void DrawSelf(GameTime time, RenderSupport renderSupport) {
            _spriteRenderer.Size = BoundingRect.Size;
            _spriteRenderer.Draw(TransformModel.worldPosition, TransformModel.origin, TransformModel.worldTransform,
                                 TransformModel.worldColor, renderSupport.QuadBatch);
        }

        private readonly AbstractSpriteRenderer _spriteRenderer;

        private float _factor;

        private float _distance;
    }
}
