/*
 * Converts pixel buffers between packed 16-bit formats and 32-bit 8888 layouts by walking width ×
 * height pixels through unsafe pointers. Widening converters allocate a new unmanaged buffer with
 * Marshal.AllocHGlobal, fill it and return it, leaving the freeing to the caller. Same-size
 * reorderings rewrite the source in place and return IntPtr.Zero. Channels widen by bit
 * replication for 5- and 6-bit fields, by multiplying by 17 for 4-bit fields, and by mapping a
 * 1-bit alpha to 0 or 255. In the Rgba8888 results red sits in the lowest byte of each uint, in
 * the Bgra8888 results blue does, and alpha is the top byte.
 */
using System;
using System.Runtime.InteropServices;
using Evtero.Graphics;

namespace Evtero.Images
{
	unsafe internal static class SwizzlingTools
	{
		/// <summary>
		/// The source must hold width × height 16-bit pixels; the output size comes from
		/// Texture.SurfaceSize for Rgba8888.
		/// </summary>
		public static nint ConvertRgb565ToRgba8888(nint srcBuffer, int width, int height)
		{
			int length = Texture.SurfaceSize(SurfaceFormat.Rgba8888, width, height);
			nint data = Marshal.AllocHGlobal(length);
			ushort* src = (ushort*)srcBuffer;
			uint* dst = (uint*)data;
			for (int b = 0; b < width * height; b++)
			{
				ushort color = src[b];
				// r = (r << 3) + (r >> 2)
				// g = (g << 2) + (g >> 4)
				// b = (b << 3) + (b >> 2)
				uint r = unchecked((uint)((color & 0xf800) >> 8 | (color & 0xf800) >> 13));
				// The two shifted copies of the 6-bit green overlap; masking to byte 1 keeps g <<
				// 2 plus g's top two bits, so 63 becomes 255.
				uint g = unchecked((uint)(((color & 0x07e0) << 5 | (color & 0x07e0) >> 1) & 0x0000ff00));
				uint bl = unchecked((uint)((color & 0x001f) << 3 | (color & 0x001f) >> 2) << 16);
				dst[b] = r | g | bl | 0xff000000;
			}
			return data;
		}

		public static nint ConvertRgb565ToBgra8888(nint srcBuffer, int width, int height)
		{
			int length = Texture.SurfaceSize(SurfaceFormat.Rgba8888, width, height);
			nint data = Marshal.AllocHGlobal(length);
			ushort* src = (ushort*)srcBuffer;
			uint* dst = (uint*)data;
			for (int b = 0; b < width * height; b++)
			{
				ushort color = src[b];
				// r = (r << 3) + (r >> 2)
				// g = (g << 2) + (g >> 4)
				// b = (b << 3) + (b >> 2)
				uint r = ((uint)(color & 0xf800) << 8 | ((uint)(color & 0xf800) << 3)) & 0x00ff0000;
				uint g = ((uint)(color & 0x07e0) << 5 | ((uint)(color & 0x07e0) >> 1)) & 0x0000ff00;
				uint bl = ((uint)(color & 0x001f) << 3 | ((uint)(color & 0x001f) >> 2)) << 0;
				dst[b] = r | g | bl | 0xff000000;
			}
			return data;
		}

		public static nint ConvertRgba4444ToRgba8888(nint srcBuffer, int width, int height)
		{
			int length = Texture.SurfaceSize(SurfaceFormat.Rgba8888, width, height);
			nint data = Marshal.AllocHGlobal(length);
			ushort* src = (ushort*)srcBuffer;
			uint* dst = (uint*)data;
			for (int b = 0; b < width * height; b++)
			{
				ushort color = src[b];
				// Multiplying a nibble by 17 (0x11) duplicates it across a byte, so 0xA becomes
				// 0xAA. Green already sits at bits 8..11, so its scaled value lands in byte 1
				// without a shift.
				uint r = unchecked((uint)((color >> 12) * 17));
				uint g = unchecked((uint)((color & 0x0f00) * 17));
				// Blue's nibble sits at bits 4..7; scaled by 17 and shifted 12, it lands in byte
				// 2.
				uint bl = unchecked((uint)((color & 0x00f0) * 17 << 12));
				uint a = unchecked((uint)((color & 0x000f) * 17 << 24));
				dst[b] = r | g | bl | a;
			}
			return data;
		}

		public static nint ConvertRgba4444ToBgra8888(nint srcBuffer, int width, int height)
		{
			int length = Texture.SurfaceSize(SurfaceFormat.Bgra8888, width, height);
			nint data = Marshal.AllocHGlobal(length);
			ushort* src = (ushort*)srcBuffer;
			uint* dst = (uint*)data;
			for (int b = 0; b < width * height; b++)
			{
				ushort color = src[b];
				uint r = unchecked((uint)((color >> 12) << 16) * 17);
				uint g = unchecked((uint)((color & 0x0f00) * 17));
				// Blue moves down to byte 0 for the Bgra layout, so its nibble is shifted right
				// before scaling.
				uint bl = unchecked((uint)(((int)(color & 0x00f0) >> 4) * 17));
				uint a = unchecked((uint)((color & 0x000f) * 17 << 24));
				dst[b] = r | g | bl | a;
			}
			return data;
		}

