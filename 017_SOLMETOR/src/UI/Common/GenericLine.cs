//DesigneGenerated file - do not modify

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
    /// Binds a single text line inside a Mode container and lets callers switch that container
    /// between white, green and red states through its state machine. The line is found inside the
    /// Mode object, so the container lookup must run first. Its text value is read and written
    /// through a nested model under a fixed key.
    /// </summary>
    [SceneResource("UI/Common/sceneGenericLine.object", ScreenConstructor.UpdateUI)]
    public class GenericLine : UIControl
    {
        private SceneObject _mode;
        private BitmapTextSceneObject _line;
        public GenericLineModel DataModel;
        public GenericLine(SceneObject rootSceneObject, IHierarchicContentManager contentManager) : base(rootSceneObject, contentManager)
        {
        }
        protected override void InitializeComponents ()
        {
            _mode = _sceneObject.FindById<SceneObject>("Mode");
            _line = _mode.FindById<BitmapTextSceneObject>("Line");

            // DataModel stays null until this runs, after both lookups and before the base
            // initialization.
            DataModel = new GenericLineModel(this);
            base.InitializeComponents ();
        }
        /// <summary>
        /// Each colour method sends just its event name, white, green or red, to the container's
        /// state machine and touches no text field.
        /// </summary>
        public void Mode_White()
        {
            _mode.StateMachine.SendEvent(new ParamEvent<string>("white"));
        }
        public void Mode_Green()
        {
            _mode.StateMachine.SendEvent(new ParamEvent<string>("green"));
        }
        public void Mode_Red()
        {
            _mode.StateMachine.SendEvent(new ParamEvent<string>("red"));
        }
        
        public class GenericLineModel : Model
        {            
            public GenericLineModel(GenericLine sceneObject) : base(sceneObject)
            {
            }
            /// <summary>
            /// Line forwards to the base Model's Get and Set with LineKey and holds no value
            /// itself.
            /// </summary>
            public string Line
            {
                get { return Get(LineKey); }
                set { Set(LineKey, value); }
            }
            
            static private readonly string LineKey ="{Line}";
        }
    }
}
