/*
 * Internal signal that a reply body fits no known shape; ApiRequestManager turns it into a
 * BadResponseException.
 */
using System;
using Core;

namespace BRITEVEX.Shared.API.Infra
{
    class InvalidResponseException : AppException
    {
        public InvalidResponseException(string message) : base(message)
        {
        }

        public InvalidResponseException(string message, Exception inner) : base(message, inner)
        {
            
        }
    }
}
