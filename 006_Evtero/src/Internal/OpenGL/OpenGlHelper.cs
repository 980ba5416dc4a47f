/*
 * Translates the engine's graphics enums into OpenTK OpenGL ES values, with one static switch per
 * kind of setting and no shared state or call order. In this document, the index buffer converts
 * its index size and usage in its constructor and its map mode on each map, and the shader classes
 * upload source through ShaderSource. Every converter except BufferMapMode2Gl throws
 * NotImplementedException for a value it has no case for. Adding a member to an engine enum
 * therefore means adding a case here. BufferMapMode2Gl instead returns an empty mask for an
 * unknown mode.
 */
using Evtero.Graphics;
using Evtero.Graphics.Buffers;
using Evtero.Graphics.States;
using OpenTK.Graphics.ES20;
using BufferUsage = OpenTK.Graphics.ES20.BufferUsage;
using PrimitiveType = Evtero.Graphics.PrimitiveType;

namespace Evtero.Internal.OpenGL
{
    internal class OpenGlHelper
    {
        /// <summary>
        /// Hands GL a one-element source array; the null lengths array makes GL treat each string
        /// as null-terminated, so the whole text is used.
        /// </summary>
        public static void ShaderSource(int id, string source)
        {
            GL.ShaderSource(id, 1, new[] { source }, (int[])null);
        }

        /// <summary>
        /// Only Static and Dynamic have GL equivalents here, mapping to the draw usage hints; any
        /// other engine usage throws.
        /// </summary>
        public static BufferUsage BufferUsage2Gl(Evtero.Graphics.Buffers.BufferUsage usage)
		{
			switch (usage)
			{
				case Evtero.Graphics.Buffers.BufferUsage.Static: return BufferUsage.StaticDraw;
				case Evtero.Graphics.Buffers.BufferUsage.Dynamic: return BufferUsage.DynamicDraw;
				default: throw new System.NotImplementedException();
			}
		}

        /// <summary>
        /// Builds an ES 3.0 map-range access mask by OR-ing bits per mode; callers such as the
        /// index buffer's MapInternal cast the result to int.
        /// </summary>
        public static OpenTK.Graphics.ES30.BufferAccessMask BufferMapMode2Gl(BufferMapMode mapMode)
        {
            OpenTK.Graphics.ES30.BufferAccessMask accessMask = 0;

            switch (mapMode)
            {
                case BufferMapMode.Read:
                    accessMask = OpenTK.Graphics.ES30.BufferAccessMask.MapReadBit;
                    break;
                case BufferMapMode.Write:
                    accessMask = OpenTK.Graphics.ES30.BufferAccessMask.MapWriteBit;
                    break;
                case BufferMapMode.ReadWrite:
                    accessMask = OpenTK.Graphics.ES30.BufferAccessMask.MapReadBit | OpenTK.Graphics.ES30.BufferAccessMask.MapWriteBit;
                    break;
                // WriteDiscard adds the invalidate-buffer bit, which lets GL drop the buffer's old
                // contents instead of preserving them for the write.
                case BufferMapMode.WriteDiscard:
                    accessMask = OpenTK.Graphics.ES30.BufferAccessMask.MapWriteBit | OpenTK.Graphics.ES30.BufferAccessMask.MapInvalidateBufferBit;
                    break;
                // WriteNoOverwrite adds the unsynchronized bit, so GL does not wait for pending
                // draws that still use the buffer; the caller must not write ranges those draws
                // read.
                case BufferMapMode.WriteNoOverwrite:
                    accessMask = OpenTK.Graphics.ES30.BufferAccessMask.MapWriteBit | OpenTK.Graphics.ES30.BufferAccessMask.MapUnsynchronizedBit;
                    break;
            }

            // A mode with no case leaves accessMask at 0, so an empty mask is returned instead of
            // an exception.
            return accessMask;
        }

        /// <summary>
        /// Picks only the channel layout; the bit packing comes from PixelType2Gl, and the two
        /// results together describe one SurfaceFormat.
        /// </summary>
        public static PixelFormat Format2Gl(SurfaceFormat format)
		{
			switch (format)
			{
				// Rgb888 has no body and falls through to Rgb565's result; the two formats differ
				// only in the pixel type.
				case SurfaceFormat.Rgb888:
                        
                case SurfaceFormat.Rgb565:
                    return PixelFormat.Rgb;

                case SurfaceFormat.Rgba8888:
                case SurfaceFormat.Rgba4444: 
                case SurfaceFormat.Rgba5551: 
                   return PixelFormat.Rgba;

                case SurfaceFormat.Luminance:
                    return PixelFormat.Luminance;
				
                case SurfaceFormat.Alpha:
					return PixelFormat.Alpha;
                case SurfaceFormat.Bgra8888:
                    // BGRA is taken from the All enum as the BgraExt value and cast to
                    // PixelFormat.
                    return (PixelFormat)All.BgraExt;

				// Formats without a case here throw, including the PVRTC formats that PixelType2Gl
				// accepts.
				default:
					throw new System.NotImplementedException();
			}
		}

