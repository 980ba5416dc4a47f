/*
 * Carries criteria for finding an element: the properties to match, a start path, an include
 * filter and a type.
 */
using System.Collections.Generic;
using Communicator.Core.Commands;

namespace Communicator.Core
{
    public class FindElementCommand
    {

        public Dictionary<string, object> Properties { get; set; }
        public NodePath From { get; set; }
        public IncludeFilter Filter {get; set;}
        public string Type { get; set; }
            
        public FindElementCommand()
        {
            // Default filter combining scenes, actual visibility and basic properties; callers may
            // replace it.
            Filter = IncludeFilter.Scenes | IncludeFilter.VisibilityActual | IncludeFilter.PropertyBasic;
        }
    }
}
