/*
 * Builder for a node with four result dependencies, which the final delegate receives from
 * argument slots 0 to 3, cast to the declared types. It offers no DependsOn, so this builder adds
 * no more parents. Only Identity and the Result overloads remain, and each Result registers the
 * node with the graph builder.
 */
using System;
using System.Threading.Tasks;

namespace Core.Utils.TasksGraph
{
    public struct TaskNodeBuilder<TDependence1, TDependence2, TDependence3, TDependence4>
    {
        private readonly TaskNodeData _nodeData;

        public TaskNodeBuilder(TaskNodeData nodeData) : this()
        {
            _nodeData = nodeData;
        }

        public TaskNodeBuilder<TDependence1, TDependence2, TDependence3, TDependence4> Identity(string identity)
        {
            _nodeData.Identity = identity;
            return this;
        }

        /// <summary>
        /// Typed overloads default the identity to TResult's full name when Identity was not
        /// called, so DependsOn&lt;TResult&gt;() on another node resolves to this one.
        /// </summary>
        public void Result<TResult>(Func<TDependence1, TDependence2, TDependence3, TDependence4, Task<TResult>> resultTask)
        {
            if (_nodeData.Identity == null)
            {
                _nodeData.Identity = typeof(TResult).FullName;
            }

            AddResult(new TaskNode<TResult>(objects => resultTask((TDependence1)objects[0], (TDependence2)objects[1], (TDependence3)objects[2], (TDependence4)objects[3]), _nodeData));
        }

        public void Result<TResult>(Func<TDependence1, TDependence2, TDependence3, TDependence4, TResult> result)
        {
            if (_nodeData.Identity == null)
            {
                _nodeData.Identity = typeof(TResult).FullName;
            }

            AddResult(new TaskNode<TResult>(objects => result((TDependence1)objects[0], (TDependence2)objects[1], (TDependence3)objects[2], (TDependence4)objects[3]), _nodeData));
        }

        /// <summary>
        /// Untyped overloads register a plain TaskNode, whose Result is null for any child that
        /// depends on it through a result parent.
        /// </summary>
        public void Result(Func<TDependence1, TDependence2, TDependence3, TDependence4, Task> task)
        {
            AddResult(new TaskNode(objects => task((TDependence1)objects[0], (TDependence2)objects[1], (TDependence3)objects[2], (TDependence4)objects[3]), _nodeData));
        }

        public void Result(Action<TDependence1, TDependence2, TDependence3, TDependence4> action)
        {
            AddResult(new TaskNode(objects => action((TDependence1)objects[0], (TDependence2)objects[1], (TDependence3)objects[2], (TDependence4)objects[3]), _nodeData));
        }

        private void AddResult(TaskNode node)
        {
            _nodeData.GraphBuilder.Add(node);
        }
    }
}
