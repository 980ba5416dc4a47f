/*
 * Fluent builder for a node that has no result dependencies yet; it ends by registering the
 * finished node with the graph builder. It wraps a TaskNodeData, and because that is a class,
 * every copy of this struct returned along the chain edits the same data. Adding a result
 * dependency moves to a generic builder. Its type parameters fix the types of the values the final
 * delegate receives, in the order they were added. Simple dependencies and Identity keep the
 * current builder. A Result overload closes the chain by creating a TaskNode or TaskNode<TResult>
 * and adding it to GraphBuilder.
 */
using System;
using System.Threading.Tasks;

namespace Core.Utils.TasksGraph
{
    public struct TaskNodeBuilder
    {
        private readonly TaskNodeData _nodeData;

        public TaskNodeBuilder(TaskNodeData nodeData) : this()
        {
            _nodeData = nodeData;
        }

        /// <summary>
        /// Sets the key other nodes use to depend on this one. Call it before Result, which fills
        /// in a default only when no identity is set.
        /// </summary>
        public TaskNodeBuilder Identity(string identity)
        {
            _nodeData.Identity = identity;
            return this;
        }

        /// <summary>
        /// Creates a separate node named name, whose identity is the result type's string form plus
        /// _LongRunning, e.g. System.Int32_LongRunning for int. It then adds that node as a result
        /// parent, so its value becomes this node's next argument.
        /// </summary>
        public TaskNodeBuilder<TResult> With<TResult>(string name, Func<Task<TResult>> resultTask )
        {
            var identity = typeof(TResult) + "_LongRunning";
            _nodeData.GraphBuilder.Node(name).Identity(identity).Result(resultTask );
            _nodeData.AddResultParent(identity);
            return new TaskNodeBuilder<TResult>(_nodeData);
        }

        /// <summary>
        /// Depends on the node with the given identity or, by default, the full name of
        /// TDependence1, which matches the default identity Result&lt;TResult&gt; assigns.
        /// </summary>
        public TaskNodeBuilder<TDependence1> DependsOn<TDependence1>(string identity = null)
        {
            _nodeData.AddResultParent(identity ?? typeof(TDependence1).FullName);
            return new TaskNodeBuilder<TDependence1>(_nodeData);
        }

        /// <summary>
        /// Adds an ordering-only parent: this node waits for it but receives no argument from it.
        /// </summary>
        public TaskNodeBuilder DependsOn(string identity)
        {
            _nodeData.AddSimpleParent(identity);
            return this;
        }

        /// <summary>
        /// The handler gets the parent's task cast to Task&lt;TDependence1&gt;, so the parent's
        /// Task must be that type, as TaskNode&lt;TDependence1&gt; provides; otherwise the cast
        /// throws InvalidCastException. The identity is always the type's full name.
        /// </summary>
        public TaskNodeBuilder<TDependence1> DependsOn<TDependence1>(Func<Task<TDependence1>, Task<TDependence1>> resultHandling)
        {
            Func<Task, Task<object>> taskHandling = async parentTask =>
                                                    {
                                                        var result = await resultHandling((Task<TDependence1>)parentTask);
                                                        return result;
                                                    };

            _nodeData.AddResultParent(new DependencyIdentity(typeof(TDependence1).FullName, taskHandling));
            return new TaskNodeBuilder<TDependence1>(_nodeData);
        }

        /// <summary>
        /// Adds five result parents, keyed by type full name, in type-parameter order; that order
        /// becomes the argument order.
        /// </summary>
        public TaskNodeBuilder<TDependence1, TDependence2, TDependence3, TDependence4, TDependence5> DependsOn<TDependence1, TDependence2, TDependence3, TDependence4, TDependence5>()
        {
            _nodeData.AddResultParents(new[]
                                       {
                                           typeof(TDependence1),
                                           typeof(TDependence2),
                                           typeof(TDependence3),
                                           typeof(TDependence4),
                                           typeof(TDependence5)
                                       }
                );
            return new TaskNodeBuilder<TDependence1, TDependence2, TDependence3, TDependence4, TDependence5>(_nodeData);
        }

        /// <summary>
        /// As the five-type overload, with six parents.
        /// </summary>
        public TaskNodeBuilder<TDependence1, TDependence2, TDependence3, TDependence4, TDependence5, TDependence6> DependsOn<TDependence1, TDependence2, TDependence3, TDependence4, TDependence5, TDependence6>()
        {
            _nodeData.AddResultParents(new[]
                                       {
                                           typeof(TDependence1),
                                           typeof(TDependence2),
                                           typeof(TDependence3),
                                           typeof(TDependence4),
                                           typeof(TDependence5),
                                           typeof(TDependence6)
                                       }
                );
            return new TaskNodeBuilder<TDependence1, TDependence2, TDependence3, TDependence4, TDependence5, TDependence6>(_nodeData);
        }

        /// <summary>
        /// As the five-type overload, with seven parents.
        /// </summary>
        public TaskNodeBuilder<TDependence1, TDependence2, TDependence3, TDependence4, TDependence5, TDependence6, TDependence7> DependsOn
            <TDependence1, TDependence2, TDependence3, TDependence4, TDependence5, TDependence6, TDependence7>()
        {
            _nodeData.AddResultParents(new[]
                                       {
                                           typeof(TDependence1),
                                           typeof(TDependence2),
                                           typeof(TDependence3),
                                           typeof(TDependence4),
                                           typeof(TDependence5),
                                           typeof(TDependence6),
                                           typeof(TDependence7)
                                       }
                );
            return new TaskNodeBuilder<TDependence1, TDependence2, TDependence3, TDependence4, TDependence5, TDependence6, TDependence7>(_nodeData);
        }

        /// <summary>
        /// Defaults the identity to TResult's full name so DependsOn&lt;TResult&gt;() on another
        /// node finds this one. The argument array is ignored because this builder has no result
        /// parents.
        /// </summary>
        public void Result<TResult>(Func<Task<TResult>> resultTask)
        {
            if (_nodeData.Identity == null)
            {
                _nodeData.Identity = typeof(TResult).FullName;
            }

            AddResult(new TaskNode<TResult>(objects => resultTask(), _nodeData));
        }

        public void Result<TResult>(Func<TResult> result)
        {
            if (_nodeData.Identity == null)
            {
                _nodeData.Identity = typeof(TResult).FullName;
            }

            AddResult(new TaskNode<TResult>(objects => result(), _nodeData));
        }

        /// <summary>
        /// Unlike the typed overloads, these set no default identity, so Identity stays as the
        /// chain left it, possibly null.
        /// </summary>
        public void Result(Func<Task> task)
        {
            AddResult(new TaskNode(objects => task(), _nodeData));
        }

        public void Result(Action action)
        {
            AddResult(new TaskNode(objects => action(), _nodeData));
        }

        /// <summary>
        /// Hands the node to the graph builder; its parent identities stay unresolved until
        /// BuildDependencies is called on it.
        /// </summary>
        private void AddResult(TaskNode node)
        {
            _nodeData.GraphBuilder.Add(node);
        }
    }
}
