/*
 * Exposes, read-only, the child rules of a rule composed from others.
 */
using System.Collections.Generic;

namespace Evtero.Rules
{
    public interface ICompositeRule
    {
        IReadOnlyList<AbstractRule> Rules { get; }
    }
}