		public static nint ConvertArgb4444ToRgba8888(nint srcBuffer, int width, int height)
		{
			int length = Texture.SurfaceSize(SurfaceFormat.Rgba8888, width, height);
			nint data = Marshal.AllocHGlobal(length);
			ushort* src = (ushort*)srcBuffer;
			uint* dst = (uint*)data;
			for (int b = 0; b < width * height; b++)
			{
				ushort color = src[b];
				// Alpha is the top nibble in Argb4444: 0xF000 × 17 = 0xFF000, and shifted 12 this
				// becomes 0xFF000000. The unchecked cast lets the int result wrap into the top
				// byte.
				uint a = unchecked((uint)((color & 0xf000) * 17 << 12));
				uint r = unchecked((uint)(((color & 0x0f00) >> 8) * 17));
				uint g = unchecked((uint)((color & 0x00f0) * 17) << 4);
				uint bl = unchecked((uint)((color & 0x000f) * 17) << 16);
				dst[b] = r | g | bl | a;
			}
			return data;
		}

		public static nint ConvertArgb4444ToBgra8888(nint srcBuffer, int width, int height)
		{
			int length = Texture.SurfaceSize(SurfaceFormat.Bgra8888, width, height);
			nint data = Marshal.AllocHGlobal(length);
			ushort* src = (ushort*)srcBuffer;
			uint* dst = (uint*)data;
			for (int b = 0; b < width * height; b++)
			{
				ushort color = src[b];
				uint a = unchecked((uint)((color & 0xf000) * 17 << 12));
				uint r = unchecked((uint)((color & 0x0f00) * 17) << 8);
				uint g = unchecked((uint)((color & 0x00f0) * 17) << 4);
				uint bl = unchecked((uint)(color & 0x000f) * 17);
				dst[b] = r | g | bl | a;
			}
			return data;
		}

		public static nint ConvertRgba5551ToArgb1555Inplace(nint srcBuffer, int width, int height)
		{
			ushort* src = (ushort*)srcBuffer;
			for (int b = 0; b < width * height; b++)
			{
				ushort color = src[b];
				// Rotating right by one moves the low alpha bit to bit 15 and the color bits down
				// one place, so 0x0001 becomes 0x8000.
				color = unchecked((ushort)(color >> 1 | color << 15));
				src[b] = color;
			}
			// Returns IntPtr.Zero because no new buffer is made; the result is in srcBuffer.
			return IntPtr.Zero;
		}

		public static nint ConvertArgb1555ToRgba5551Inplace(nint srcBuffer, int width, int height)
		{
			ushort* src = (ushort*)srcBuffer;
			for (int b = 0; b < width * height; b++)
			{
				ushort color = src[b];
				// The inverse rotation: bit 15 returns to bit 0, so 0x8000 becomes 0x0001.
				color = unchecked((ushort)(color << 1 | color >> 15));
				src[b] = color;
			}
			return IntPtr.Zero;
		}

		public static nint ConvertArgb1555ToRgba8888(nint srcBuffer, int width, int height)
		{
			int length = Texture.SurfaceSize(SurfaceFormat.Rgba8888, width, height);
			nint data = Marshal.AllocHGlobal(length);
			ushort* src = (ushort*)srcBuffer;
			uint* dst = (uint*)data;
			for (int b = 0; b < width * height; b++)
			{
				ushort color = src[b];
				// r = (r << 3) + (r >> 2)
				uint r = unchecked((uint)((color & 0x7c00) >> 7 | (color & 0x7c00) >> 12));
				// g = (g << 3) + (g >> 2)
				uint g = unchecked((uint)(((color & 0x03e0) << 6 | (color & 0x03e0) << 1) & 0x0000ff00));
				// bl = (bl << 3) + (bl >> 2)
				uint bl = unchecked((uint)(((color & 0x001f) << 19 | (color & 0x001f) << 14) & 0x00ff0000));
				// Multiplying the isolated alpha bit 0x8000 by 0x1FE00 gives 0xFF000000, so alpha
				// is either 0 or 255.
				uint a = unchecked((uint)((color & 0x8000) * 0x1fe00));
				dst[b] = r | g | bl | a;
			}
			return data;
		}

