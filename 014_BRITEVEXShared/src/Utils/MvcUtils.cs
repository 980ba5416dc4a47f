/*
 * Builds table, grid and scroll-bar widgets for item views bound to a model. The table builders
 * share one pattern. A DataViewBindingEx maps TModelItem to TViewItem and creates each view
 * through the UIFactory. ModelViewUtils.CreateTable then sizes a TableView to the scroll
 * container, and the table is initialized and attached. CreateScroll and CreateEmptyScroll also
 * add a vertical scroll bar from CreateSliderForScroll, CreateStaticGrid installs
 * NoScrollBehavior, and CreateMaskAndGlowEffect prepares a three-texture effect.
 */
using BRITEVEX.Shared.Gifts.View;
using SF.Common.UI;
using System.Threading.Tasks;
using Evtero;
using Evtero.MVC;
using Evtero.Renderers;
using Evtero.Scene.V2.Widgets;
using System;
using SF.Common.UI.ModelView;
using ContentSystem.Scenes;
using Evtero.Content;
using Scene = Evtero.Scene;
using UIElem = Evtero.Scene.V2;
using Evtero.Graphics;
using System.Collections.Generic;

namespace BRITEVEX.Shared.Utils
{
    using dict = Dictionary<string, object>;

    public static class MvcUtils
    {
        /// <summary>
        /// Erstellt den Slider-Contaier für den Scroll-Contacier
        /// </summary>
        public static SliderContainer CreateSliderForScroll(UIFactory uiFactory, Evtero.Scene.V2.Widgets.ScrollArea scroll, Size size, IContentManager contentManager)
        {
            return CreateSliderForScroll<SliderContainer, Slider>(uiFactory, scroll, size, contentManager);
        }

        /// <summary>
        /// The generic form lets callers supply derived container and slider types; the non-generic
        /// overload uses SliderContainer and Slider themselves.
        /// </summary>
        public static TSliderContainer CreateSliderForScroll<TSliderContainer, TSlider>(UIFactory uiFactory, Evtero.Scene.V2.Widgets.ScrollArea scroll, Size size, IContentManager contentManager)
            where TSliderContainer : SliderContainer
            where TSlider : Slider
        {
            var game = scroll.Game;
            var sliderContainer = uiFactory.CreateAndInitialize<TSliderContainer>();
            sliderContainer.Size = size;
            sliderContainer.SpriteSceneObject.Size = size;
            sliderContainer.SpriteSceneObject.NormalSpriteRenderer.StretchMode = StretchMode.Stretch;

            var slider = uiFactory.CreateAndInitialize<TSlider>();
            // The slider is registered with the container through AddOwnerhip but is never added
            // as a child. Its sprite only supplies the art and size for the scroll bar built next.
            sliderContainer.AddOwnerhip(slider);

            var sprite = slider.Sprite;
            // The bar takes the dimension of the sprite's frame as it stands at this moment; a
            // later frame change does not resize it.
            var scrollBar = new FixedScrollBar(game, contentManager, sprite, Direction.Vertical)
            {
                Size = sprite.SpriteFrameSheet.FrameArray[sprite.Frame].Dimension,
                Style = Scene.ScrollBarStyle.Scrollbar
            };
            // This handler keeps the container's visibility in step with the bar from now on. The
            // assignment after VerticalBar copies the bar's starting state, so the whole slider
            // hides whenever the bar does.
            scrollBar.VisibleChanged += o =>
            {
                sliderContainer.Visible = o.Visible;
            };
            scroll.VerticalBar = scrollBar;
            sliderContainer.Visible = scrollBar.Visible;
            sliderContainer.AddChild(scrollBar);
            return sliderContainer;
        }

        public static async Task<TableView> CreateScroll<TViewItem, TModelItem>(
            AbstractModel dataModel,
            UIFactory uiFactory,
            UIElem.SceneObject scrollContainer,
            UIElem.SceneObject sliderContainer,
            IContentManager contentManager,
            Action onAdd = null,
            int columns = 1)
                where TViewItem : IDataView<TModelItem>, IScrollItem, IDisposableOwner
        {
            var viewFactory = new DataViewBindingEx();
            viewFactory.Bind<TModelItem, TViewItem>();
            viewFactory.RegisterViewFactory(uiFactory.CreateAndInitialize<TViewItem>);
            var game = scrollContainer.Game;
            var scroll = ModelViewUtils.CreateTable(game, viewFactory, scrollContainer.Size, columns);
            var slider = CreateSliderForScroll(uiFactory, scroll, sliderContainer.Size, contentManager);
            // Everything is created, given dataModel and initialized before the await; only
            // attaching the widgets to the containers waits until after it.
            scroll.DataModel = dataModel;
            scroll.Initialize();
            sliderContainer.Initialize();
            await SwitchContext.To(game);
            // The scroll container may be disposed while the await is pending. In that case the
            // slider container, the binding and the table are disposed and null is returned, so
            // callers must handle a null result.
            if (scrollContainer.IsDisposed)
            {
                sliderContainer.Dispose();
                viewFactory.Dispose();
                scroll.Dispose();
                scroll = null;
            }
            else
            {
                // Existing view children are removed first, so a repeated call replaces the
                // previous table rather than stacking a second one. onAdd runs only after a
                // successful attach.
                scrollContainer.RemoveAllChildren(Evtero.Components.ComponentRemoveMode.View);
                scrollContainer.AddChild(scroll);
                sliderContainer.AddChild(slider);
                if (onAdd != null)
                {
                    onAdd();
                }
            }

            return scroll;
        }

