/*
 * Pairs a ulong define mask with a program Type, the two inputs IProgramFactory.CreateProgram
 * takes.
 */
namespace Evtero.Graphics
{
    using System;

    public struct ProgramDescription
    {
        public ulong Defines;
        public Type Type;
    }
}
