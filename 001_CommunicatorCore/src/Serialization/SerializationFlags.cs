using System;

namespace Communicator.Core.Serialization
{
    [Flags]
    public enum SerializationFlags
    {
        Payload = 1,
        QueryParameter = 2
    }
}
