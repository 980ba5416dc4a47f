/*
 * Compares ColorF values with ColorF.Equals and hashes them as the XOR of the four components' raw
 * 32-bit float patterns.
 */
using System;
using System.Collections.Generic;

namespace Evtero
{
	public class ColorFEqualityComparer : IEqualityComparer<ColorF>
	{
		public bool Equals (ColorF x, ColorF y)
		{
			return x.Equals (y);
		}

		public unsafe int GetHashCode (ColorF obj)
		{
			int r = *(int*) &obj.R;
			int g = *(int*) &obj.G;
			int b = *(int*) &obj.B;
			int a = *(int*) &obj.A;

			return r ^ g ^ b ^ a;
		}
	}
}
