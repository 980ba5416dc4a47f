/*
 * Collects task nodes, then links them in Build. Nodes with a non-null Identity are indexed by it,
 * and every node resolves its dependencies against that index, optionally receiving a shared start
 * cancellation token. The builder implements IEnumerable only so collection-initializer syntax can
 * call Add; enumerating it throws.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using XLog;

namespace Core.Utils.TasksGraph
{
    public class TasksGraphBuilder : IEnumerable
    {
        private readonly List<TaskNode> _nodes;
        private CancellationToken? _cancellationToken;

        public TasksGraphBuilder()
        {
            _nodes = new List<TaskNode>();
        }

        public TaskNodeBuilder Node(string name)
        {
            return new TaskNodeBuilder(new TaskNodeData(this, name));
        }

        public TasksGraphBuilder Add(TaskNode node)
        {
            _nodes.Add(node);
            return this;
        }

        public TasksGraphBuilder WithStartCancellation(CancellationToken cancellationToken)
        {
            _cancellationToken = cancellationToken;
            return this;
        }

        public TasksGraphBuilder WithLogger(Logger logger)
        {
            // Applies only to nodes already added; nodes added after this call get no logger from
            // it.
            foreach (TaskNode node in _nodes) node.AddLogger(logger);
            return this;
        }

        public List<TaskNode> Build()
        {
            // ToDictionary throws if two nodes share an Identity; nodes without an Identity are
            // left out of the index.
            var taskNodes = _nodes.Where(n => n.NodeData.Identity != null).ToDictionary(n => n.NodeData.Identity, n => n);

            foreach (TaskNode taskNode in _nodes)
            {
                taskNode.BuildDependencies(taskNodes);
                // The token is applied at Build time, so WithStartCancellation works whether it is
                // called before or after nodes are added.
                if (_cancellationToken != null) taskNode.AddCancellationToken(_cancellationToken.Value);
            }

            // Returns the builder's own list rather than a copy.
            return _nodes;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            throw new System.NotSupportedException("It's builder not collection.");
        }
    }
}
