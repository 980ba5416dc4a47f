//DesigneGenerated file - do not modify

using System;
using SF.Common.UI;
using Evtero.Content;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using Evtero.Events;
using SOLMETOR.Resources.Core;
using Evtero;
using XLog;
namespace UI.Common
{
    /// <summary>
    /// Binds a free-spins popup scene with an icon slot, two text fields, a play button and a
    /// title, and exposes a model for its FreeSpinsCount value. InitializeComponents resolves the
    /// elements and routes the play button's click to PlayCommand. It then creates the nested model
    /// bound to this control before the base initialization runs. The nested model's property keeps
    /// no value of its own and forwards reads and writes under one fixed key to the base Model.
    /// </summary>
    [SceneResource("UI/Common/sceneFreeSpinsNotPlayed@.object", ScreenConstructor.UpdateUI)]
    public class FreeSpinsNotPlayed : UIControl
    {
        private SceneObject _iconPlace;
        private BitmapTextSceneObject _line0;
        private BitmapTextSceneObject _descriptionTxt;
        private Button _playBtn;
        public System.Action PlayCommand;
        private NinePatchSceneObject _titleBg;
        private BitmapTextSceneObject _titleTxt;
        private NinePatchSceneObject _btnBg;
        /// <summary>
        /// Stays null until InitializeComponents creates it, so FreeSpinsCount can be set through
        /// it only afterwards.
        /// </summary>
        public FreeSpinsNotPlayedModel DataModel;
        public FreeSpinsNotPlayed(SceneObject rootSceneObject, IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager)
        {
        }
        protected override void InitializeComponents ()
        {
            _iconPlace = _sceneObject.FindById<SceneObject>("IconPlace");
            _line0 = _sceneObject.FindById<BitmapTextSceneObject>("Line0");
            _descriptionTxt = _sceneObject.FindById<BitmapTextSceneObject>("DescriptionTxt");
            _playBtn = _sceneObject.FindById<Button>("PlayBtn");
            _playBtn.Clicked += () => { if (PlayCommand != null) PlayCommand(); };
            _titleBg = _sceneObject.FindById<NinePatchSceneObject>("TitleBg");
            _titleTxt = _sceneObject.FindById<BitmapTextSceneObject>("TitleTxt");
            // Searched inside the play button, so it must follow the _playBtn assignment.
            _btnBg = _playBtn.FindById<NinePatchSceneObject>("BtnBg");

            // Created after all lookups and before base.InitializeComponents, so DataModel is
            // already set by the time the base initialization runs.
            DataModel = new FreeSpinsNotPlayedModel(this);
            base.InitializeComponents ();
        }
        public void PlayBtn_Up()
        {
            _playBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }
        
        public class FreeSpinsNotPlayedModel : Model
        {            
            public FreeSpinsNotPlayedModel(FreeSpinsNotPlayed sceneObject) : base(sceneObject)
            {
            }
            /// <summary>
            /// Get and Set receive the same brace-wrapped key, so a value set here is read back
            /// under that key; the count travels as a string and nothing here checks that it is
            /// numeric.
            /// </summary>
            public string FreeSpinsCount
            {
                get { return Get(FreeSpinsCountKey); }
                set { Set(FreeSpinsCountKey, value); }
            }
            
            /// <summary>
            /// Static, so one key string is shared by every instance; editing its text changes the
            /// name under which the base Model holds this value.
            /// </summary>
            static private readonly string FreeSpinsCountKey ="{FreeSpinsCount}";
        }
    }
}
