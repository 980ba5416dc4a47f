/*
 * Owns one FreeType library instance: the constructor initializes it, Dispose frees it, and Handle
 * exposes the native pointer for face creation and outline rendering.
 */
using System;
using Evtero.Internal.NativeBindings.FreeType;

namespace Evtero.TtfFont
{
    public class FreeTypeHandle : IDisposable
    {
        private readonly IntPtr _freeTypeLib;

        public FreeTypeHandle()
        {
            FT.FT_Init_FreeType(out _freeTypeLib);
        }

        #region IDisposable Members : 

        public void Dispose()
        {
            FT.FT_Done_FreeType(_freeTypeLib);
        }

        #endregion IDisposable Members

        public IntPtr Handle { get { return _freeTypeLib; } }
    }
}
