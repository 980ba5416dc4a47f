/*
 * Base program factory whose generic CreateProgram forwards typeof(T) to the Type-based abstract
 * overload that subclasses implement.
 */
namespace Evtero.Graphics
{
    using System;

    public abstract class AbstractProgramFactory : IProgramFactory
    {
        public abstract AbstractProgram CreateProgram(IGraphicsDevice device, Type type, ulong defines);

        public AbstractProgram CreateProgram<T>(IGraphicsDevice device, ulong defines)
        {
            return CreateProgram(device, typeof(T), defines);
        }
    }
}
