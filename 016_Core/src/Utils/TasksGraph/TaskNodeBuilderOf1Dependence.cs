/*
 * Builder for a node with one result dependency, whose value reaches the final delegate as its
 * first parameter. A further typed dependency moves to the two-parameter builder. Identity and
 * simple dependencies return a copy that shares the same TaskNodeData. Each Result overload casts
 * slot 0 of the argument array to TDependence1, calls the user delegate, and registers the node
 * with the graph builder.
 */
using System;
using System.Threading.Tasks;

namespace Core.Utils.TasksGraph
{
    public struct TaskNodeBuilder<TDependence1>
    {
        private readonly TaskNodeData _nodeData;

        public TaskNodeBuilder(TaskNodeData nodeData) : this()
        {
            _nodeData = nodeData;
        }

        public TaskNodeBuilder<TDependence1> Identity(string identity)
        {
            _nodeData.Identity = identity;
            return this;
        }

        /// <summary>
        /// The identity defaults to TDependence2's full name; the parent's value arrives as the
        /// delegate's second parameter.
        /// </summary>
        public TaskNodeBuilder<TDependence1, TDependence2> DependsOn<TDependence2>(string identity = null)
        {
            _nodeData.AddResultParent(identity ?? typeof(TDependence2).FullName);
            return new TaskNodeBuilder<TDependence1, TDependence2>(_nodeData);
        }

        public TaskNodeBuilder<TDependence1> DependsOn(string identity)
        {
            _nodeData.AddSimpleParent(identity);
            return this;
        }

        /// <summary>
        /// The handler's returned value, not the parent's raw value, becomes the second argument.
        /// The parent's Task must be a Task&lt;TDependence2&gt; for the cast to succeed.
        /// </summary>
        public TaskNodeBuilder<TDependence1, TDependence2> DependsOn<TDependence2>(Func<Task<TDependence2>, Task<TDependence2>> resultHandling)
        {
            Func<Task, Task<object>> taskHandling = async parentTask =>
                                                    {
                                                        var result = await resultHandling((Task<TDependence2>)parentTask);
                                                        return result;
                                                    };

            _nodeData.AddResultParent(new DependencyIdentity(typeof(TDependence2).FullName, taskHandling));
            return new TaskNodeBuilder<TDependence1, TDependence2>(_nodeData);
        }

        /// <summary>
        /// If the parent's result is null and TDependence1 is a value type, the cast throws
        /// NullReferenceException when the node runs. An example is a parent built from an action,
        /// whose Result is null.
        /// </summary>
        public void Result<TResult>(Func<TDependence1, Task<TResult>> resultTask)
        {
            if (_nodeData.Identity == null)
            {
                _nodeData.Identity = typeof(TResult).FullName;
            }

            AddResult(new TaskNode<TResult>(objects => resultTask((TDependence1)objects[0]), _nodeData));
        }

        public void Result<TResult>(Func<TDependence1, TResult> result)
        {
            if (_nodeData.Identity == null)
            {
                _nodeData.Identity = typeof(TResult).FullName;
            }

            AddResult(new TaskNode<TResult>(objects => result((TDependence1)objects[0]), _nodeData));
        }

        /// <summary>
        /// No identity default here, so the identity stays whatever Identity set.
        /// </summary>
        public void Result(Func<TDependence1, Task> task)
        {
            AddResult(new TaskNode(objects => task((TDependence1)objects[0]), _nodeData));
        }

        public void Result(Action<TDependence1> action)
        {
            AddResult(new TaskNode(objects => action((TDependence1)objects[0]), _nodeData));
        }

        private void AddResult(TaskNode node)
        {
            _nodeData.GraphBuilder.Add(node);
        }
    }
}
