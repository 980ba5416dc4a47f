/*
 * Creates a program on a device from a type, given generically or as a Type, plus a ulong define
 * mask.
 */
namespace Evtero.Graphics
{
    using System;

    public interface IProgramFactory
    {
        AbstractProgram CreateProgram<T>(IGraphicsDevice device, ulong defines);
        AbstractProgram CreateProgram(IGraphicsDevice device, Type type, ulong defines);
    }
}
