/*
 * Node that produces a typed value. It overrides Task to return ResultTask, so the base run path
 * is bypassed and the value reaches children through Result.
 */
using System;
using System.Threading.Tasks;

namespace Core.Utils.TasksGraph
{
    public class TaskNode<TResult> : TaskNode
    {
        private readonly Func<object[], Task<TResult>> _taskFactory;

        private Task<TResult> _task;

        public TaskNode(Func<object[], Task<TResult>> result, TaskNodeData nodeData) : base(nodeData)
        {
            _taskFactory = result;
        }

        /// <summary>
        /// A synchronous delegate is wrapped with Task.FromResult, so it runs inline after the
        /// arguments are gathered.
        /// </summary>
        public TaskNode(Func<object[], TResult> result, TaskNodeData nodeData)
            : this(objects => Task.FromResult(result(objects)), nodeData)
        {
        }

        public override Task Task
        {
            get { return ResultTask; }
        }

        private async Task<TResult> GetResult()
        {
            var arguments = await GetArguments();

            Log.Info(string.Format("Starting task \"{0}\"...", NodeData.Name));
            RaiseStarted();
            var result = await _taskFactory(arguments);
            Log.Info(string.Format("Task \"{0}\" completed.", NodeData.Name));
            RaiseFinished();

            return result;
        }

        public Task<TResult> ResultTask
        {
            get
            {
                CancellationToken.ThrowIfCancellationRequested();
                return _task ?? (_task = GetResult());
            }
        }

        public override object Result
        {
            // Blocks until the run completes. GetArguments reads it only after awaiting the task,
            // so there it returns at once.
            get { return ResultTask.Result; }
        }
    }
}