        /// <summary>
        /// Gives the data type that matches Format2Gl's layout: formats with 8 bits per channel use
        /// unsigned bytes, and packed 16-bit formats use the matching UnsignedShort type. For
        /// example, Rgba4444 pairs Rgba with UnsignedShort4444, which is two bytes per pixel.
        /// </summary>
        public static PixelType PixelType2Gl(SurfaceFormat format)
        {
			switch (format)
            {
                case SurfaceFormat.Rgb888:
                case SurfaceFormat.Rgba8888:
                case SurfaceFormat.Bgra8888:
                case SurfaceFormat.Luminance:
                case SurfaceFormat.Alpha:
                    return PixelType.UnsignedByte;

                case SurfaceFormat.Rgb565:
                    return PixelType.UnsignedShort565;
                
                case SurfaceFormat.Rgba4444:
                    return PixelType.UnsignedShort4444;
                    
                case SurfaceFormat.Rgba5551:
                    return PixelType.UnsignedShort5551;

                // The PVRTC formats also report UnsignedByte.
                case SurfaceFormat.RgbPvrtc2:
                case SurfaceFormat.RgbaPvrtc2:
                case SurfaceFormat.RgbPvrtc4:
                case SurfaceFormat.RgbaPvrtc4:
                    return PixelType.UnsignedByte;

                default:
                    throw new System.NotImplementedException();
            }
        }

        /// <summary>
        /// Source factors: only these eight engine values are mapped, so SourceColor and
        /// InverseSourceColor throw here.
        /// </summary>
        public static BlendingFactorSrc BlendFactorSrc2Gl(BlendFactor factor)
        {
            switch(factor)
            {
                case BlendFactor.One: return BlendingFactorSrc.One;
                case BlendFactor.Zero: return BlendingFactorSrc.Zero;
                case BlendFactor.SourceAlpha: return BlendingFactorSrc.SrcAlpha;
                case BlendFactor.InverseSourceAlpha: return BlendingFactorSrc.OneMinusSrcAlpha;
                case BlendFactor.DestinationColor: return BlendingFactorSrc.DstColor;
                case BlendFactor.DestinationAlpha: return BlendingFactorSrc.DstAlpha;
                case BlendFactor.InverseDestinationColor: return BlendingFactorSrc.OneMinusDstColor;
                case BlendFactor.InverseDestinationAlpha: return BlendingFactorSrc.OneMinusDstAlpha;
                default: throw new System.NotImplementedException();
            }
        }

        /// <summary>
        /// The destination set differs from the source set: SourceColor and InverseSourceColor are
        /// accepted, while DestinationColor and InverseDestinationColor throw.
        /// </summary>
        public static BlendingFactorDest BlendFactorDst2Gl(BlendFactor factor)
        {
            switch(factor)
            {
                case BlendFactor.One: return BlendingFactorDest.One;
                case BlendFactor.Zero: return BlendingFactorDest.Zero;
                case BlendFactor.SourceColor: return BlendingFactorDest.SrcColor;
                case BlendFactor.SourceAlpha: return BlendingFactorDest.SrcAlpha;
                case BlendFactor.InverseSourceColor: return BlendingFactorDest.OneMinusSrcColor;
                case BlendFactor.InverseSourceAlpha: return BlendingFactorDest.OneMinusSrcAlpha;
                case BlendFactor.DestinationAlpha: return BlendingFactorDest.DstAlpha;
                case BlendFactor.InverseDestinationAlpha: return BlendingFactorDest.OneMinusDstAlpha;
                default: throw new System.NotImplementedException();
            }
        }

        /// <summary>
        /// Only byte and short index widths are mapped; any other IndexSize throws, and for the
        /// index buffer that happens inside its constructor.
        /// </summary>
        public static DrawElementsType IndexSize2Gl(IndexSize size)
        {
            switch (size)
            {
                case IndexSize.UnsignedByte: return DrawElementsType.UnsignedByte;
                case IndexSize.UnsignedShort: return DrawElementsType.UnsignedShort;    
                default: throw new System.NotImplementedException();
            }
        }

        /// <summary>
        /// Covers list and strip topologies for triangles and lines only; other primitive types
        /// throw.
        /// </summary>
        public static BeginMode PrimitiveType2Gl(PrimitiveType type)
        {
            switch (type)
            {
                case PrimitiveType.TriangleList: return BeginMode.Triangles;
                case PrimitiveType.TriangleStrip: return BeginMode.TriangleStrip;
                case PrimitiveType.LineList: return BeginMode.Lines;
                case PrimitiveType.LineStrip: return BeginMode.LineStrip;
                default: throw new System.NotImplementedException();
            }
        }

