/*
 * Hosts a V2 SceneObject inside a V3 container node and relays each lifecycle call to it alongside
 * the node's own handling. Events, restarts, updates and draws run the base first and then the
 * hosted object. Initialization and deinitialization are mirrored: the object starts after the
 * node and stops before it. Update converts the V3 custom-model array into the V2 call shape,
 * including a separate color correction argument.
 */
using Evtero.Components;
using Evtero.Fsm;
using Evtero.Graphics;
using Evtero.Models;
using Evtero.Resource.Scene.V3;
using Evtero.Scene.Builders;
using Evtero.Scene.V2;
using Evtero.Scene.V3;
using Evtero.Utils;

namespace Evtero.Scene.V2ToV3Migration
{
    public class Node2SceneObject : ContainerNode
    {
        public readonly SceneObject SceneObject;

        /// <summary>
        /// Sized to the registered model count so CopyFrom can fill every slot; it is reused each
        /// frame instead of passing the caller's array on.
        /// </summary>
        private readonly AbstractModel[] _customModels;

        public Node2SceneObject(Game game, SceneObject sceneObject)
            : base(game, 0)
        {
            _customModels = new AbstractModel[ModelsRegistrator.DefaultModelsRegistrator.ModelsCount];
            SceneObject = sceneObject;
        }

        protected override void ProceedToChildren(Events.Event e)
        {
            base.ProceedToChildren(e);
            SceneObject.SendEvent(e);
        }

        public override void RestartStateMachine()
        {
            base.RestartStateMachine();
            SceneObject.RestartStateMachine();
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            SceneObject.Initialize();
        }

        /// <summary>
        /// Deinitializes the hosted object before the node, the reverse of OnInitialize.
        /// </summary>
        protected override void OnDeinitialize()
        {
            SceneObject.Deinitialize();
            base.OnDeinitialize();
        }

        public override void Update(GameTime time, TransformModel transformModel, AbstractModel[] customModels)
        {
            base.Update(time, transformModel, customModels);
            // The color correction slot may be empty; Identity is used in that case, so the object
            // always receives a model.
            var colorCorrectionModel = (ColorCorrectionModel)customModels[ColorCorrectionModel.IntType] ??
                ColorCorrectionModel.Identity;
            _customModels.CopyFrom(customModels);
            SceneObject.Update(time, transformModel, colorCorrectionModel, _customModels);
        }

        public override void Draw(GameTime time, RenderSupport renderSupport)
        {
            base.Draw(time, renderSupport);
            SceneObject.Draw(time, renderSupport);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                SceneObject.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
