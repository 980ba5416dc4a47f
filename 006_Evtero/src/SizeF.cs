using System;
using System.Runtime.InteropServices;

namespace Evtero
{
	/// <summary>
	/// A floating-point width and height.
	/// </summary>
	[StructLayout (LayoutKind.Sequential)]
	public struct SizeF
	{
		public static readonly SizeF Empty = new SizeF (0f, 0f);

		public float Width;
		public float Height;

		public SizeF (float width, float height)
		{
			Width = width;
			Height = height;
		}

		public SizeF (Size size)
		{
			Width = size.Width;
			Height = size.Height;
		}

		public SizeF (SizeF size)
		{
			Width = size.Width;
			Height = size.Height;
		}

		public bool Equals (SizeF other)
		{
			return Width == other.Width && Height == other.Height;
		}

		public override string ToString ()
		{
			return string.Format ("{{Width:{0} Height:{1}}}", Width, Height);
		}
	}
}
