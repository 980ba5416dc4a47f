/*
 * Drives a popup scene that announces an unlocked room. It follows the same pattern:
 * InitializeComponents resolves line0 under rooms and line1 under hours/timer inside content,
 * wires PlayBtn to PlayCommand and builds DataModel for roomname and hours. InitPopup stores the
 * baseline line widths and content position, which CenterContent and UpdateUpperLineWidth later
 * use to re-center the content and size the upper line after the text changes. SetIcon reparents a
 * supplied icon under the icon object without resetting its position.
 */
using System;
using Evtero;
using Evtero.Content;
using Evtero.Events;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using SF.Common.UI;
using SF.Common.Utils;
using SOLMETOR.Resources.Core;

namespace UI.Common
{
    [SceneResourceAttribute("UI/Common/sceneUnlockedNewRoom@.object")]
    public class UnlockedNewRoom : UIControl
    {
        public UnlockedNewRoomModel DataModel;
        public class UnlockedNewRoomModel : Model
        {
            static readonly string roomnameKey = "{roomname}";
            static readonly string hoursKey = "{hours}";

            public UnlockedNewRoomModel(UnlockedNewRoom sceneObject) : base(sceneObject) { }

            public string roomname { get { return Get(roomnameKey); } set { Set(roomnameKey, value); } }
            public string hours { get { return Get(hoursKey); } set { Set(hoursKey, value); } }
        }

        /// <summary>
        /// Null until assigned. The PlayBtn click handler checks it when the click happens, so a
        /// click before assignment does nothing.
        /// </summary>
        public System.Action PlayCommand;


        /// <summary>
        /// Widths captured by InitPopup and used as the zero point for CenterContent. They remain
        /// zero until InitPopup sees both parents.
        /// </summary>
        int _line0Width;
        int _line1Width;
        Vector2D _contentPosition;

        SceneObject _content;
        SceneObject _icon;
        Button _playBtn;
        CheckBox _shareChb;
        NinePatchSceneObject _titleBg;
        BitmapTextSceneObject _titleTxt;
        SceneObject _rooms;
        SceneObject _hours;
        NinePatchSceneObject _upperLine;
        BitmapTextSceneObject _levelText;
        BitmapTextSceneObject _line0;
        SceneObject _timer;
        BitmapTextSceneObject _line1;

        /// <summary>
        /// Stores the content position unconditionally and the two scaled line widths only when
        /// both lines have a parent. It has to be called before CenterContent for the offset to be
        /// measured from the original layout.
        /// </summary>
        public void InitPopup()
        {
            var line0Container = _line0.Parent;
            var line1Container = _line1.Parent;
            _contentPosition = _content.TransformModel.Position;

            if (line0Container != null && line1Container != null)
            {
                _line0Width = (int)(_line0.TextLineRenderer.TextBounds.Width * line0Container.TransformModel.Scale.X);
                _line1Width = (int)(_line1.TextLineRenderer.TextBounds.Width * line1Container.TransformModel.Scale.X);
            }
        }


        /// <summary>
        /// Fits upperLine to line0's text width scaled by its parent, capped at line0's own width.
        /// The height is kept, and with no parent the old size is written back unchanged.
        /// </summary>
        public void UpdateUpperLineWidth()
        {
            var size = _upperLine.Size;
            var line0Container = _line0.Parent;
            if (line0Container != null)
                size.Width = Math.Min((int)(_line0.TextLineRenderer.TextBounds.Width * line0Container.TransformModel.Scale.X), _line0.Size.Width);

            _upperLine.Size = size;
        }

        /// <summary>
        /// For example, with a baseline of line0 120 and line1 60, and new widths of 100 and 90,
        /// the offset is (-20 - 30) &gt;&gt; 1 = -25, so content moves 25 units left of its saved X
        /// while Y stays at the saved value.
        /// </summary>
        public void CenterContent()
        {
            var line0Container = _line0.Parent;
            var line1Container = _line1.Parent;
            if (line0Container != null && line1Container != null)
            {
                var newLine0Width = (int)(_line0.TextLineRenderer.TextBounds.Width * line0Container.TransformModel.Scale.X);
                var newLine1Width = (int)(_line1.TextLineRenderer.TextBounds.Width * line1Container.TransformModel.Scale.X);

                var offset = (newLine0Width - _line0Width - (newLine1Width - _line1Width)) >> 1;
                _content.TransformModel.Position = new Vector2D(_contentPosition.X + offset, _contentPosition.Y);
            }
        }



        /// <summary>
        /// The icon keeps whatever position value it already had when it is moved under the icon
        /// object.
        /// </summary>
        public void SetIcon(SceneObject roomIcon)
        {
            _icon.AddChild(roomIcon.ExtractedFromParent());
        }

        /// <summary>
        /// Mirrors the share checkbox's Down flag in both directions.
        /// </summary>
        public bool IsSharingSelected
        {
            get { return _shareChb.Down; }
            set { _shareChb.Down = value; }
        }

        public UnlockedNewRoom(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager)
        {
            
        }
        
        protected override void InitializeComponents()
        {
            _content = _sceneObject.FindById<SceneObject>("content");
            _icon = _sceneObject.FindById<SceneObject>("icon");
            _playBtn = _sceneObject.FindById<Button>("PlayBtn");
            _playBtn.Clicked += () => { if (PlayCommand != null) PlayCommand(); };
            _shareChb = _sceneObject.FindById<CheckBox>("ShareChb");
            _titleBg = _sceneObject.FindById<NinePatchSceneObject>("TitleBg");
            _titleTxt = _sceneObject.FindById<BitmapTextSceneObject>("TitleTxt");
            _rooms = _content.FindById<SceneObject>("rooms");
            _hours = _content.FindById<SceneObject>("hours");
            _upperLine = _content.FindById<NinePatchSceneObject>("upperLine");
            // LevelText is found inside ShareChb, which is assigned a few lines earlier. In the
            // same way, line0 depends on rooms, and line1 depends on timer, which depends on
            // hours.
            _levelText = _shareChb.FindById<BitmapTextSceneObject>("LevelText");
            _line0 = _rooms.FindById<BitmapTextSceneObject>("line0");
            _timer = _hours.FindById<SceneObject>("timer");
            _line1 = _timer.FindById<BitmapTextSceneObject>("line1");
            DataModel = new UnlockedNewRoomModel(this);
            base.InitializeComponents();
        }
        
        public void PlayBtn_Up()
        {
            _playBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }

        public void ShareChb_Hide()
        {
            _shareChb.StateMachine.SendEvent(new ParamEvent<string>("hide"));
        }

        public void ShareChb_Up()
        {
            _shareChb.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }

        public void ShareChb_Dis()
        {
            _shareChb.StateMachine.SendEvent(new ParamEvent<string>("dis"));
        }
    }
}
