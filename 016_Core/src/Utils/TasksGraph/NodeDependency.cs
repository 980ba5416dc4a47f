/*
 * Pairs a parent node with an optional handler that turns the parent's task into the argument
 * value passed to the child.
 */
using System;
using System.Threading.Tasks;

namespace Core.Utils.TasksGraph
{
    public struct NodeDependency
    {
        public NodeDependency(TaskNode node, Func<Task, Task<object>> handleResult)
            : this()
        {
            Node = node;
            HandleResult = handleResult;
        }

        public TaskNode Node { get; private set; }
        public Func<Task, Task<object>> HandleResult { get; private set; }
    }
}
