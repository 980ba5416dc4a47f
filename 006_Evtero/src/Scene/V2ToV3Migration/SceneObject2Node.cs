/*
 * Hosts a V3 node inside a V2 SceneObject, the reverse of Node2SceneObject. Each lifecycle call
 * runs the object's own handling and then forwards it to the node. The exception is
 * deinitialization, where the node stops first so it tears down in reverse of the start order. The
 * node is disposed only on an explicit dispose, before the base release.
 */
using Evtero.Components;
using Evtero.Fsm;
using Evtero.Graphics;
using Evtero.Models;
using Evtero.Scene.V2;
using Evtero.Scene.V3;

namespace Evtero.Scene.V2ToV3Migration
{
    public class SceneObject2Node : SceneObject
    {
        public readonly AbstractNode Node;

        public SceneObject2Node(Game game, AbstractNode node)
            : base(game)
        {
            Node = node;
        }

        protected override void ProceedToChildren(Events.Event e)
        {
            base.ProceedToChildren(e);
            Node.SendEvent(e);
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            Node.Initialize();
        }

        protected override void OnDeinitialize()
        {
            Node.Deinitialize();
            base.OnDeinitialize();
        }

        public override void RestartStateMachine()
        {
            base.RestartStateMachine();
            Node.RestartStateMachine();
        }

        public override void Update(GameTime time, TransformModel transformModel, ColorCorrectionModel colorModel, AbstractModel[] customModels)
        {
            base.Update(time, transformModel, colorModel, customModels);
            // After the base update, the color model is stored in its slot of
            // ProcessedCustomModels; the node is then updated with the customModels array passed
            // in.
            ProcessedCustomModels[ColorCorrectionModel.IntType] = colorModel;
            Node.Update(time, transformModel, customModels);
        }

        protected override void DrawInOrder(GameTime time, RenderSupport renderSupport)
        {
            base.DrawInOrder(time, renderSupport);
            // The node is drawn after the object's own in-order drawing has finished.
            Node.Draw(time, renderSupport);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Node.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
