/*
 * Loads the reels-area scene for the screen's aspect ratio and keeps it attached to the root scene
 * while the component lives. The aspect is read once in the constructor. Load asks the resource
 * builder for the matching file, OnInitialize fetches it and adds it to the root, and OnDispose
 * removes it.
 */
using SOLMETOR.Controllers.Machine;
using Evtero;
using Evtero.Components;
using Evtero.Scene.V2;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Resources;

namespace SOLMETOR.Areas.Machine.Components
{
    public sealed class CreateSlotComponent : SlotComponentBase
    {
        private readonly MachineScreenController _machineScreenController;
        private readonly string _aspect;
        private SceneObject _so;
        /// <summary>
        /// {0} is the aspect string. For example, an aspect A gives "sceneReelsAreaA.object".
        /// </summary>
        public const string SceneReelsAreaFormat = "sceneReelsArea{0}.object";

        public CreateSlotComponent(MachineScreenController machineScreenController)
        {
            _machineScreenController = machineScreenController;
            _aspect = _machineScreenController.GetAspectRatio();
        }

        public override void Load(IResourceBuilder resourceBuilder)
        {
            // The name built here must match the one built in OnInitialize, so both use _aspect
            // and the same format.
            var toRequest = string.Format(SceneReelsAreaFormat, _aspect);
            resourceBuilder.Build<SceneObject>(toRequest);
        }

        protected override void OnInitialize()
        {
            var toGet = string.Format(SceneReelsAreaFormat, _aspect);
            _so = ResourceManager.Get<SceneObject>(toGet);
            GameEnvironment.RootScene.AddChild(_so);
        }

        protected override void OnDispose()
        {
            // The scene is removed in DisposeComponent mode before the base disposal runs.
            GameEnvironment.RootScene.RemoveChild(_so, ComponentRemoveMode.DisposeComponent);
            base.OnDispose();
        }
    }
}