        /// <summary>
        /// Same setup as CreateScroll but synchronous and with no data model. There is no context
        /// switch and no disposed check, and the containers keep any children they already have.
        /// </summary>
        public static TableView CreateEmptyScroll<TViewItem, TModelItem>(
            UIFactory uiFactory,
            UIElem.SceneObject scrollContainer,
            UIElem.SceneObject sliderContainer,
            IContentManager contentManager,
            int columns = 1)
                where TViewItem : IDataView<TModelItem>, IScrollItem, IDisposableOwner
        {
            var viewFactory = new DataViewBindingEx();
            viewFactory.Bind<TModelItem, TViewItem>();
            viewFactory.RegisterViewFactory(uiFactory.CreateAndInitialize<TViewItem>);
            var game = scrollContainer.Game;
            var scroll = ModelViewUtils.CreateTable(game, viewFactory, scrollContainer.Size, columns);
            var slider = CreateSliderForScroll(uiFactory, scroll, sliderContainer.Size, contentManager);
            scroll.Initialize();
            sliderContainer.Initialize();
            scrollContainer.AddChild(scroll);
            sliderContainer.AddChild(slider);
            return scroll;
        }

        /// <summary>
        /// Like CreateEmptyScroll but without a scroll bar; the table keeps whatever
        /// ScrollBehaviour CreateTable gave it.
        /// </summary>
        public static TableView CreateGrid<TViewItem, TModelItem>(
            UIFactory uiFactory,
            UIElem.SceneObject scrollContainer,
            int columns = 1)
                where TViewItem : IDataView<TModelItem>, IScrollItem, IDisposableOwner
        {
            var viewFactory = new DataViewBindingEx();
            viewFactory.Bind<TModelItem, TViewItem>();
            viewFactory.RegisterViewFactory(uiFactory.CreateAndInitialize<TViewItem>);
            var game = scrollContainer.Game;
            var scroll = ModelViewUtils.CreateTable(game, viewFactory, scrollContainer.Size, columns);
            scroll.Initialize();
            scrollContainer.AddChild(scroll);
            return scroll;
        }

        public static TableView CreateStaticGrid<TViewItem, TModelItem>(
            UIFactory uiFactory,
            UIElem.SceneObject scrollContainer,
            int columns = 1)
                where TViewItem : IDataView<TModelItem>, IScrollItem, IDisposableOwner
        {
            var viewFactory = new DataViewBindingEx();
            viewFactory.Bind<TModelItem, TViewItem>();
            viewFactory.RegisterViewFactory(uiFactory.CreateAndInitialize<TViewItem>);
            var game = scrollContainer.Game;
            var scroll = ModelViewUtils.CreateTable(game, viewFactory, scrollContainer.Size, columns);
            // Set before Initialize, so the table is initialized with a behavior in which every
            // handler does nothing.
            scroll.ScrollBehaviour = new NoScrollBehavior();
            scroll.Initialize();
            scrollContainer.AddChild(scroll);
            return scroll;
        }

        public static Effect CreateMaskAndGlowEffect(IContentManager cm, Game game)
        {
            // The effect is created with both the multi-texture and mask interface flags, then
            // cast to IMultiTexture so its extra textures can be set. It is cast back to Effect on
            // return.
            var texEffect = (IMultiTexture)game.RenderSupport.EffectFactory.CreateEffect(MultiTexture.InterfaceMask | Mask.InterfaceMask);
            texEffect.SecondTexture = cm.Load<Texture2D>("texture mask.png");
            texEffect.ThirdTexture = cm.Load<Texture2D>("texture border glow.png");
            texEffect.SecondTextureFunction = TextureFunction.Mask;
            texEffect.ThirdTextureFunction = TextureFunction.Modulate;
            return (Effect)texEffect;
        }
    }
}
