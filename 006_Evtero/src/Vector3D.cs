using System;
using System.Runtime.InteropServices;

namespace Evtero
{
	/// <summary>
	/// A three component floating-point vector.
	/// </summary>
	[StructLayout (LayoutKind.Sequential)]
	public struct Vector3D
	{
		public static readonly Vector3D Zero = new Vector3D (0f, 0f, 0f);

		public float X;
		public float Y;
		public float Z;

		public Vector3D (float x, float y, float z)
		{
			X = x;
			Y = y;
			Z = z;
		}

		public override string ToString ()
		{
			return string.Format ("{{X:{0} Y:{1} Z:{2}}}", X, Y, Z);
		}
	}
}
