/*
 * Resource description with an added PremultAlpha flag; Equals requires another TtfResourceInfo
 * with the same flag, type and name.
 */
using System;

namespace Evtero
{
	public class TtfResourceInfo : ResourceInfo
	{
		public readonly bool PremultAlpha;

		public TtfResourceInfo (Type type, string name, bool premultAlpha)
			: base (type, name)
		{
			PremultAlpha = premultAlpha;
		}

		public override bool Equals (ResourceInfo other)
		{
			var s = other as TtfResourceInfo;
			return s != null
				&& PremultAlpha == s.PremultAlpha
				&& base.Equals (other);
		}
	}
}
