/*
 * Decodes JPEG, PNG or GIF streams into Android bitmaps and exposes each one as a single-level
 * engine image. CreateImage can first run a bounds-only pass to pick a sample size, then decodes
 * and scales to the requested size. The constructor locks the bitmap pixels and publishes that
 * pointer as mipmap level zero until Dispose unlocks and frees the bitmap.
 */
using System;
using System.IO;
using Android.Graphics;
using Evtero.Images;
using Evtero.Graphics;
using Evtero.Renderers;

namespace Evtero.Platform.Android
{
	class AndroidImage : Image
	{
		private readonly Bitmap _bitmap;
		private readonly MipmapArray _mipmapArray;
		private readonly SurfaceFormat _format;

		/// <summary>
		/// Returns null when decoding fails or the bitmap has no config. When scaling is requested
		/// the stream must be seekable, because it is rewound for the second pass.
		/// </summary>
		public static AndroidImage CreateImage(Stream st, ImageOption option)
		{
			AndroidImage image = null;
			using (var options = new global::Android.Graphics.BitmapFactory.Options())
			{
				options.InInputShareable = true;
			    options.InPurgeable = true;
			    
			    Bitmap bitmap;
			    
			    if((option.Scale & ScaleOption.Scale) != 0)
				{
					// This first decode only fills OutWidth and OutHeight, so the source size is
					// known before any pixels are allocated.
					options.InJustDecodeBounds = true;
					BitmapFactory.DecodeStream(st, null, options);
				 
					if((option.Scale & ScaleOption.Proportional) != 0)
					{
						var scaleFactor = Stretch.CalculateScale(StretchMode.Fit, StretchDirection.Both,new SizeF(option.OutWidth,option.OutHeight),new SizeF(options.OutWidth,options.OutHeight));
						option.OutWidth = (int)(options.OutWidth * scaleFactor.X);
						option.OutHeight = (int)(options.OutHeight * scaleFactor.Y);
					}

					// Integer division gives a whole shrink factor per axis, and the smaller
					// factor is used so the sampled bitmap stays at least the target size. For a
					// 2048x1024 source and a 512x512 target, scaleX is 4 and scaleY is 2, so
					// InSampleSize is 2 and the decode gives 1024x512, which is then scaled to
					// 512x512.
					var scaleX = options.OutWidth / option.OutWidth;
					var scaleY = options.OutHeight / option.OutHeight;
					options.InSampleSize = scaleX < scaleY ? scaleX : scaleY;
				 
					options.InJustDecodeBounds = false;
					st.Seek(0, SeekOrigin.Begin);
					  
				    var origin = BitmapFactory.DecodeStream(st, null, options);
				    bitmap = origin == null ? null : Bitmap.CreateScaledBitmap(origin, option.OutWidth, option.OutHeight, false);
				    // CreateScaledBitmap can return the same bitmap, so the source is freed only
				    // when a new one was made.
				    if (bitmap != origin)
				    {
				        origin.Dispose();
				    }
				}
				else
				{
					bitmap = BitmapFactory.DecodeStream(st, null, options);
				}
				
				if(bitmap != null)
				{
					// Bitmaps whose config is null are freed and not wrapped, so the caller gets
					// null.
					if (bitmap.GetConfig() != null)
					{
						image = new AndroidImage(bitmap);
					}
					else
					{
						bitmap.Dispose();
					}
				}
			}
			return image;
		}

		public AndroidImage(Bitmap bitmap)
		{
			_bitmap = bitmap;
			_format = ConvertFormat(bitmap.GetConfig());
			_mipmapArray = new MipmapArray(new LevelDescription[1], new IntPtr[1]);
			_mipmapArray.Descriptions[0].Width = _bitmap.Width;
			_mipmapArray.Descriptions[0].Height = _bitmap.Height;
			_mipmapArray.Descriptions[0].Pitch = _bitmap.RowBytes;
			// The pixels stay locked for the image's lifetime so the level-zero pointer stays
			// valid; Dispose unlocks them.
			_mipmapArray.Data[0] = bitmap.LockPixels();
		}
		
		public override bool PremultipliedAlpha
		{
			get { return true; }
		}

		public override SurfaceFormat GetFormat()
		{
			return _format;
		}

        public override int GetWidth()
        {
            return _mipmapArray.Descriptions[0].Width;
        }

        public override int GetHeight()
        {
            return _mipmapArray.Descriptions[0].Height;
        }

        public override IntPtr GetData()
        {
            return _mipmapArray.Data[0];
        }

        public override MipmapArray MipmapArray
        {
            get { return _mipmapArray; }
        }

        private static SurfaceFormat ConvertFormat(Bitmap.Config config)
        {
	        // Any config other than the four listed falls back to Rgba8888.
	        var surfaceFormat = SurfaceFormat.Rgba8888;
	        if (config == Bitmap.Config.Argb8888)
	        {
		        surfaceFormat = SurfaceFormat.Rgba8888;
	        }
	        else if (config == Bitmap.Config.Argb4444)
	        {
		        surfaceFormat = SurfaceFormat.Rgba4444;
	        }
	        else if (config == Bitmap.Config.Rgb565)
	        {
		        surfaceFormat = SurfaceFormat.Rgb565;
	        }
	        else if (config == Bitmap.Config.Alpha8)
	        {
		        surfaceFormat = SurfaceFormat.Alpha;
	        }
	        return surfaceFormat;
        }

        protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_bitmap.UnlockPixels();
				_bitmap.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
