/*
 * Builder for a node with six result dependencies, added together by the root builder's six-type
 * DependsOn. It accepts Identity and an action Result, which casts argument slots 0 to 5 in
 * type-parameter order and registers a plain TaskNode.
 */
using System;

namespace Core.Utils.TasksGraph
{
    public struct TaskNodeBuilder<TDependence1, TDependence2, TDependence3, TDependence4, TDependence5, TDependence6>
    {
        private readonly TaskNodeData _nodeData;

        public TaskNodeBuilder(TaskNodeData nodeData) : this()
        {
            _nodeData = nodeData;
        }

        public TaskNodeBuilder<TDependence1, TDependence2, TDependence3, TDependence4, TDependence5, TDependence6> Identity(string identity)
        {
            _nodeData.Identity = identity;
            return this;
        }

        /// <summary>
        /// Slot 5 holds the value of the parent keyed by TDependence6's full name.
        /// </summary>
        public void Result(Action<TDependence1, TDependence2, TDependence3, TDependence4, TDependence5, TDependence6> action)
        {
            AddResult(new TaskNode(objects => action((TDependence1)objects[0], (TDependence2)objects[1], (TDependence3)objects[2], (TDependence4)objects[3], (TDependence5)objects[4], (TDependence6)objects[5]), _nodeData));
        }

        private void AddResult(TaskNode node)
        {
            _nodeData.GraphBuilder.Add(node);
        }
    }
}
