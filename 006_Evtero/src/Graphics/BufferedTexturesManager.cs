/*
 * Keeps a ring of texture sets, each holding one texture per requested size, so new pixel data is
 * written into the next set while earlier sets stay untouched. SetTextureData advances the ring
 * and uploads; GetTextures returns the most recently filled set.
 */
using System;

namespace Evtero.Graphics
{
	public class BufferedTexturesManager : Disposable
	{
		private readonly Texture2D[][] _textures;
		private readonly int _bufferingLevel;
		private readonly Size[] _sizes;
		private int _currentTextureSet;

		public BufferedTexturesManager(IGraphicsDevice device, int bufferingLevel, SurfaceFormat format, bool premultipliedAlpha, params Size[] sizes)
		{
			_bufferingLevel = bufferingLevel;
			// -1 means nothing has been uploaded yet, so GetTextures must follow at least one
			// SetTextureData, or it indexes -1 and throws.
			_currentTextureSet = -1;
			_textures = new Texture2D[bufferingLevel][];
			_sizes = sizes;
			for (int i = 0; i < bufferingLevel; i++)
			{
				_textures[i] = new Texture2D[_sizes.Length];
				for (int j = 0; j < _sizes.Length; j++)
				{
					Size size = _sizes[j];
					_textures[i][j] = device.CreateTexture<Texture2D>(format, size.Width, size.Height, premultipliedAlpha, IntPtr.Zero);
				}
			}
		}

		public Texture2D[] GetTextures()
		{
			return _textures[_currentTextureSet];
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				foreach (Texture2D[] textures in _textures)
				{
					foreach (Texture2D texture in textures)
					{
						texture.Dispose();
					}
				}
			}
		}

		public void SetTextureData(params nint[] textureData)
		{
			// With bufferingLevel 3 the index goes 0, 1, 2, 0. textureData needs one pointer per
			// size, each covering the whole texture.
			_currentTextureSet = (_currentTextureSet + 1) % _bufferingLevel;
			for (int i = 0; i < _textures[_currentTextureSet].Length; i++)
			{
				_textures[_currentTextureSet][i].SetSubData(textureData[i], 0, 0, _sizes[i].Width, _sizes[i].Height);
			}
		}
	}
}
