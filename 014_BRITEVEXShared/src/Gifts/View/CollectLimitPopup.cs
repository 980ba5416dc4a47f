/*
 * Shows a limit popup whose Content state machine selects one of three layouts: try again
 * tomorrow, collect now, or send limit. Each fluent method sends the matching event to Content and
 * returns the popup for chaining. CollectAllLimit also writes the count line and relabels the main
 * button. In every layout, both the main button and the close button close the popup without a
 * result value.
 */
namespace BRITEVEX.Shared.Gifts.View
{
    using Evtero;
    using Evtero.Content;
    using Evtero.Events;
    using Evtero.Ext;
    using Evtero.Scene.V2;
    using Evtero.Scene.V2.Widgets;

    using SF.Common.UI;

    [SceneResource("Popups/Gift/sceneCollectAll@.object")]
    public class CollectLimitPopup : Popup<Unit>
    {
        private SceneObject _content;
        private Button _closeBtn;
        private Button _mainBtn;
        private TextRendererSceneObject _titleText;
        private MultilineTextRendererSceneObject _line2Txt;
        private MultilineTextRendererSceneObject _line1Txt;
        private TextRendererSceneObject _btnName;

        public CollectLimitPopup(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager)
        {
            HandleCloseButton(_closeBtn);
            _mainBtn.Clicked += () => DoClose(Unit.Nothing);
            // CollectAllLimit replaces this label with COLLECT, and no other method sets it back
            // to OK.
            _btnName.Text = "OK";
        }

        public CollectLimitPopup CollectLimit()
        {
            Content_ShowTryAgainTomorrow();
            return this;
        }

        /// <summary>
        /// The count goes into the second line, and the text breaks across two lines after the word
        /// and.
        /// </summary>
        public CollectLimitPopup CollectAllLimit(long count)
        {
            Content_ShowCollect();
            _line2Txt.Text = string.Format(
                "Collect {0} now and\r\ncome back tomorrow for more",
                count.ToCommaSeparatedString());
            _btnName.Text = "COLLECT";
            return this;
        }

        public CollectLimitPopup SendLimit()
        {
            Content_ShowSendLimit();
            return this;
        }

        /// <summary>
        /// These three methods only raise a named event on the Content state machine, so each event
        /// string must match a state that Content defines; no text changes here.
        /// </summary>
        public void Content_ShowSendLimit()
        {
            _content.StateMachine.SendEvent(new ParamEvent<string>("ShowSendLimit"));
        }

        public void Content_ShowCollect()
        {
            _content.StateMachine.SendEvent(new ParamEvent<string>("ShowCollect"));
        }

        public void Content_ShowTryAgainTomorrow()
        {
            _content.StateMachine.SendEvent(new ParamEvent<string>("ShowTryAgainTomorrow"));
        }

        protected override void InitializeComponents()
        {
            _content = _sceneObject.FindById<SceneObject>("Content");
            _closeBtn = _sceneObject.FindById<Button>("CloseBtn");
            // The main button and the texts are looked up under Content instead of the root, so
            // only that subtree is searched.
            _mainBtn = _content.FindById<Button>("MainBtn");
            _titleText = _content.FindById<TextRendererSceneObject>("TitleText");
            _line2Txt = _content.FindById<MultilineTextRendererSceneObject>("Line2Txt");
            _line1Txt = _content.FindById<MultilineTextRendererSceneObject>("Line1Txt");
            _btnName = _mainBtn.FindById<TextRendererSceneObject>("BtnName");

            base.InitializeComponents();
        }
    }
}
