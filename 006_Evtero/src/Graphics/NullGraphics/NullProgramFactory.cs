/*
 * Returns a NullDefaultProgram whatever type is asked for; the device must be a NullGraphicsDevice
 * or the cast throws.
 */
using System;

namespace Evtero.Graphics.NullGraphics
{
    public class NullProgramFactory : AbstractProgramFactory
    {
        public override AbstractProgram CreateProgram(IGraphicsDevice device, Type type, ulong defines)
        {
            return new NullDefaultProgram((NullGraphicsDevice)device, defines);
        }
    }
}
