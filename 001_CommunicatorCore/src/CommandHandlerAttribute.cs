/*
 * Marks an instance method as the handler for one command type; CommandProcessorBase finds such
 * methods by reflection and registers them.
 */
using System;

namespace Communicator.Core
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class CommandHandlerAttribute : Attribute
    {
        private readonly Type _commandType;

        public Type CommandType { get { return _commandType; } }

        public CommandHandlerAttribute(Type commandType)
        {
            _commandType = commandType;
        }
    }
}
