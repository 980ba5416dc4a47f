/*
 * Interfaces that hide the GL extension entry points for instanced drawing, buffer range mapping
 * and separate colour and alpha blend equations. GL enum values are passed as plain ints.
 */
using System;
using OpenTK.Platform;

namespace Evtero.Internal.OpenGL.Extensions
{
	#region Interfaces

	internal interface IGlInstancedArrays
	{
		void DrawElementsInstanced (int primitiveType, int count, int type, IntPtr indices, int primcount);
		void VertexAttribDivisor (int location, int step);
	}

	internal interface IGlMapBufferRange
	{
		IntPtr MapBufferRange (int target, int offset, int length, int accessMode);
		void UnMapBuffer (int target);
	}

	internal interface IGlBlendEquation
	{
		void BlendEquation (int colorMode, int alphaMode);
	}
	#endregion
}
