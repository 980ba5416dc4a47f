/*
 * Draws a scroll bar thumb as a sprite whose length and offset follow the content position along
 * the bar's direction. Size updates cache the slider, content and viewport lengths for that axis,
 * and UpdatePosition uses them to set the thumb's position and BoundingRect length. DrawSelf draws
 * the sprite at the bounding size, using a sprite sheet loaded by name during initialization.
 */
using System;
using Evtero.Components;
using Evtero.Content;
using Evtero.Graphics;
using Evtero.Renderers;
using Evtero.Utils;

namespace Evtero.Scene.V2.Widgets
{
    public class ScrollBar : AbstractScrollBar
    {
        /// <summary>
        /// The floor for the thumb length, used when the viewport-to-content ratio would make it
        /// shorter.
        /// </summary>
        public static int MinimalBarSize = 10;
        
        // Private members

        private readonly AbstractSpriteRenderer _spriteRenderer;
        /// <summary>
        /// These three hold only the lengths along the bar's Direction, as cached by
        /// UpdateScrollBarParams.
        /// </summary>
        private int _orientedScrollSliderSize;
        private int _orientedContentSize;
        private int _orientedViewPort;

        // Public members

        public readonly IContentManager ContentManager;
        public String SpriteName;
        
        // Constructors

        public ScrollBar(Game game, IContentManager manager, AbstractSpriteRenderer spriteRenderer, Direction direction)
            : base(game, direction)
        {
            _spriteRenderer = spriteRenderer;
            ContentManager = manager;
        }

        // Methods

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // Without a SpriteName no sheet is loaded, and the renderer keeps whatever sheet it
            // already has.
            if (!String.IsNullOrEmpty(SpriteName))
            {
                _spriteRenderer.SpriteFrameSheet = ContentManager.Load<SpriteFrameSheet>(SpriteName);
            }
        }

        protected override void UpdateScrollBarParams(Size scrollSliderSize, Size contentSize, Size viewPortSize)
        {
            var isHorizontal = Direction == Direction.Horizontal;
            // Only the axis matching Direction is kept: width for a horizontal bar, height for a
            // vertical one.
            _orientedScrollSliderSize = isHorizontal ? scrollSliderSize.Width : scrollSliderSize.Height;
            _orientedContentSize = isHorizontal ? contentSize.Width : contentSize.Height;
            _orientedViewPort = isHorizontal ? viewPortSize.Width : viewPortSize.Height;
        }

        public override void UpdatePosition(Vector2D contentPosition)
        {
            var isHorizontal = Direction == Direction.Horizontal;
            // contentPosition is ContentView's position, which is 0 at the start and negative
            // while scrolled forward.
            var position = isHorizontal ? contentPosition.X : contentPosition.Y;

            float contentSize = _orientedContentSize;
            // Overscroll past the start extends the effective content by the overshoot and pins
            // the position to 0, so the thumb shrinks at the start.
            if (position > 0)
            {
                contentSize += position;
                position = 0;
            }

            // Overscroll past the end makes the effective content viewport minus position, so the
            // position is now exactly at the end and the thumb shrinks. Example: viewport 400,
            // content 1000 and position -700 give content 1100.
            if (position < _orientedViewPort - contentSize)
            {
                contentSize = _orientedViewPort - position;
                position = _orientedViewPort - contentSize;
            }

            // Thumb length is viewport / content * slider, truncated to an int and at least
            // MinimalBarSize. Example: 400 / 1000 * 400 gives 160.
            var scrollBarSize = (int)Math.Max(MinimalBarSize, (float) _orientedViewPort/contentSize*_orientedScrollSliderSize);

            // Maps the scrolled distance into the slider's free travel. Example: position -300
            // gives -300 * (160 - 400) / (1000 - 400) = 120; position -600 gives 240, the end. The
            // division only happens when the content is longer than the viewport.
            position *= (scrollBarSize - _orientedScrollSliderSize);
            if (contentSize - _orientedViewPort > 0)
            {
                position /= (contentSize - _orientedViewPort);
            }

            // The thumb moves only along its axis, and its cross-axis size is kept from the
            // current bounds.
            if (isHorizontal)
            {
                TransformModel.Position = new Vector2D(position, 0);
                BoundingRect = new Rectangle(0, 0, scrollBarSize, BoundingRect.Height);
            } 
            else
            {
                TransformModel.Position = new Vector2D(0, position);
                BoundingRect = new Rectangle(0, 0, BoundingRect.Width, scrollBarSize);
            }
        }

        protected override void DrawSelf(GameTime time, RenderSupport renderSupport)
        {
            // The renderer is resized on each draw so it follows the length set in UpdatePosition.
            _spriteRenderer.Size = BoundingRect.Size;
            _spriteRenderer.Draw(TransformModel.worldPosition, 
                        TransformModel.origin, 
                        TransformModel.worldTransform, 
                        TransformModel.worldColor, 
                        renderSupport.QuadBatch);
        }
    }
}
