/*
 * Exposes a V2 SceneObject through INodeWrapper, where every object has a frame pulse and a state
 * machine. WrapperBuilder picks NodeWrapper or SceneObjectWrapper from a component's runtime type,
 * so callers can handle V2 and V3 objects through one interface.
 */
using Evtero.Fsm;
using Evtero.Models;
using Evtero.Scene.V2;
using Evtero.Utils;

namespace Evtero.Scene.V2ToV3Migration
{
    public class SceneObjectWrapper : INodeWrapper
    {
        private readonly SceneObject _sceneObject;

        public SceneObjectWrapper(SceneObject sceneObject)
        {
            _sceneObject = sceneObject;
        }

        public TransformModel TransformModel
        {
            get
            {
                return _sceneObject.TransformModel;
            }
        }

        public bool HasFramePulse
        {
            get
            {
                // Constant, because every SceneObject has a FramePulse member, unlike V3 nodes
                // where only ControlNode does.
                return true;
            }
        }

        public IFramePulse FramePulse
        {
            get
            {
                return _sceneObject.FramePulse;
            }
        }

        public bool HasState
        {
            get
            {
                // Constant even when no state machine has been built for the object; State may
                // still be null.
                return true;
            }
        }

        public BaseState State
        {
            get
            {
                return _sceneObject.StateMachine;
            }
        }

        public Rectangle BoundingRect
        {
            get
            {
                return _sceneObject.BoundingRect;
            }
        }
    }

    public static class WrapperBuilder
    {
        /// <summary>
        /// The component is tested as an AbstractNode first, then as a SceneObject. A null
        /// component, or one of neither type, returns null.
        /// </summary>
        public static INodeWrapper BuildWrapper(Components.GameComponent component)
        {
            var node = component as V3.AbstractNode;
            if (node != null)
            {
                return new NodeWrapper(node);
            }
            var so = component as SceneObject;
            if (so != null)
            {
                return new SceneObjectWrapper(so);
            }
            return null;
        }
    }
}
