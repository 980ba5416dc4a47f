/*
 * Wraps a GL 2D texture that is created while the device context is live and deleted with it. Init
 * allocates and uploads mip levels, DeInit unbinds and frees, and the context events call these
 * two again. Uploads after creation bind the texture on the unit it was last used with and then
 * restore the previous binding. ApplyTexParam resends sampler parameters only when the sampler
 * state object changes.
 */
using System;
using Evtero.Graphics;
using Evtero.Internal.OpenGL.States;
using OpenTK.Graphics.ES20;


namespace Evtero.Internal.OpenGL
{
	class OpenGlTexture2D: RenderTarget2D
	{
		/// <summary>
		/// Shared by every texture of this class. Each Init adds, and each DeInit subtracts,
		/// Texture.SurfaceSize computed from Width and Height rather than per mip level; the log
		/// divides it by 1024 to print kb.
		/// </summary>
		static long _memoryUsage;
		readonly	PixelFormat _pixelFormat;
		readonly   PixelType _pixelType;
		OpenGlSamplerState _samplerState;

		internal int LastUnitUsed;
		internal int TextureId;

		public OpenGlTexture2D(OpenGlAbstractGraphicsDevice device, 
		                       SurfaceFormat format, 
		                       MipmapArray mipmapArray, 
		                       bool premultipliedAlpha): base(device, format, mipmapArray.Descriptions, premultipliedAlpha)
		{
			_pixelFormat = OpenGlHelper.Format2Gl (Format);
			_pixelType = OpenGlHelper.PixelType2Gl (Format);
			Init (mipmapArray.Data);
		}

		void Init(IntPtr [] data)
		{
			if (!IsDisposed
				&& GraphicsDevice.Status == GraphicsDeviceStatus.Normal
				&& TextureId == 0) {
				LastUnitUsed = 0;
				_samplerState = null;

				GL.GenTextures (1, out TextureId);

				if (TextureId > 0) {
					GL.BindTexture (TextureTarget.Texture2D, TextureId);
					// With data, every described level is uploaded. Without data, as after a
					// context loss, only level 0 is allocated and its contents are undefined.
					if (data != null) {
						for (int i = 0; i < LevelDescriptions.Length; i++) {
							var mipmap = LevelDescriptions [i];
							GL.TexImage2D (TextureTarget2d.Texture2D, i, (TextureComponentCount)_pixelFormat,
							               mipmap.Width, mipmap.Height, 0, _pixelFormat, _pixelType, data [i]);
						}
					} else {
						GL.TexImage2D (TextureTarget2d.Texture2D, 0, (TextureComponentCount)_pixelFormat, Width, Height, 0, _pixelFormat, _pixelType, IntPtr.Zero);
					}
					GL.BindTexture (TextureTarget.Texture2D, 0);
					GL.Flush ();

					var mem = Texture.SurfaceSize (Format, Width, Height);
					_memoryUsage += mem;
					Dev.Log.WriteLine (">>>> ALLOC TEX {0}/{1} kb", mem / 1024, _memoryUsage / 1024);
				}
			}
		}

		void DeInit()
		{
			if (!IsDisposed
			    && GraphicsDevice.Status == GraphicsDeviceStatus.Normal
			    && TextureId > 0) {
				// The unit last recorded by ApplyTexParam is made active so the binding query
				// below reads that unit. Only a binding on that unit is cleared before deletion.
				GL.ActiveTexture (TextureUnit.Texture0 + LastUnitUsed);
				int bindedTextureId;
				GL.GetInteger (GetPName.TextureBinding2D, out bindedTextureId);
				if (bindedTextureId == TextureId) {
					GL.BindTexture (TextureTarget.Texture2D, 0);
				}
				GL.DeleteTextures (1, ref TextureId);
				TextureId = 0;
				var mem = Texture.SurfaceSize (Format, Width, Height);
				_memoryUsage -= mem;
				Dev.Log.WriteLine ("<<<< FREE TEX {0}/{1} kb", mem / 1024, _memoryUsage / 1024);
			}
		}

		protected override void OnContextReady()
		{
			Init (null);
		}

		protected override void OnContextLost()
		{
			DeInit ();
		}

		/// <summary>
		/// TexParameter acts on the texture bound to the active unit, so the caller binds this
		/// texture first. The sampler state is compared by reference.
		/// </summary>
		public void ApplyTexParam(int lastUnitUsed, OpenGlSamplerState samplerState)
		{
			LastUnitUsed = lastUnitUsed;
			if (_samplerState != samplerState) {
				_samplerState = samplerState;
				// With a single level, bits 0x0102 are cleared from the min filter, because a
				// mipmapping filter would need levels that don't exist. Using GL's enum values,
				// 0x2703 (linear, mipmap linear) becomes 0x2601 (linear), and 0x2700 becomes
				// 0x2600 (nearest).
				GL.TexParameter (TextureTarget.Texture2D, TextureParameterName.TextureMinFilter,
				                 (int)_samplerState.MinFilter & ~(LevelDescriptions.Length == 1 ? 0x0102 : 0));
				GL.TexParameter (TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (int)_samplerState.MagFilter);
				GL.TexParameter (TextureTarget.Texture2D, TextureParameterName.TextureWrapS, (int)_samplerState.AddressModeU);
				GL.TexParameter (TextureTarget.Texture2D, TextureParameterName.TextureWrapT, (int)_samplerState.AddressModeV);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				DeInit ();
			}
			base.Dispose (disposing);
		}

		protected override void SetDataInternal(IntPtr ptr, int level)
		{
			if(TextureId > 0) {
				GL.ActiveTexture (TextureUnit.Texture0 + LastUnitUsed);
				int bindedTextureId;
				GL.GetInteger (GetPName.TextureBinding2D, out bindedTextureId);
				// The binding is switched only when needed, and the earlier binding on that unit
				// is put back after the upload.
				if (bindedTextureId != TextureId) {
					GL.BindTexture (TextureTarget.Texture2D, TextureId);
				}
				GL.TexImage2D (TextureTarget2d.Texture2D, level, (TextureComponentCount)_pixelFormat,
				               LevelDescriptions[level].Width,
				               LevelDescriptions[level].Height,
				               0, _pixelFormat, _pixelType, ptr);
				if (bindedTextureId != TextureId) {
					GL.BindTexture (TextureTarget.Texture2D, bindedTextureId);
				}
			}
		}

		protected override void SetSubDataInternal(IntPtr ptr, int level, int xOffset, int yOffset, int width, int height)
		{
			if(TextureId > 0) {
				GL.ActiveTexture (TextureUnit.Texture0 + LastUnitUsed);
				int bindedTextureId;
				GL.GetInteger (GetPName.TextureBinding2D, out bindedTextureId);
				if (bindedTextureId != TextureId) {
					GL.BindTexture (TextureTarget.Texture2D, TextureId);
				}
				GL.TexSubImage2D (TextureTarget.Texture2D, level, xOffset, yOffset, width, height, _pixelFormat, _pixelType, ptr);
				if (bindedTextureId != TextureId) {
					GL.BindTexture (TextureTarget.Texture2D, bindedTextureId);
				}
			}
		}
	}
}
