using System;

namespace RemoteResources
{
    public class RemoteResourceException : Exception
    {
        public RemoteResourceException(string message)
            : base(message)
        {
        }

        public RemoteResourceException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// The server no longer has the resource.
    /// </summary>
    public class RemoteResourceMissingException : RemoteResourceException
    {
        public RemoteResourceMissingException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// The resource or its description could not be read or failed verification.
    /// </summary>
    public class RemoteResourceInvalidException : RemoteResourceException
    {
        public RemoteResourceInvalidException(string message)
            : base(message)
        {
        }

        public RemoteResourceInvalidException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    public class RemoteResourceLowDiskSpaceException : RemoteResourceException
    {
        public RemoteResourceLowDiskSpaceException(string message)
            : base(message)
        {
        }
    }
}
