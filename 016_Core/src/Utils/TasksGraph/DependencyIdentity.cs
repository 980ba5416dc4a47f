/*
 * Pairs an identity string with an optional handler from Task to Task<object>; the one-argument
 * constructor leaves the handler null.
 */
using System;
using System.Threading.Tasks;

namespace Core.Utils.TasksGraph
{
    public struct DependencyIdentity
    {
        public DependencyIdentity(string identity)
            : this(identity, null)
        {
        }

        /// <summary>
        /// Chaining to this() zero-initializes the struct before its auto-properties are assigned.
        /// </summary>
        public DependencyIdentity(
            string identity,
            Func<Task, Task<object>> handleResult)
            : this()
        {
            Identity = identity;
            HandleResult = handleResult;
        }

        public string Identity { get; private set; }
        public Func<Task, Task<object>> HandleResult { get; private set; }
    }
}
