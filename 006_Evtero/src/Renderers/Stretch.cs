/*
 * Computes the scale that stretches content of extent bounds into a box of extent size. Fit and
 * Pan give one uniform factor, Fill gives one per axis, and any other mode gives one.
 */
namespace Evtero.Renderers
{
	public static class Stretch
	{
		public static Vector2D CalculateScale(StretchMode stretchMode, StretchDirection stretchDirection, SizeF size, SizeF bounds)
		{
			switch (stretchMode)
			{
				case StretchMode.Fit:
				case StretchMode.Pan:
					float xs = size.Width / bounds.Width;
					float ys = size.Height / bounds.Height;
					// Example: size 200×100 with bounds 100×100 gives 2 and 1, so Fit returns
					// (1,1) and Pan returns (2,2).
					float s = stretchMode == StretchMode.Fit
						? xs < ys ? xs : ys
						: xs > ys ? xs : ys;
					switch (stretchDirection)
					{
						case StretchDirection.DownOnly:
							if (s > 1)
								s = 1;
							break;
						case StretchDirection.UpOnly:
							if (s < 1)
								s = 1;
							break;
					}
					return new Vector2D(s, s);
				case StretchMode.Fill:
					float xs2 = size.Width / bounds.Width;
					float ys2 = size.Height / bounds.Height;
					switch (stretchDirection)
					{
						// DownOnly caps each factor at 1 and UpOnly raises each to at least 1.
						case StretchDirection.DownOnly:
							if (xs2 > 1)
								xs2 = 1;
							if (ys2 > 1)
								ys2 = 1;
							break;
						case StretchDirection.UpOnly:
							if (xs2 < 1)
								xs2 = 1;
							if (ys2 < 1)
								ys2 = 1;
							break;
					}
					return new Vector2D(xs2, ys2);
			}
			return Vector2D.One;
		}
	}
}
