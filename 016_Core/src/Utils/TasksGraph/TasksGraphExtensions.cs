using System.Collections.Generic;
using System.Threading.Tasks;

namespace Core.Utils.TasksGraph
{
    /// <summary>
    /// Runs the nodes that TasksGraphBuilder.Build returns as one graph.
    /// </summary>
    public static class TasksGraphExtensions
    {
        public static Task RunAllTasks(this IReadOnlyList<TaskNode> nodes)
        {
            return new TasksGraph(nodes).RunAllTasks();
        }

        public static Task RunAllTasksWithActions(this IReadOnlyList<TaskNode> nodes, System.Action<string, long> started, System.Action<string, long> finished)
        {
            return new TasksGraph(nodes).RunAllTasksWithActions(started, finished);
        }

        public static System.AggregateException GetAggregateException(this IReadOnlyList<TaskNode> nodes)
        {
            return new TasksGraph(nodes).GetAggregateException();
        }
    }
}
