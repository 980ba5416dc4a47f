/*
 * Defines two information popups that need only a working close button, plus two thin wrappers
 * around scroll-bar scene objects that expose their sprites. The popups bind their child objects
 * by id in InitializeComponents. That binding must be done before their constructors pass
 * _closeBtn to HandleCloseButton.
 */
namespace BRITEVEX.Shared.Gifts.View
{
    using System.Collections.Generic;
    using System.Linq;

    using Evtero;
    using Evtero.Content;
    using Evtero.Scene.V2;
    using Evtero.Scene.V2.Widgets;

    using SF.Common.UI;

    [SceneResource("Popups/sceneAddFriendsPopup@.object")]
    public class AddFriendsPopup : Popup<Unit>
    {
        private Button _closeBtn;
        /// <summary>
        /// Keeps every object with id Line1Txt as a collection. The popup sets no text on them.
        /// </summary>
        private IReadOnlyCollection<TextRendererSceneObject> _line1Txt;

        public AddFriendsPopup(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager)
        {
            HandleCloseButton(_closeBtn);
        }

        protected override void InitializeComponents()
        {
            _closeBtn = _sceneObject.FindById<Button>("CloseBtn");
            _line1Txt = _sceneObject.FindAllById<TextRendererSceneObject>("Line1Txt");

            base.InitializeComponents();
        }
    }

    [SceneResource("Popups/sceneAllGiftsSentPopup@.object")]
    public class AlreadySentPopup : Popup<Unit>
    {
        private TextRendererSceneObject _line1Txt;
        private TextRendererSceneObject _line2Txt;
        private TextRendererSceneObject _titleText;
        private Button _closeBtn;
        public AlreadySentPopup(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager)
        {
            HandleCloseButton(_closeBtn);
        }

        protected override void InitializeComponents()
        {
            _line1Txt = _sceneObject.FindById<TextRendererSceneObject>("Line1Txt");
            _line2Txt = _sceneObject.FindById<TextRendererSceneObject>("Line2Txt");
            _titleText = _sceneObject.FindById<TextRendererSceneObject>("TitleText");
            _closeBtn = _sceneObject.FindById<Button>("CloseBtn");
            base.InitializeComponents();
        }
    }

    [SceneResource("Popups/sceneScrollBarSlider.object")]
    public class Slider : UIControl
    {
        public Slider(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager)
        {
        }

        /// <summary>
        /// Searches the slider scene each time this is read and takes the first SpriteSceneObject
        /// found. It casts that object to SpriteRendererSceneObject, so First throws when there is
        /// no match and the cast throws when the match is a different subtype.
        /// </summary>
        public Evtero.Renderers.AbstractSpriteRenderer Sprite
        {
            get { return ((SpriteRendererSceneObject)_sceneObject.FindByType<SpriteSceneObject>().First()).SpriteRenderer; }
        }
    }

    [SceneResource("Popups/sceneScrollBarBg.object")]
    public class SliderContainer : UIControl
    {
        public SliderContainer(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager)
        {
        }

        /// <summary>
        /// Casts the root scene object itself. The root of this scene resource must therefore be a
        /// SpriteSceneObject, or reading this property throws InvalidCastException.
        /// </summary>
        public SpriteSceneObject SpriteSceneObject
        {
            get { return (SpriteSceneObject)_sceneObject; }
        }
    }
}
