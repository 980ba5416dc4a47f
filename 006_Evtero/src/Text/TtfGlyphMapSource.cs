/*
 * Hands out glyph maps for one TrueType resource and shares one lazily created glyph sheet per
 * alpha mode: slot 0 is straight alpha and slot 1 is premultiplied. The lock makes concurrent
 * callers get the same sheet. The source holds one reference on each sheet it creates and one on
 * the resource, and releases them on dispose.
 */
using Evtero.Graphics;
using Evtero.Platform;
using Evtero.TtfFont;
using Evtero.Utils;


namespace Evtero.Text
{
	public class TtfGlyphMapSource : DisposableResource
	{
		/// <summary>
		/// Static and mutable; each source copies it on construction, and TextureSize affects only
		/// sheets created afterwards.
		/// </summary>
		public static Size DefaultTextureSize = new Size(512, 512);


		private readonly object _syncObject = new object();
		private readonly IPlatform _platform;
		private readonly TtfGlyphSheet[] _glyphSheets;
		private readonly TtfResource _ttfResource;


		public Size TextureSize;


		public TtfGlyphMapSource(TtfResource ttfResource, IPlatform platform)
		{
			_glyphSheets = new TtfGlyphSheet[2];
			TextureSize = DefaultTextureSize;
			_platform = platform;
			_ttfResource = ttfResource;
			_ttfResource.AddReference();
		}


		public TtfGlyphMap GetGlyphMap(bool premultAlpha)
		{
			int index = (premultAlpha ? 1 : 0);

			TtfGlyphSheet glyphSheet;

			lock (_syncObject)
			{
				glyphSheet = _glyphSheets[index];
				if (glyphSheet == null)
				{
					glyphSheet = new TtfGlyphSheet(SurfaceFormat.Alpha, TextureSize.Width, TextureSize.Height, premultAlpha, _platform);
					glyphSheet.AddReference();

					_glyphSheets[index] = glyphSheet;
				}
			}

			// Every call builds a new map that takes its own references, so each returned map
			// needs disposing.
			return new TtfGlyphMap(glyphSheet, _ttfResource);
		}


		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_glyphSheets[0] != null)
					_glyphSheets[0].Release();
				if (_glyphSheets[1] != null)
					_glyphSheets[1].Release();

				_ttfResource.Release();
			}

			base.Dispose(disposing);
		}
	}
}
