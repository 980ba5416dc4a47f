/*
 * Predicate testing a node's type name. CheckBaseTypes is false by default and is printed as
 * IncludeBaseTypes() or ExcludeBaseTypes().
 */
using System;

namespace Communicator.Core.Selectors.Predicates
{
    public sealed class NodePredicateByType : NodePredicate
    {
        public string Type { get; set; }

        public bool CheckBaseTypes { get; set; }

        public override string ToString()
        {
            return string.Format("ByType({0}).{1}", Type, CheckBaseTypes ? "IncludeBaseTypes()" : "ExcludeBaseTypes()");
        }
    }
}
