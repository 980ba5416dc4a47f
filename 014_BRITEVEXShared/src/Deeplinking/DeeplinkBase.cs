/*
 * Base for queued deeplinks. It keeps the given query dictionary by reference and exposes it
 * read-only, so later edits by its creator stay visible.
 */
using System.Collections.Generic;

namespace BRITEVEX.Shared.Deeplinking
{
    public abstract class DeeplinkBase
    {
        private readonly Dictionary<string, string> _parameters;

        protected DeeplinkBase(Dictionary<string, string> parameters)
        {
            _parameters = parameters;
        }

        public IReadOnlyDictionary<string, string> Parameters { get { return _parameters; } }
    }
}
