using System;

namespace Communicator.Core.Serialization
{
    /// <summary>
    /// Where a request field is sent: in the request's payload or in its query string.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class DataMemberAttribute : Attribute
    {
        public DataMemberAttribute(SerializationFlags flags)
        {
        }
    }
}
