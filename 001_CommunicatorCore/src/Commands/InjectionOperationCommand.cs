/*
 * Command applying an InjectionOperation, such as repeat or cancel, to the injection with Id.
 */
using System;

using Communicator.Core.Responses;

namespace Communicator.Core.Commands
{
    public class InjectionOperationCommand
    {
        public Guid Id { get; set; }

        public InjectionOperation Operation { get; set; }
    }
}