		public static nint ConvertArgb1555ToBgra8888(nint srcBuffer, int width, int height)
		{
			int length = Texture.SurfaceSize(SurfaceFormat.Bgra8888, width, height);
			nint data = Marshal.AllocHGlobal(length);
			ushort* src = (ushort*)srcBuffer;
			uint* dst = (uint*)data;
			for (int b = 0; b < width * height; b++)
			{
				ushort color = src[b];
				// r = (r << 3) + (r >> 2)
				uint r = unchecked((uint)(((color & 0x7c00) << 9 | (color & 0x7c00) << 4) & 0x00ff0000));
				// g = (g << 3) + (g >> 2)
				uint g = unchecked((uint)(((color & 0x03e0) << 6 | (color & 0x03e0) << 1) & 0x0000ff00));
				// bl = (bl << 3) + (bl >> 2)
				uint bl = unchecked((uint)((color & 0x001f) << 3 | (color & 0x001f) >> 2));
				uint a = unchecked((uint)((color & 0x8000) * 0x1fe00));
				dst[b] = r | g | bl | a;
			}
			return data;
		}

		public static nint ConvertRgba4444ToArgb4444Inplace(nint srcBuffer, int width, int height)
		{
			ushort* src = (ushort*)srcBuffer;
			for (int b = 0; b < width * height; b++)
			{
				ushort color = src[b];
				// Rotates by one nibble so alpha moves from the low nibble to the top one: 0x1234
				// becomes 0x4123.
				color = unchecked((ushort)(color >> 4 | color << 12));
				src[b] = color;
			}
			return IntPtr.Zero;
		}

		public static nint ConvertArgb4444ToRgba4444Inplace(nint srcBuffer, int width, int height)
		{
			ushort* src = (ushort*)srcBuffer;
			for (int b = 0; b < width * height; b++)
			{
				ushort color = src[b];
				// The inverse rotation: 0x4123 returns to 0x1234.
				color = unchecked((ushort)(color << 4 | color >> 12));
				src[b] = color;
			}
			return IntPtr.Zero;
		}

		public static nint ConvertRgba5551ToRgba8888(nint srcBuffer, int width, int height)
		{
			int length = Texture.SurfaceSize(SurfaceFormat.Rgba8888, width, height);
			nint data = Marshal.AllocHGlobal(length);
			ushort* src = (ushort*)srcBuffer;
			uint* dst = (uint*)data;
			for (int b = 0; b < width * height; b++)
			{
				ushort color = src[b];
				// Rgba5551 keeps red at bits 11..15, green at 6..10, blue at 1..5 and alpha at bit
				// 0. Each 5-bit field is widened by the same bit replication used for Rgb565 red.
				uint r = unchecked((uint)((color & 0xf800) >> 8 | (color & 0xf800) >> 13));
				// Green shifted by 5 fills the top five bits of byte 1, and after masking the
				// unshifted copy leaves its top three bits at 8..10.
				uint g = unchecked((uint)(((color & 0x07c0) << 5 | (color & 0x07c0)) & 0x0000ff00));
				uint bl = unchecked((uint)(((color & 0x003e) << 18 | (color & 0x003e) << 13) & 0x00ff0000));
				// Bit 0 times 0xFF000000 yields an alpha byte of either 0 or 255.
				uint a = unchecked((uint)((color & 0x0001) * 0xff000000));
				dst[b] = r | g | bl | a;
			}
			return data;
		}

		public static nint ConvertRgba5551ToBgra8888(nint srcBuffer, int width, int height)
		{
			int length = Texture.SurfaceSize(SurfaceFormat.Bgra8888, width, height);
			nint data = Marshal.AllocHGlobal(length);
			ushort* src = (ushort*)srcBuffer;
			uint* dst = (uint*)data;
			for (int b = 0; b < width * height; b++)
			{
				ushort color = src[b];
				uint r = unchecked((uint)(((color & 0xf800) << 8 | (color & 0xf800) << 3) & 0x00ff0000));
				uint g = unchecked((uint)(((color & 0x07c0) << 5 | (color & 0x07c0)) & 0x0000ff00));
				// Blue at bits 1..5 shifted left 2 gives b << 3 in byte 0, and shifted right 3 it
				// supplies b's top three bits.
				uint bl = unchecked((uint)((color & 0x003e) << 2 | (ushort)(color & 0x003e) >> 3));
				uint a = unchecked((uint)((color & 0x0001) * 0xff000000));
				dst[b] = r | g | bl | a;
			}
			return data;
		}

		public static nint ConvertBgra8888ToRgba8888Inplace(nint srcBuffer, int width, int height)
		{
			uint* src = (uint*)srcBuffer;
			for (int b = 0; b < width * height; b++)
			{
				uint color = src[b];
				// Swaps bytes 0 and 2 and keeps bytes 1 and 3, so 0x80112233 becomes 0x80332211.
				color = (color & 0x000000ff) << 16 | ((color & 0x00ff0000) >> 16) | (color & 0xff00ff00);
				src[b] = color;
			}
			return IntPtr.Zero;
		}
	}
}
