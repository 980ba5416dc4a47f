/*
 * Builder for a node with two result dependencies, which the final delegate receives as its first
 * and second parameters from argument slots 0 and 1. A third typed dependency moves to the
 * three-parameter builder. Identity and simple dependencies stay on this builder and edit the
 * shared TaskNodeData. Typed Result overloads default the identity to the result type's full name
 * before registering a TaskNode<TResult>; untyped ones register a plain TaskNode.
 */
using System;
using System.Threading.Tasks;

namespace Core.Utils.TasksGraph
{
    public struct TaskNodeBuilder<TDependence1, TDependence2>
    {
        private readonly TaskNodeData _nodeData;

        public TaskNodeBuilder(TaskNodeData nodeData) : this()
        {
            _nodeData = nodeData;
        }

        public TaskNodeBuilder<TDependence1, TDependence2> Identity(string identity)
        {
            _nodeData.Identity = identity;
            return this;
        }

        /// <summary>
        /// Adds the third result parent, keyed by the given identity or by TDependence3's full
        /// name; its value fills slot 2.
        /// </summary>
        public TaskNodeBuilder<TDependence1, TDependence2, TDependence3> DependsOn<TDependence3>(string identity = null)
        {
            _nodeData.AddResultParent(identity ?? typeof(TDependence3).FullName);
            return new TaskNodeBuilder<TDependence1, TDependence2, TDependence3>(_nodeData);
        }

        /// <summary>
        /// Waits on the named node without adding an argument slot, so slot numbering is
        /// unaffected.
        /// </summary>
        public TaskNodeBuilder<TDependence1, TDependence2> DependsOn(string identity)
        {
            _nodeData.AddSimpleParent(identity);
            return this;
        }

        /// <summary>
        /// The handler receives the parent's task cast to Task&lt;TDependence3&gt;, and its
        /// returned value fills slot 2.
        /// </summary>
        public TaskNodeBuilder<TDependence1, TDependence2, TDependence3> DependsOn<TDependence3>(Func<Task<TDependence3>, Task<TDependence3>> resultHandling)
        {
            Func<Task, Task<object>> taskHandling = async parentTask =>
                                                    {
                                                        var result = await resultHandling((Task<TDependence3>)parentTask);
                                                        return result;
                                                    };

            _nodeData.AddResultParent(new DependencyIdentity(typeof(TDependence3).FullName, taskHandling));
            return new TaskNodeBuilder<TDependence1, TDependence2, TDependence3>(_nodeData);
        }

        /// <summary>
        /// Slot order follows the order dependencies were added. For example, DependsOn&lt;A&gt;()
        /// then DependsOn&lt;B&gt;() gives objects[0] from A and objects[1] from B.
        /// </summary>
        public void Result<TResult>(Func<TDependence1, TDependence2, Task<TResult>> resultTask)
        {
            if (_nodeData.Identity == null)
            {
                _nodeData.Identity = typeof(TResult).FullName;
            }

            AddResult(new TaskNode<TResult>(objects => resultTask((TDependence1)objects[0], (TDependence2)objects[1]), _nodeData));
        }

        public void Result<TResult>(Func<TDependence1, TDependence2, TResult> result)
        {
            if (_nodeData.Identity == null)
            {
                _nodeData.Identity = typeof(TResult).FullName;
            }

            AddResult(new TaskNode<TResult>(objects => result((TDependence1)objects[0], (TDependence2)objects[1]), _nodeData));
        }

        public void Result(Func<TDependence1, TDependence2, Task> task)
        {
            AddResult(new TaskNode(objects => task((TDependence1)objects[0], (TDependence2)objects[1]), _nodeData));
        }

        public void Result(Action<TDependence1, TDependence2> action)
        {
            AddResult(new TaskNode(objects => action((TDependence1)objects[0], (TDependence2)objects[1]), _nodeData));
        }

        private void AddResult(TaskNode node)
        {
            _nodeData.GraphBuilder.Add(node);
        }
    }
}
