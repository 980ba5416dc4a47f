/*
 * Mutable description of one node, shared by all builder copies in a chain: its graph builder,
 * display name, identity and the identities of its parents. The parent lists stay null until the
 * first add. Their order is the order in which BuildDependencies resolves parents and in which
 * values are passed as arguments.
 */
using System;
using System.Collections.Generic;

namespace Core.Utils.TasksGraph
{
    public class TaskNodeData
    {
        public TaskNodeData(TasksGraphBuilder graphBuilder, string name)
        {
            GraphBuilder = graphBuilder;
            Name = name;
        }

        public TasksGraphBuilder GraphBuilder { get; private set; }
        /// <summary>
        /// Key by which other nodes refer to this one; the builders fill in a default only when it
        /// is still null.
        /// </summary>
        public string Identity { get; set; }
        public string Name { get; set; }
        public List<DependencyIdentity> ResultParents { get; private set; }
        public List<string> SimpleParents { get; private set; }

        public void AddResultParent(Type parentType)
        {
            AddResultParent(parentType.FullName);
        }

        /// <summary>
        /// Creates the list with capacity for the given types when none exists yet; otherwise the
        /// types are appended.
        /// </summary>
        public void AddResultParents(Type[] types)
        {
            if (ResultParents == null)
            {
                ResultParents = new List<DependencyIdentity>(types.Length);
            }

            foreach (var type in types)
            {
                ResultParents.Add(new DependencyIdentity(type.FullName));
            }
        }

        public void AddResultParent(string id)
        {
            AddResultParent(new DependencyIdentity(id));
        }

        public void AddResultParent(DependencyIdentity dependencyIdentity)
        {
            if (ResultParents == null)
            {
                ResultParents = new List<DependencyIdentity>();
            }

            ResultParents.Add(dependencyIdentity);
        }

        public void AddSimpleParent(string id)
        {
            if (SimpleParents == null)
            {
                SimpleParents = new List<string>();
            }

            SimpleParents.Add(id);
        }
    }
}
