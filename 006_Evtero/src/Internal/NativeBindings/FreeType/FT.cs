using System;
using System.Runtime.InteropServices;

namespace Evtero.Internal.NativeBindings.FreeType
{
    /// <summary>
    /// FreeType entry points. C long arguments go through CLong so they have the native width;
    /// the FT_EX_* functions build glyph batches and come from the engine's native helper.
    /// </summary>
    internal static class FT
    {
        private const string FreeTypeLibrary = "libfreetype.so";

        [StructLayout(LayoutKind.Sequential)]
        private struct NativeVector
        {
            public CLong x;
            public CLong y;
        }

        [DllImport(FreeTypeLibrary, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int FT_Init_FreeType(out IntPtr alibrary);

        [DllImport(FreeTypeLibrary, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int FT_Done_FreeType(IntPtr library);

        [DllImport(FreeTypeLibrary, EntryPoint = "FT_New_Memory_Face", CallingConvention = CallingConvention.Cdecl)]
        private static extern int NewMemoryFace(IntPtr library, IntPtr fileBase, CLong fileSize, CLong faceIndex, out IntPtr aface);

        internal static int FT_New_Memory_Face(IntPtr library, IntPtr fileBase, int fileSize, int faceIndex, out IntPtr aface)
        {
            return NewMemoryFace(library, fileBase, new CLong(fileSize), new CLong(faceIndex), out aface);
        }

        [DllImport(FreeTypeLibrary, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int FT_Done_Face(IntPtr face);

        [DllImport(FreeTypeLibrary, EntryPoint = "FT_Set_Char_Size", CallingConvention = CallingConvention.Cdecl)]
        private static extern int SetCharSize(IntPtr face, CLong charWidth, CLong charHeight, uint horzResolution, uint vertResolution);

        internal static int FT_Set_Char_Size(IntPtr face, int charWidth, int charHeight, uint horzResolution, uint vertResolution)
        {
            return SetCharSize(face, new CLong(charWidth), new CLong(charHeight), horzResolution, vertResolution);
        }

        [DllImport(FreeTypeLibrary, EntryPoint = "FT_Get_Char_Index", CallingConvention = CallingConvention.Cdecl)]
        private static extern uint GetCharIndex(IntPtr face, CULong charcode);

        internal static uint FT_Get_Char_Index(IntPtr face, uint charcode)
        {
            return GetCharIndex(face, new CULong(charcode));
        }

        [DllImport(FreeTypeLibrary, EntryPoint = "FT_Get_Kerning", CallingConvention = CallingConvention.Cdecl)]
        private static extern int GetKerning(IntPtr face, uint leftGlyph, uint rightGlyph, uint kernMode, out NativeVector akerning);

        internal static int FT_Get_Kerning(IntPtr face, uint leftGlyph, uint rightGlyph, Kerning_Mode kernMode, out Vector akerning)
        {
            NativeVector kerning;
            int error = GetKerning(face, leftGlyph, rightGlyph, (uint)kernMode, out kerning);
            akerning.x = (int)kerning.x.Value;
            akerning.y = (int)kerning.y.Value;
            return error;
        }

        [DllImport(FreeTypeLibrary, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool FT_EX_ContainsGlyphs(IntPtr face, uint[] chars, int count);

        [DllImport(FreeTypeLibrary, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int FT_EX_Get_GlyphBatch(IntPtr face, uint[] chars, ref FT_EX_GlyphBatch batch,
            IntPtr descriptions, int count, int maxWidth, int maxHeight);

        [DllImport(FreeTypeLibrary, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int FT_EX_Get_GlyphBatch_With_Outline(IntPtr library, IntPtr face, uint[] chars,
            ref FT_EX_GlyphBatch batch, IntPtr descriptions, int count, int maxWidth, int maxHeight, int outline,
            float thickness);

        [DllImport(FreeTypeLibrary, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void FT_EX_Done_GlyphBatch(ref FT_EX_GlyphBatch batch);
    }
}
