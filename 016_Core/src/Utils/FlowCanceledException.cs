/*
 * Declares an AppException subclass whose constructors pass a message and an optional inner
 * exception directly to the base.
 */
using System;

namespace Core.Utils
{
    public class FlowCanceledException : AppException
    {
        public FlowCanceledException(string message)
            : base(message)
        {
        }

        public FlowCanceledException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
