/*
 * Hierarchy reply holding a root scene node and the list of injections, each a Guid and a title.
 */
using System;

namespace Communicator.Core.Responses
{
    public class SceneHierarchy
    {
        public SceneNode Root { get; set; }

        public Injection[] Injections { get; set; }
    }

    public class Injection
    {
        public Guid Id { get; set; }

        public string Title { get; set; }
    }
}
