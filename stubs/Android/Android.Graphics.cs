// Stand-in for the Xamarin.Android host (Mono.Android): android.graphics as the project's code calls it.
// There is no image decoder here: BitmapFactory decodes nothing and answers null, as Android does
// for data it cannot decode.
using System;
using System.IO;
using Android.Content.Res;
using Android.Runtime;

namespace Android.Graphics
{
	public class Point : Java.Lang.Object
	{
		public int X;
		public int Y;

		public Point (int x, int y)
		{
			X = x;
			Y = y;
		}
	}

	public sealed class Rect : Java.Lang.Object
	{
	}

	public sealed class Bitmap : Java.Lang.Object
	{
		Bitmap ()
		{
		}

		public int Width { get; }

		public int Height { get; }

		public int RowBytes { get; }

		public Config GetConfig ()
		{
			return null;
		}

		public static Bitmap CreateScaledBitmap (Bitmap src, int dstWidth, int dstHeight, bool filter)
		{
			throw new NotSupportedException ("No bitmap is ever decoded here.");
		}

		public IntPtr LockPixels ()
		{
			throw new NotSupportedException ("No bitmap is ever decoded here.");
		}

		public void UnlockPixels ()
		{
		}

		public sealed class Config : Java.Lang.Object
		{
			Config ()
			{
			}

			public static readonly Config Alpha8 = new Config ();
			public static readonly Config Argb4444 = new Config ();
			public static readonly Config Argb8888 = new Config ();
			public static readonly Config Rgb565 = new Config ();
		}
	}

	public static class BitmapFactory
	{
		public static Bitmap DecodeStream (Stream @is)
		{
			return null;
		}

		public static Bitmap DecodeStream (Stream @is, Rect outPadding, Options opts)
		{
			return null;
		}

		public static Bitmap DecodeResource (Resources res, int id)
		{
			return null;
		}

		public class Options : Java.Lang.Object
		{
			public bool InInputShareable { get; set; }

			public bool InJustDecodeBounds { get; set; }

			public bool InPurgeable { get; set; }

			public int InSampleSize { get; set; }

			public int OutHeight { get; }

			public int OutWidth { get; }
		}
	}
}

namespace Android.Graphics.Drawables
{
	public class Drawable : Java.Lang.Object
	{
	}
}
