/*
 * Reply that adds a name-to-value property map to the basic result and message.
 */
using System.Collections.Generic;

namespace Communicator.Core.Responses
{
    public class ElementPropertiesResponse : AckResponse
    {
        public Dictionary<string, object> Properties { get; set; }
    }
}
