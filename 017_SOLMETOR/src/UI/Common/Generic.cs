/*
 * Builds a generic popup whose title, text lines and buttons are supplied at run time. WithData
 * takes the close action and the content from a GenericPopupConstructionParemeterInfo and passes
 * them to SetData. SetData destroys the previous lines and buttons and stacks up to five new
 * lines, centred vertically in the text container. It then moves the Top and Bottom decorators to
 * frame those lines and lays out up to three buttons, centred horizontally with a gap between
 * them. InitializeComponents must run first, because SetData works on the children it finds.
 */
using SOLMETOR.Resources.Core;
using SOLMETOR.Areas.Generic;
using Evtero;
using Evtero.Components;
using Evtero.Content;
using Evtero.Events;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common;
using SF.Common.UI;
using System;
using System.Collections.Generic;
using System.Linq;

namespace UI.Common
{
    [SceneResource("UI/Common/sceneGeneric@.object", ScreenConstructor.UI)]
    public class Generic : UIControl
    {
        /// <summary>
        /// Lines or buttons beyond these counts are dropped without notice by SetData.
        /// </summary>
        private const int MaxLinesCount = 5;
        private const int MaxButtonsCount = 3;
        /// <summary>
        /// Gap between buttons as a percentage of the button container's width; a 1000-wide
        /// container gives a gap of 30.
        /// </summary>
        private const float ButtonOffsetPercent = 3.0f;

        private Button _closeBtn;
        public Action CloseCommand;

        private NinePatchSceneObject _titleBg;

        private SceneObject _textContainer;

        private SceneObject _btnContainer;

        private BitmapTextSceneObject _title;

        private SceneObject _bottom;

        private SceneObject _top;

        private SpriteSceneObject _img1;

        private SpriteSceneObject _img0;

        public class GenericModel : Model
        {
            private static readonly string TitleKey = "{Title}";
            public string Title
            {
                get { return Get(TitleKey); }
                set { Set(TitleKey, value); }
            }
            public GenericModel(Generic sceneObject) : base(sceneObject)
            {
            }
        }

        public GenericModel DataModel;

        /// <summary>
        /// Only GenericLine children are destroyed, so the Top and Bottom decorators, which also
        /// live in the text container, survive; the button container is cleared whole.
        /// </summary>
        private void SetData(string title, IEnumerable<SceneObject> lines, IEnumerable<SceneObject> buttons, bool isCloseButtonVisible = true, bool isDecoratorsVisible = true)
        {
            foreach (var removedLine in _textContainer.FindByType<GenericLine>())
            {
                _textContainer.RemoveChild(removedLine, ComponentRemoveMode.Destroy);
            }
            _btnContainer.RemoveAllChildren(ComponentRemoveMode.Destroy);
            _title.Text = title;

            var linesCell = lines.ToList().Take(MaxLinesCount).ToList();
            var allLinesSize = linesCell.Sum(line => line.Size.Height);
            var lineY = (_textContainer.Size.Height - allLinesSize) / 2;
            var posY = lineY;
            foreach (var line in linesCell)
            {
                line.TransformModel.Position += new Vector2D(0f, posY);
                _textContainer.AddChild(line);//to link components
                posY += line.Size.Height;
            }

            // Top ends its height above lineY, where the first line starts, and Bottom starts at
            // posY, where the last line ends; each adds its origin's Y. When decorators are
            // hidden, their positions are left unchanged.
            if (isDecoratorsVisible)
            {
                _top.TransformModel.Position =
                    new Vector2D(
                        _top.TransformModel.Position.X,
                        lineY - _top.Size.Height + _top.TransformModel.Origin.Y);

                _bottom.TransformModel.Position =
                    new Vector2D(
                        _bottom.TransformModel.Position.X,
                        posY + _bottom.TransformModel.Origin.Y);
            }
            _top.Visible = isDecoratorsVisible;
            _bottom.Visible = isDecoratorsVisible;

            _closeBtn.Visible = isCloseButtonVisible;

            // Example: a 1000-wide container with two 200-wide buttons gives a gap of 30, a total
            // of 430 and a start of 285, so the buttons move right by 285 and 515. The gap is
            // added only between buttons, so a single button is centred exactly and an empty list
            // adds none.
            var buttonsCell = buttons.ToList().Take(MaxButtonsCount).ToList();
            float allButtonsSize = buttonsCell.Sum(btn => btn.Size.Width);
            var buttonOffset = _btnContainer.Size.Width * ButtonOffsetPercent / 100;
            if (buttonsCell.Count > 0)
            {
                allButtonsSize += buttonOffset * (buttonsCell.Count - 1);
            }
            var buttonX = (_btnContainer.Size.Width - allButtonsSize) / 2;
            foreach (var button in buttonsCell)
            {
                button.TransformModel.Position += new Vector2D(buttonX, 0f);
                _btnContainer.AddChild(button);//to link components
                buttonX += button.Size.Width + buttonOffset;
            }
        }

        /// <summary>
        /// Returns this so the call can be chained after construction; the close button then runs
        /// the parameters' DefaultResultCommand.
        /// </summary>
        public Generic WithData(GenericPopupConstructionParemeterInfo constructionParemeterInfo)
        {
            CloseCommand = constructionParemeterInfo.DefaultResultCommand;
            this.SetData(constructionParemeterInfo.Title, constructionParemeterInfo.Lines, constructionParemeterInfo.Buttons,
                constructionParemeterInfo.IsCloseButtonVisible, constructionParemeterInfo.IsDecoratorVisible);

            return this;
        }

        public Generic(SceneObject rootSceneObject, IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager)
        {
        }

        protected override void InitializeComponents()
        {
            _closeBtn = _sceneObject.FindById<Button>("CloseBtn");
            // The delegate is read on each click, so a null CloseCommand makes the click do
            // nothing.
            _closeBtn.Clicked += () =>
            {
                if (CloseCommand != null)
                    CloseCommand();
            };

            _titleBg = _sceneObject.FindById<NinePatchSceneObject>("TitleBg");

            _textContainer = _sceneObject.FindById<SceneObject>("TextContainer");

            _btnContainer = _sceneObject.FindById<SceneObject>("BtnContainer");

            _title = _sceneObject.FindById<BitmapTextSceneObject>("Title");

            // Top and Bottom are looked up inside the text container, and the two images inside
            // them, so these lookups rely on that nesting in the scene.
            _bottom = _textContainer.FindById<SceneObject>("Bottom");

            _top = _textContainer.FindById<SceneObject>("Top");

            _img1 = _bottom.FindById<SpriteSceneObject>("img1");

            _img0 = _top.FindById<SpriteSceneObject>("img0");

            DataModel = new GenericModel(this);

            base.InitializeComponents();
        }

        #region CloseBtn Versions: dis, up

        public void CloseBtn_Up() { _closeBtn.StateMachine.SendEvent(new ParamEvent<string>("up")); }
        public void CloseBtn_Dis() { _closeBtn.StateMachine.SendEvent(new ParamEvent<string>("dis")); }

        #endregion
    }
}
