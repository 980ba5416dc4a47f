using System;
using System.Runtime.InteropServices;

namespace Evtero
{
	/// <summary>
	/// A four component floating-point vector, the size of two <see cref="Vector2D"/>.
	/// </summary>
	[StructLayout (LayoutKind.Sequential)]
	public struct Vector4D
	{
		public float X;
		public float Y;
		public float Z;
		public float W;

		public Vector4D (float x, float y, float z, float w)
		{
			X = x;
			Y = y;
			Z = z;
			W = w;
		}
	}
}
