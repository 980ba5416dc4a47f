using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Evtero.Utils;

namespace Evtero.Graphics
{
	public class TextureDescriptionComparer : IEqualityComparer<TextureDescription>
	{
		public bool Equals(TextureDescription x, TextureDescription y)
		{
			return x.Size.Equals(y.Size) && x.Color.Equals(y.Color) && x.Premultiplied == y.Premultiplied;
		}

		public int GetHashCode(TextureDescription obj)
		{
			return obj.Size.Width ^ obj.Size.Height ^ (int)obj.Color.Argb ^ (obj.Premultiplied ? 1 : 0);
		}
	}

	/// <summary>
	/// Shares plain textures of one colour, made once per description.
	/// </summary>
	public class TextureManager : AbstractResourceManager<Texture2D, TextureDescription>
	{
		public readonly IGraphicsDevice Device;

		public TextureManager(IThreadEnvironment environment, IGraphicsDevice device)
			: base(environment, StaticSingleton<TextureDescriptionComparer>.Instance)
		{
			Device = device;
		}

		protected override Texture2D CreateResource(TextureDescription description)
		{
			var pixels = new Color[description.Size.Width * description.Size.Height];
			for (int i = 0; i < pixels.Length; i++)
				pixels[i] = description.Color;
			var handle = GCHandle.Alloc(pixels, GCHandleType.Pinned);
			try
			{
				return Device.CreateTexture<Texture2D>(SurfaceFormat.Rgba8888, description.Size.Width, description.Size.Height,
					description.Premultiplied, handle.AddrOfPinnedObject());
			}
			finally
			{
				handle.Free();
			}
		}
	}
}
