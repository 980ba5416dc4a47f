/*
 * Abstract base for the predicates that node selectors evaluate against components.
 */
using Newtonsoft.Json;

namespace Communicator.Core
{
    public abstract class NodePredicate
    {
        protected NodePredicate()
        {
        }
    }

    
  
}
