/*
 * Carries element-check criteria (properties, start path, filter, type); unlike
 * FindElementCommand, Filter gets no default.
 */
using System;
using System.Collections.Generic;
using Communicator.Core.Commands;

namespace Communicator.Core
{
    public class ElementPresentCommand
    {

        public Dictionary<string, object> Properties {get; set;}
        public NodePath From { get; set; }
        public IncludeFilter Filter { get; set; }
        public String Type { get; set; }
    }
}
