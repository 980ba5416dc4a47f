/*
 * Runs one unit of work in a dependency graph once its parents finish, exposing that run as a
 * lazily created, cached Task. BuildDependencies turns the identity lists in the node data into
 * parent node references. Reading Task then waits for every simple parent and gathers each result
 * parent's value into an argument array, which it hands to the stored delegate. AddLogger must be
 * called before Task is first read, because the run logs through Log. A token set with
 * AddCancellationToken is checked on each read of Task and after each parent finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using XLog;

namespace Core.Utils.TasksGraph
{
    public class TaskNode
    {
        /// <summary>
        /// The public constructors each set exactly one of _taskFactory and _action. The protected
        /// constructor leaves both null for subclasses that override Task.
        /// </summary>
        private readonly Func<object[], Task> _taskFactory;
        private readonly Action<object[]> _action;

        /// <summary>
        /// Created on the first read of Task, so every child awaiting this node shares one
        /// execution.
        /// </summary>
        private Task _task;

        /// <summary>
        /// Stays default, which is never cancelled, unless AddCancellationToken is called.
        /// </summary>
        protected CancellationToken CancellationToken;
        protected Logger Log;

        public TaskNode(Func<object[], Task> taskFactory, TaskNodeData nodeData)
            : this(nodeData)
        {
            _taskFactory = taskFactory;
        }

        public TaskNode(Action<object[]> action, TaskNodeData nodeData) : this(nodeData)
        {
            _action = action;
        }

        protected TaskNode(TaskNodeData nodeData)
        {
            NodeData = nodeData;
        }

        public void AddLogger(Logger log)
        {
            Log = log;
        }

        public TaskNodeData NodeData { get; private set; }

        /// <summary>
        /// Raised when the node's own work starts (its parents are done) and when it has finished.
        /// </summary>
        public event Action<TaskNode> Started = n => { };
        /// <summary>
        /// Both events start with an empty handler, so RaiseStarted and RaiseFinished can invoke
        /// them without a null check.
        /// </summary>
        public event Action<TaskNode> Finished = n => { };

        protected void RaiseStarted()
        {
            Started(this);
        }

        protected void RaiseFinished()
        {
            Finished(this);
        }

        /// <summary>
        /// Filled by BuildDependencies. Their order here is the order of the argument array handed
        /// to the work delegate.
        /// </summary>
        public NodeDependency[] ResultParents { get; set; }
        /// <summary>
        /// Parents that must finish first but contribute no argument.
        /// </summary>
        public TaskNode[] SimpleParents { get; set; }

        public void AddCancellationToken(CancellationToken cancellationToken)
        {
            CancellationToken = cancellationToken;
        }

        public virtual Task Task
        {
            get
            {
                // Checked before the cached task is returned, so a cancelled graph also stops
                // children that read Task later.
                CancellationToken.ThrowIfCancellationRequested();
                return _task ?? (_task = GetTask());
            }
        }

        /// <summary>
        /// The base node produces no value, so a child that depends on it through a result parent
        /// receives null; TaskNode&lt;TResult&gt; overrides this.
        /// </summary>
        public virtual object Result
        {
            get { return null; }
        }

        /// <summary>
        /// Waits for all simple parents, then for all result parents concurrently, and returns
        /// their values in ResultParents order. For example, result parents A yielding 5 and B
        /// yielding "x" give [5, "x"] whichever finishes first. With no result parents it returns
        /// null, even if simple parents exist.
        /// </summary>
        protected async Task<object[]> GetArguments()
        {
            object[] arguments = null;

            if (SimpleParents != null)
            {
                await Task.WhenAll(SimpleParents.Select(async p =>
                {
                                                            await p.Task;
                                                            // Checked after each parent, so a cancellation
                                                            // raised while waiting stops this node before its
                                                            // own work starts.
                                                            CancellationToken.ThrowIfCancellationRequested();
                                                        }
                )
                    .ToArray());
            }

            if (ResultParents != null)
            {
                arguments = await Task.WhenAll(ResultParents.Select(async kvp =>
                {
                                                                        object result;
                                                                        // Without a handler the parent task is awaited and
                                                                        // its Result is read. For TaskNode<TResult> that
                                                                        // task is already complete here, so the read does
                                                                        // not block.
                                                                        if (kvp.HandleResult == null)
                                                                        {
                                                                            await kvp.Node.Task;
                                                                            result = kvp.Node.Result;
                                                                        }
                                                                        else
                                                                        {
                                                                            // The handler receives the parent's task unawaited,
                                                                            // so it can inspect the outcome; the value it
                                                                            // returns becomes the argument.
                                                                            result = await kvp.HandleResult(kvp.Node.Task);
                                                                        }

                                                                        CancellationToken.ThrowIfCancellationRequested();
                                                                        return result;
                                                                    }
                )
                    .ToArray());
            }

            return arguments;
        }

        /// <summary>
        /// Arguments are gathered before Started is raised, so Started fires only after every
        /// parent has finished. If the work throws, Finished is not raised and the fault surfaces
        /// through the cached task.
        /// </summary>
        private async Task GetTask()
        {
            var arguments = await GetArguments();

            Log.Info(string.Format("Starting task \"{0}\"...", NodeData.Name));
            RaiseStarted();
            if (_taskFactory != null)
            {
                // _taskFactory is null when the node was built from an action.
                await _taskFactory(arguments);
            }
            else
            {
                _action(arguments);
            }

            Log.Info(string.Format("Task \"{0}\" completed.", NodeData.Name));
            RaiseFinished();
        }

        /// <summary>
        /// Must run before Task is first read. An identity missing from parentNodes makes the
        /// dictionary indexer throw KeyNotFoundException.
        /// </summary>
        public void BuildDependencies(IReadOnlyDictionary<string, TaskNode> parentNodes)
        {
            ResultParents = FillDependencies(NodeData.ResultParents, parentNodes);

            SimpleParents = FillDependencies(NodeData.SimpleParents, parentNodes);
        }

        /// <summary>
        /// A null identity list yields a null array, which GetArguments treats as having no parents
        /// of that kind.
        /// </summary>
        private static TaskNode[] FillDependencies(IList<string> dependencyIdentities, IReadOnlyDictionary<string, TaskNode> parents)
        {
            TaskNode[] dependencies = null;
            if (dependencyIdentities != null)
            {
                dependencies = new TaskNode[dependencyIdentities.Count];
                for (int i = 0; i < dependencyIdentities.Count; i++)
                {
                    dependencies[i] = parents[dependencyIdentities[i]];
                }
            }

            return dependencies;
        }

        /// <summary>
        /// Carries each identity's handler into its NodeDependency. Which FillDependencies overload
        /// runs is chosen by the list's element type.
        /// </summary>
        private static NodeDependency[] FillDependencies(IList<DependencyIdentity> dependencyIdentities, IReadOnlyDictionary<string, TaskNode> parents)
        {
            NodeDependency[] dependencies = null;
            if (dependencyIdentities != null)
            {
                dependencies = new NodeDependency[dependencyIdentities.Count];
                for (int i = 0; i < dependencyIdentities.Count; i++)
                {
                    var id = dependencyIdentities[i];
                    dependencies[i] = new NodeDependency(parents[id.Identity], id.HandleResult);
                }
            }

            return dependencies;
        }
    }
}
