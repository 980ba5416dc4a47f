/*
 * Packs rendered TrueType glyphs into one texture and caches them by character, font size and
 * bold. WarmUp runs on the game thread: it collects uncached characters, has the font render them
 * as one bitmap no larger than the biggest free region, places that bitmap with the KdTree
 * allocator, uploads it and records a Glyph for each. If the batch does not fit, the texture grows
 * once and the batch is retried. GetGlyphs reads the cache under a lock. Context loss stops
 * warming, and context ready clears the cache, rebuilds the allocator and raises Changed.
 */
using System;
using System.Collections.Generic;
using Evtero.Graphics;
using Evtero.Utils;
using Evtero.TtfFont;
using Evtero.Platform;


namespace Evtero.Text
{
	public class TtfGlyphSheet : GraphicsObject
	{
		private readonly IThreadEnvironment _threadEnv;


		private readonly Dictionary<int, Glyph> _glyphs;


		private Texture2D _texture;
		/// <summary>
		/// Null after context loss; WarmUp then does nothing until OnContextReady rebuilds it.
		/// </summary>
		private KdTree _root;


		public event Action Changed;


		public TtfGlyphSheet(SurfaceFormat format, int width, int height, bool premultAlpha, IPlatform platform) :
			base(platform.GraphicsDevice)
		{
			_threadEnv = platform.GameThreadEnvironment;

			_glyphs = new Dictionary<int, Glyph>();

			_texture = GraphicsDevice.CreateTexture<Texture2D>(format, width, height, premultAlpha, IntPtr.Zero);
			_root = new KdTree(new Rectangle(0, 0, _texture.Width, _texture.Height));
		}


		public Texture2D Texture
		{
			get
			{
				return _texture;
			}
		}


		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_texture.Dispose();
			}

