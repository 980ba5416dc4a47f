/*
 * Exposes a V3 node through INodeWrapper. Transform and bounds come from any node. The frame pulse
 * and state machine exist only when the node is a ControlNode, which the Has* flags report.
 */
using Evtero.Fsm;
using Evtero.Models;
using Evtero.Scene.V3;
using Evtero.Utils;

namespace Evtero.Scene.V2ToV3Migration
{
    public class NodeWrapper : INodeWrapper
    {
        private readonly AbstractNode _node;

        public NodeWrapper(AbstractNode node)
        {
            _node = node;
        }

        public TransformModel TransformModel
        {
            get
            {
                return _node.TransformModel;
            }
        }

        public bool HasFramePulse
        {
            get
            {
                return _node is ControlNode;
            }
        }

        public IFramePulse FramePulse
        {
            get
            {
                // The cast throws for any node that is not a ControlNode, so check HasFramePulse
                // first.
                return ((ControlNode)_node).FramePulse;
            }
        }

        public bool HasState
        {
            get
            {
                return _node is ControlNode;
            }
        }

        public BaseState State
        {
            get
            {
                // The cast throws for any node that is not a ControlNode, so check HasState first.
                return ((ControlNode)_node).StateMachine;
            }
        }

        public Rectangle BoundingRect
        {
            get
            {
                return _node.BoundingRect;
            }
        }
    }
}
