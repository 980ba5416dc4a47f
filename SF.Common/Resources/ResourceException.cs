using System;

namespace SF.Common.Resources
{
    public class ResourceException : Exception
    {
        public ResourceException()
        {
        }

        public ResourceException(string message) : base(message)
        {
        }
    }
}
