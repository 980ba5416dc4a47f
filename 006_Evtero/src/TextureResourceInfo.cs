/*
 * Extends ResourceInfo with image options and a mip-generation flag.
 */
using System;

namespace Evtero
{
	public class TextureResourceInfo : ResourceInfo
	{
		public readonly Evtero.Images.ImageOption Options;
		public readonly bool GenerateMips;

		public TextureResourceInfo (Type type, string name, Evtero.Images.ImageOption options,
			bool generateMips) : base (type, name)
		{
			Options = options;
			GenerateMips = generateMips;
		}

		/// <summary>
		/// Matches only another TextureResourceInfo with the same GenerateMips flag and equal
		/// Options, and only when base.Equals also holds.
		/// </summary>
		public override bool Equals (ResourceInfo other)
		{
			var i = other as TextureResourceInfo;

			return i != null && GenerateMips == i.GenerateMips && Options.Equals (i.Options) &&
			       base.Equals (other);
		}
	}
}
