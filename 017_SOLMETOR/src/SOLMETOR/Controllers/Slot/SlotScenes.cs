/*
 * Plain holder of four public, mutable SceneObject fields, with no logic of its own.
 */
using Evtero.Scene.V2;
using BRITEVEX.Machines;

namespace SOLMETOR.Controllers.Slot
{
    public class SlotScenes
    {
        public SceneObject ReelSceneContainer;
        public SceneObject ReelScene;
        public SceneObject BottomPanelScene;
        public SceneObject PopupsScene;
    }
}
