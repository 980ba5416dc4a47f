/*
 * Shared holder for the machine's runtime objects; slot components read and fill its public fields
 * in turn. ReelConfigComponent stores ReelConfig. ReelEngineComponent then reads ReelConfig
 * together with the icon render objects, icon model and enumerator to build ReelEngine. So
 * components that fill a field must run before the ones that read it. Nothing here checks or
 * defaults a field, so any field that has not been filled stays null.
 */
using Evtero.Scene.V2;
using ReelsEngine;
using ReelsEngine.BaseGame;
using ReelsEngine.BaseGame.Config;
using ReelsEngine.BaseGame.StateMachine;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Machines.Slots.Components.Infra;
using BRITEVEX.Machines.UI;
using BRITEVEX.Shared.Panels;
using UI.Common;

namespace SOLMETOR.Areas.Machine.Components.Infra
{
    public class GameEnvironment
    {
		public ReelEngine ReelEngine;
		public SceneObject RootScene;
		public SceneObject Icons;
		public SceneObject Sounds;

	    public IIconEnumerator IconEnumerator;
        public IReelsConfig ReelConfig;

        public ReelsEngine.ReelsSceneObjects.IReelsIconsObject IconRenderObject;
        public ReelsEngine.ReelsSceneObjects.IReelsIconsObject AnimIconRenderObject;
        public IIconModel IconModel;

        public ReelsEngine.ReelsSceneObjects.IReelsLinesObject LineRenderObject;
        public ReelsEngine.Lines.ILineModel LineModel;

        public IReelAnimationActivator AnticipatorActivator;
        public IReelAnimationActivator WildActivator;
        public IReelSoundModel RegularSpinSoundModel;
        public IReelSoundModel FreeSpinSoundModel;
        public IReelAnimationActivator FeatureActivator;

	    public IGameConfig GameConfig;

        AbstractActionPlanBuilder _actionPlanBuilder;
        /// <summary>
        /// The getter is private, so outside code can read the builder only through
        /// GetActionPlanBuilder.
        /// </summary>
        public AbstractActionPlanBuilder ActionPlanBuilder { private get { return _actionPlanBuilder; } set { _actionPlanBuilder = value; } }

        public T GetActionPlanBuilder<T>() where T : AbstractActionPlanBuilder
        {
            // The as cast gives null instead of throwing when no builder is set or the builder is
            // not a T.
            return ActionPlanBuilder as T;
        }

        public TickableObject TickableObject; 
        public GameStateMachine<SpinResponseEx> GameStateMachine;
        public SlotStateProvider SlotState;
        public SceneObject RootSceneOwner { get; set; }
        public FreeSpinIndicator FreeSpinIndicator;
        public BottomPanel BottomPanel;
        public RoomSelector RoomSelector;
    }
}
