/*
 * Builder for a node with three result dependencies, which the final delegate receives from
 * argument slots 0 to 2 in the order they were added. A fourth typed dependency moves to the
 * four-parameter builder. Identity and simple dependencies keep this builder and edit the shared
 * TaskNodeData. Typed Result overloads default the identity to the result type's full name and
 * register a TaskNode<TResult>; untyped ones register a plain TaskNode with no default identity.
 */
using System;
using System.Threading.Tasks;

namespace Core.Utils.TasksGraph
{
    public struct TaskNodeBuilder<TDependence1, TDependence2, TDependence3>
    {
        private readonly TaskNodeData _nodeData;

        public TaskNodeBuilder(TaskNodeData nodeData) : this()
        {
            _nodeData = nodeData;
        }

        public TaskNodeBuilder<TDependence1, TDependence2, TDependence3> Identity(string identity)
        {
            _nodeData.Identity = identity;
            return this;
        }

        /// <summary>
        /// Adds the fourth result parent, keyed by the given identity or TDependence4's full name.
        /// The four-parameter builder offers no DependsOn, so this is the last dependency this
        /// chain can add.
        /// </summary>
        public TaskNodeBuilder<TDependence1, TDependence2, TDependence3, TDependence4> DependsOn<TDependence4>(string identity = null)
        {
            _nodeData.AddResultParent(identity ?? typeof(TDependence4).FullName);
            return new TaskNodeBuilder<TDependence1, TDependence2, TDependence3, TDependence4>(_nodeData);
        }

        /// <summary>
        /// Ordering-only parent; adds no argument slot.
        /// </summary>
        public TaskNodeBuilder<TDependence1, TDependence2, TDependence3> DependsOn(string identity)
        {
            _nodeData.AddSimpleParent(identity);
            return this;
        }

        /// <summary>
        /// The handler's returned value, not the raw parent value, fills slot 3. The parent's Task
        /// must be a Task&lt;TDependence4&gt; or the cast throws InvalidCastException.
        /// </summary>
        public TaskNodeBuilder<TDependence1, TDependence2, TDependence3, TDependence4> DependsOn<TDependence4>(Func<Task<TDependence4>, Task<TDependence4>> resultHandling)
        {
            Func<Task, Task<object>> taskHandling = async parentTask =>
                                                    {
                                                        var result = await resultHandling((Task<TDependence4>)parentTask);
                                                        return result;
                                                    };

            _nodeData.AddResultParent(new DependencyIdentity(typeof(TDependence4).FullName, taskHandling));
            return new TaskNodeBuilder<TDependence1, TDependence2, TDependence3, TDependence4>(_nodeData);
        }

        /// <summary>
        /// Each slot is cast to its declared type when the node runs; a parent whose value has
        /// another type fails with InvalidCastException at that point, not while the graph is
        /// built.
        /// </summary>
        public void Result<TResult>(Func<TDependence1, TDependence2, TDependence3, Task<TResult>> resultTask)
        {
            if (_nodeData.Identity == null)
            {
                _nodeData.Identity = typeof(TResult).FullName;
            }

            AddResult(new TaskNode<TResult>(objects => resultTask((TDependence1)objects[0], (TDependence2)objects[1], (TDependence3)objects[2]), _nodeData));
        }

        public void Result<TResult>(Func<TDependence1, TDependence2, TDependence3, TResult> result)
        {
            if (_nodeData.Identity == null)
            {
                _nodeData.Identity = typeof(TResult).FullName;
            }

            AddResult(new TaskNode<TResult>(objects => result((TDependence1)objects[0], (TDependence2)objects[1], (TDependence3)objects[2]), _nodeData));
        }

        public void Result(Func<TDependence1, TDependence2, TDependence3, Task> task)
        {
            AddResult(new TaskNode(objects => task((TDependence1)objects[0], (TDependence2)objects[1], (TDependence3)objects[2]), _nodeData));
        }

        public void Result(Action<TDependence1, TDependence2, TDependence3> action)
        {
            AddResult(new TaskNode(objects => action((TDependence1)objects[0], (TDependence2)objects[1], (TDependence3)objects[2]), _nodeData));
        }

        private void AddResult(TaskNode node)
        {
            _nodeData.GraphBuilder.Add(node);
        }
    }
}