			base.Dispose(disposing);
		}


		public int GetGlyphs(string text, ITtfFont ttfFont, Glyph[] outGlyphs)
		{
			int size = ttfFont.Size;
			int bold = (ttfFont.Bold ? 1 : 0);

			// Locked because WarmUp adds and EnlargeTexture clears entries on the game thread.
			lock (_glyphs)
			{
				int count = 0;

				// Stops when outGlyphs is full.
				for (int i = 0; i < text.Length && count < outGlyphs.Length; ++i)
				{
					char ch = text[i];

					// Char above bit 16, size shifted left by one, bold in bit 0. Example: 'A'
					// (65), size 12, bold gives 4259840 | 24 | 1 = 4259865. Keys stay distinct
					// only while size is below 32768.
					int key = (ch << 16) | (size << 1) | bold;
					if (_glyphs.TryGetValue(key, out outGlyphs[count]))
					{
						++count;
					}
				}

				return count;
			}
		}


		public void WarmUp(string text, ITtfFont ttfFont)
		{
			// The work is marshalled to the game thread, so the font's Size and Bold are read when
			// it runs, not when WarmUp is called.
			_threadEnv.Marshal(() =>
			                   {
				                   if (_root != null)
				                   {
					                   int size = ttfFont.Size;
					                   int bold = (ttfFont.Bold ? 1 : 0);

					                   // The set removes duplicates, so each character is rendered
					                   // once per batch.
					                   var charSet = new HashSet<uint>();
					                   for (int i = 0; i < text.Length; ++i)
					                   {
						                   char ch = text[i];

						                   int id = (ch << 16) | (size << 1) | bold;
						                   if (!_glyphs.ContainsKey(id))
						                   {
							                   charSet.Add(ch);
						                   }
					                   }

					                   if (charSet.Count > 0)
					                   {
						                   var charArray = new uint[charSet.Count];

						                   charSet.CopyTo(charArray);
						                   Glyph[] glyphs = GenerateGlyphs(charArray, ttfFont);
						                   // Null means an empty bitmap or no free region: the
						                   // texture is enlarged and the batch retried once. If
						                   // that also fails, the characters stay uncached for a
						                   // later WarmUp.
						                   if (glyphs == null)
						                   {
							                   EnlargeTexture();
							                   glyphs = GenerateGlyphs(charArray, ttfFont);
						                   }

						                   if (glyphs != null)
						                   {
							                   lock (_glyphs)
							                   {
								                   for (int i = 0; i < glyphs.Length; ++i)
								                   {
									                   Glyph glyph = glyphs[i];

									                   int id = (glyph.Id << 16) | (size << 1) | bold;
									                   // Dictionary.Add throws if the key is already
									                   // present.
									                   _glyphs.Add(id, glyph);
								                   }
							                   }
						                   }
					                   }
				                   }
			                   });
		}


		/// <summary>
		/// Doubles the shorter side, or the height when both are equal: 512x512 becomes 512x1024
		/// and then 1024x1024. Nothing happens once a side would pass 2048.
		/// </summary>
		private void EnlargeTexture()
		{
			int width = _texture.Width;
			int height = _texture.Height;
			if (width < height)
			{
				width *= 2;
			}
			else
			{
				height *= 2;
			}

			if (width <= 2048 && height <= 2048)
			{
				SurfaceFormat format = _texture.Format;
				bool premultAlpha = _texture.PremultipliedAlpha;

				Texture2D texture = _texture;
				// Disposal of the old texture is queued through MarshalAsync, while the field is
				// replaced immediately.
				_threadEnv.MarshalAsync(texture.Dispose);

				_texture = GraphicsDevice.CreateTexture<Texture2D>(format, width, height, premultAlpha, IntPtr.Zero);
				// The new allocator starts empty and old glyph bitmaps are not copied, so the
				// cache is cleared and every glyph must be warmed again; Changed tells dependents.
				_root = new KdTree(new Rectangle(0, 0, width, height));
				lock (_glyphs)
				{
					_glyphs.Clear();
				}

				if (Changed != null)
				{
					Changed();
				}
			}
		}


		private Rectangle? GetFreeFrame(Size frameSize)
		{
			// Insert returns null when no free region fits.
			KdNode node = _root.Insert(frameSize);
			return node != null ? (Rectangle?)node.Frame : null;
		}


		private Glyph[] GenerateGlyphs(uint[] charSet, ITtfFont ttfFont)
		{
			GlyphBatch glyphBatch = ttfFont.RenderGlyphBatch(charSet, new Size(_root.MaxFreeNodeFrame.Width, _root.MaxFreeNodeFrame.Height));
			GlyphBitmapDescription bitmapDescription = glyphBatch.BitmapDescription;

			// An empty bitmap counts as failure, just like lack of space.
			if (bitmapDescription.Pitch == 0 || bitmapDescription.Rows == 0)
			{
				ttfFont.FreeGlyphBatch(glyphBatch);
				return null;
			}

			// The frame is sized by Pitch and Rows, so the uploaded buffer fills it row by row.
			Rectangle? frame = GetFreeFrame(new Size(bitmapDescription.Pitch, bitmapDescription.Rows));
			if (!frame.HasValue)
			{
				ttfFont.FreeGlyphBatch(glyphBatch);
				return null;
			}

			Rectangle frameValue = frame.Value;
			_texture.SetSubData(bitmapDescription.Buffer, frameValue.X, frameValue.Y, frameValue.Width, frameValue.Height);
			ttfFont.FreeGlyphBatch(glyphBatch);

			var glyphs = new Glyph[glyphBatch.Glyphs.Length];
			// Example: LineHeight 20 and BaseOffset 16 give 4, which shifts each glyph's Y offset
			// down by the descent.
			int decender = ttfFont.LineHeight - ttfFont.BaseOffset;
			for (int count = 0; count < glyphs.Length; ++count)
			{
				GlyphDescription description = glyphBatch.Glyphs[count];
				int charIndex = description.CharIndex;

				// The texture rectangle is the frame origin plus the glyph's offset inside the
				// batch bitmap, and the inverse texture size is passed along with it.
				var glyph = new Glyph(charIndex,
				                               new Rectangle(frameValue.X + description.OffsetInBitmapX,
				                                             frameValue.Y + description.OffsetInBitmapY,
				                                             description.GlyphSizeWidth,
				                                             description.GlyphSizeHeight),
				                               new Point(description.GlyphOffsetX, description.GlyphOffsetY - decender),
				                               new Size(description.GlyphDimensionWidth, description.GlyphDimensionHeight),
				                               _texture.InverseWidth,
				                               _texture.InverseHeight);

				glyphs[count] = glyph;
			}

			return glyphs;
		}


		protected override void OnContextLost()
		{
			// Dropping the allocator turns WarmUp into a no-op while the context is gone.
			_root = null;
		}


		protected override void OnContextReady()
		{
			lock (_glyphs)
			{
				// Cached glyphs are dropped and the allocator is rebuilt before the texture's
				// ContextReady runs, and Changed then lets dependents warm up again.
				_glyphs.Clear();
			}
			_root = new KdTree(new Rectangle(0, 0, _texture.Width, _texture.Height));

			_texture.ContextReady();

			if (Changed != null)
			{
				Changed();
			}
		}
	}
}
