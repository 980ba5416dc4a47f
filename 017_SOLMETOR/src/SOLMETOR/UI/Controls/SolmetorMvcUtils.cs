/*
 * Lets a progress bar stand in for a scroll area's vertical scroll bar. A ProgressBarScrollBar is
 * installed as the scroll's bar and turns each content position into a 0-to-1 fraction raised
 * through ValueChange, which the helper forwards to the progress bar's numeric value. The bar's
 * visibility is copied to the progress bar as well. When the bar is disposed it raises
 * Unsubscribe, whose handler detaches all three handlers.
 */
using System;
using Evtero;
using Evtero.Components;
using Evtero.Scene.V2;
using BRITEVEX.Shared;

namespace SOLMETOR.UI.Controls
{
    public class SolmetorMvcUtils
    {
        public static SceneObject CreateSliderForScroll(UIFactory uiFactory, Evtero.Scene.V2.Widgets.ScrollArea scroll, Evtero.Scene.V2.Widgets.ProgressBar progressBar)
        {
            var pbBar = new ProgressBarScrollBar(scroll.Game, Direction.Vertical);
            Action<float> subAct = value => progressBar.Numeric.Value = value;
            pbBar.ValueChange += subAct;
            Action<GameComponent> visAct = o => progressBar.Visible = o.Visible;
            pbBar.VisibleChanged += visAct;
            // Declared as null first so the lambda can refer to itself and remove its own
            // subscription.
            Action unsubAct = null;
            unsubAct = () =>
                {
                    pbBar.ValueChange -= subAct;
                    pbBar.Unsubscribe -= unsubAct;
                    pbBar.VisibleChanged -= visAct;
                };
            pbBar.Unsubscribe += unsubAct;

            scroll.VerticalBar = pbBar;

            return pbBar;
        }
    }

    public class ProgressBarScrollBar : Evtero.Scene.V2.Widgets.AbstractScrollBar
    {
        private Size _contentSize;

        public ProgressBarScrollBar(Game game, Direction direction)
            : base(game, direction)
        {
        }

        public event Action<float> ValueChange;

        public override void UpdatePosition(Vector2D contentPosition)
        {
            // Content position is negative once scrolled, so it is negated and divided by the
            // scroll range; for example, a range of 200 and a Y of -50 give 0.25. A zero range
            // yields 0, and results are clamped to 0..1.
            var v = Direction == Direction.Horizontal ?
                Evtero.Utils.MathHelper.Clamp(_contentSize.Width != 0 ? -contentPosition.X/_contentSize.Width : 0, 0, 1) :
                Evtero.Utils.MathHelper.Clamp(_contentSize.Height != 0 ? -contentPosition.Y/_contentSize.Height : 0, 0, 1);
            OnValueChange(v);
        }

        protected override void UpdateScrollBarParams(Size scrollSliderSize, Size contentSize, Size viewPortSize)
        {
            // The scroll range is content minus viewport, so content 600 high in a 400 viewport
            // gives 200; zero or less means there is nothing to scroll.
            var csz = new Size(contentSize.Width - viewPortSize.Width, contentSize.Height - viewPortSize.Height);

            // Visible only when content scrolls; the progress bar mirrors this and shows the position.
            base.Visible = Direction == Direction.Horizontal ? csz.Width > 0 : csz.Height > 0;

            _contentSize = csz;
        }

        public event Action Unsubscribe;

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            OnUnsubscribe();
        }

        protected virtual void OnValueChange(float value)
        {
            var handler = ValueChange;
            if (handler != null) handler(value);
        }

        protected virtual void OnUnsubscribe()
        {
            var handler = Unsubscribe;
            if (handler != null) handler();
        }
    }
}
