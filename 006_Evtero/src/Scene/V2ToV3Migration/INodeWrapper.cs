/*
 * Read-only view of a node's transform model, frame pulse, state and bounding rectangle.
 * HasFramePulse and HasState flag the frame pulse and the state respectively.
 */
using Evtero.Fsm;
using Evtero.Models;

namespace Evtero.Scene.V2ToV3Migration
{
	public interface INodeWrapper
	{
        TransformModel TransformModel { get; }
        bool HasFramePulse { get; }
        IFramePulse FramePulse { get; }
		bool HasState { get; }
		BaseState State { get; }
        Rectangle BoundingRect { get; }
	}
}