        /// <summary>
        /// Every handled TextureFilter is a mipmap filter, so the result always samples mipmaps.
        /// The first word of the engine name sets filtering within a level, and the second sets
        /// blending between levels.
        /// </summary>
        public static TextureMinFilter MinFilter2Gl(TextureFilter filter)
        {
            switch (filter)
            {
                case TextureFilter.LinearMipNearest: return TextureMinFilter.LinearMipmapNearest;
                case TextureFilter.NearestMipNearest: return TextureMinFilter.NearestMipmapNearest;
                case TextureFilter.NearestMipLinear: return TextureMinFilter.NearestMipmapLinear;
                case TextureFilter.LinearMipLinear: return TextureMinFilter.LinearMipmapLinear;
                default: throw new System.NotImplementedException();
            }
        }

        /// <summary>
        /// Magnification has no mipmaps, so only the first word counts: Linear* gives Linear and
        /// Nearest* gives Nearest. For example, NearestMipLinear yields Nearest here but
        /// NearestMipmapLinear from MinFilter2Gl.
        /// </summary>
        public static TextureMagFilter MagFilter2Gl(TextureFilter filter)
        {
            switch (filter)
            {
                case TextureFilter.LinearMipNearest:
                case TextureFilter.LinearMipLinear:
                    return TextureMagFilter.Linear;
                case TextureFilter.NearestMipNearest:    
                case TextureFilter.NearestMipLinear:
                    return TextureMagFilter.Nearest; 
                default: throw new System.NotImplementedException();
            }
        }

        /// <summary>
        /// Clamp maps to ClampToEdge and Wrap maps to Repeat; mirrored repeat comes from the All
        /// enum cast to TextureWrapMode.
        /// </summary>
        public static TextureWrapMode AddressMode2Gl(TextureAddressMode addressMode)
        {
            switch(addressMode)
            {
                case TextureAddressMode.Clamp: return TextureWrapMode.ClampToEdge;
                case TextureAddressMode.Wrap: return TextureWrapMode.Repeat;
                case TextureAddressMode.Mirror: return (TextureWrapMode)All.MirroredRepeat;
                default: throw new System.NotImplementedException();
            }
        }

        public static StencilFunction CompareFunc2Gl(CompareFunction function)
        {
            switch(function)
            {
                case CompareFunction.Always: return StencilFunction.Always;
                case CompareFunction.Equal: return StencilFunction.Equal;
                case CompareFunction.Greater: return StencilFunction.Greater;
                case CompareFunction.GreaterOrEqual: return StencilFunction.Gequal;
                case CompareFunction.Less: return StencilFunction.Less;
                case CompareFunction.LessOrEqual: return StencilFunction.Lequal;
                case CompareFunction.Never: return StencilFunction.Never;
                case CompareFunction.NotEqual: return StencilFunction.Notequal;
                default: throw new System.NotImplementedException();
            }
        }

        /// <summary>
        /// Increment and Decrement map to GL's clamping Incr and Decr, not to the wrapping
        /// variants.
        /// </summary>
        public static StencilOp StencilOperation2Gl(StencilOperation operation)
        {
            switch(operation)
            {
                case StencilOperation.Keep: return StencilOp.Keep;
                case StencilOperation.Decrement: return StencilOp.Decr;
                case StencilOperation.Increment: return StencilOp.Incr;
                case StencilOperation.Invert: return StencilOp.Invert;
                case StencilOperation.Replace: return StencilOp.Replace;
                case StencilOperation.Zero: return StencilOp.Zero;
                default: throw new System.NotImplementedException();
            }
        }

        /// <summary>
        /// Returns the ES 3.0 BlendEquationMode enum, which includes the Min and Max equations.
        /// </summary>
        public static OpenTK.Graphics.ES30.BlendEquationMode BlendFunction2Gl(BlendFunction eq)
        {
            switch(eq)
            {
                case BlendFunction.Add: return OpenTK.Graphics.ES30.BlendEquationMode.FuncAdd;
                case BlendFunction.Subtract: return OpenTK.Graphics.ES30.BlendEquationMode.FuncSubtract;
                case BlendFunction.ReverseSubtract: return OpenTK.Graphics.ES30.BlendEquationMode.FuncReverseSubtract;
                case BlendFunction.Min: return OpenTK.Graphics.ES30.BlendEquationMode.Min;
                case BlendFunction.Max: return OpenTK.Graphics.ES30.BlendEquationMode.Max;
                default: throw new System.NotImplementedException();
            }
        }
    }
}
