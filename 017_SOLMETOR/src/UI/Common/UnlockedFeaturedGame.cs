/*
 * Drives a popup scene that announces an unlocked game. InitializeComponents resolves a nested
 * hierarchy (line0 inside slotMachine inside content, line1 inside timer inside hours, and
 * LevelText inside the share checkbox), wires PlayBtn to PlayCommand and creates DataModel for
 * SlotName and hours. InitPopup records the scaled widths of the two text lines and the content
 * position as a baseline. After the text changes, CenterContent shifts the content horizontally
 * from that baseline and UpdateUpperLineWidth fits the upper line to line0. So InitPopup must run
 * before CenterContent, and both depend on InitializeComponents having assigned the fields.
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
    [SceneResourceAttribute("UI/Common/sceneUnlockedFeaturedGame@.object")]
    public class UnlockedFeaturedGame : UIControl
    {
        public UnlockedFeaturedGameModel DataModel;
        public class UnlockedFeaturedGameModel : Model
        {
            static readonly string SlotNameKey = "{SlotName}";
            static readonly string hoursKey = "{hours}";

            public UnlockedFeaturedGameModel(UnlockedFeaturedGame sceneObject) : base(sceneObject) { }

            public string SlotName { get { return Get(SlotNameKey); } set { Set(SlotNameKey, value); } }
            public string hours { get { return Get(hoursKey); } set { Set(hoursKey, value); } }
        }


        /// <summary>
        /// Baseline widths recorded by InitPopup. They stay zero until InitPopup runs while both
        /// text lines have parents.
        /// </summary>
        int _line0Width;
        int _line1Width;
        /// <summary>
        /// Captured by InitPopup. CenterContent always offsets from this saved value rather than
        /// from the current position, so repeated calls do not pile up.
        /// </summary>
        Vector2D _contentPosition;

        SceneObject _gameContainer;
        CheckBox _shareChb;
        Button _playBtn;
        SceneObject _content;
        NinePatchSceneObject _titleBg;
        BitmapTextSceneObject _titleTxt;
        BitmapTextSceneObject _levelText;
        SceneObject _slotMachine;
        SceneObject _hours;
        NinePatchSceneObject _upperLine;
        BitmapTextSceneObject _line0;
        SceneObject _timer;
        BitmapTextSceneObject _line1;

        /// <summary>
        /// The content position is saved even when a parent is missing, but the widths are only
        /// refreshed when both lines have a parent.
        /// </summary>
        public void InitPopup()
        {
            var line0Container = _line0.Parent;
            var line1Container = _line1.Parent;
            _contentPosition = _content.TransformModel.Position;

            if (line0Container != null && line1Container != null)
            {
                // The width is the text bounds width times the parent's X scale, truncated by the
                // int cast. For example, bounds of 101.7 at scale 0.5 give 50.
                _line0Width = (int)(_line0.TextLineRenderer.TextBounds.Width * line0Container.TransformModel.Scale.X);
                _line1Width = (int)(_line1.TextLineRenderer.TextBounds.Width * line1Container.TransformModel.Scale.X);
            }
        }


        /// <summary>
        /// The icon's position is zeroed first, so it does not carry its old position into the
        /// container.
        /// </summary>
        public void SetIcon(SceneObject gameIcon)
        {
            // reset pos
            gameIcon.TransformModel.Position = Vector2D.Zero;

            _gameContainer.AddChild(gameIcon.ExtractedFromParent());
        }


        /// <summary>
        /// Sets the upper line's width to line0's scaled text width, capped at line0's own
        /// Size.Width, and leaves the height as it was. For example, text 300 wide at scale 0.8
        /// gives 240, which is capped to 200 if line0 is 200 wide. With no parent, the size is
        /// assigned back unchanged.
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
        /// Shifts content by half of (line0's growth minus line1's growth) from the baseline. For
        /// example, with a baseline of line0 100 and line1 80, and new widths of 140 and 90, the
        /// offset is (40 - 10) &gt;&gt; 1 = 15. If either parent is missing, nothing moves.
        /// </summary>
        public void CenterContent()
        {
            var line0Container = _line0.Parent;
            var line1Container = _line1.Parent;
            if (line0Container != null && line1Container != null)
            {
                var newLine0Width = (int)(_line0.TextLineRenderer.TextBounds.Width * line0Container.TransformModel.Scale.X);
                var newLine1Width = (int)(_line1.TextLineRenderer.TextBounds.Width * line1Container.TransformModel.Scale.X);

                // Halving by shift rounds toward negative infinity on odd negative values, so -5
                // gives -3.
                var offset = (newLine0Width - _line0Width - (newLine1Width - _line1Width)) >> 1;
                _content.TransformModel.Position = new Vector2D(_contentPosition.X + offset, _contentPosition.Y);
            }
        }

        /// <summary>
        /// Reads and writes the share checkbox's Down flag directly.
        /// </summary>
        public bool IsSharingSelected
        {
            get { return _shareChb.Down; }
            set { _shareChb.Down = value; }
        }

        public System.Action PlayCommand;

        public UnlockedFeaturedGame(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager)
        {
            
        }
        
        protected override void InitializeComponents()
        {
            _gameContainer = _sceneObject.FindById<SceneObject>("GameContainer");
            _shareChb = _sceneObject.FindById<CheckBox>("ShareChb");
            _playBtn = _sceneObject.FindById<Button>("PlayBtn");
            _playBtn.Clicked += () => { if (PlayCommand != null) PlayCommand(); };
            _content = _sceneObject.FindById<SceneObject>("content");
            _titleBg = _sceneObject.FindById<NinePatchSceneObject>("TitleBg");
            _titleTxt = _sceneObject.FindById<BitmapTextSceneObject>("TitleTxt");
            // LevelText is searched inside the share checkbox, so _shareChb must already be
            // assigned. In the same way, line0 needs slotMachine, and line1 needs timer, which
            // needs hours.
            _levelText = _shareChb.FindById<BitmapTextSceneObject>("LevelText");
            _slotMachine = _content.FindById<SceneObject>("slotMachine");
            _hours = _content.FindById<SceneObject>("hours");
            _upperLine = _content.FindById<NinePatchSceneObject>("upperLine");
            _line0 = _slotMachine.FindById<BitmapTextSceneObject>("line0");
            _timer = _hours.FindById<SceneObject>("timer");
            _line1 = _timer.FindById<BitmapTextSceneObject>("line1");
            DataModel = new UnlockedFeaturedGameModel(this);
            base.InitializeComponents();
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

        public void PlayBtn_Up()
        {
            _playBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }
    }
}
