/*
 * Holds the layout and motion settings of the classic reels and supplies the easing and timing
 * curves the reel systems request for each reel. Every reel gets the same curves, since reelIndex
 * is ignored. Starting uses Sine.EaseOut and stopping uses Parabola, and both time functions are
 * linear.
 */
#region Using Directives

using System;
using Evtero;
using Evtero.Utils;
using static Evtero.Utils.Tweeners;
using ReelsEngine;

#endregion

namespace SOLMETOR.Areas.Machine.Reels
{
    internal class ClassicReelsConfig : IReelsConfig
    {
		/// <summary>
		/// Blends a linear curve with Elastic.EaseOut, using a parameter of 0.6.
		/// </summary>
		private readonly CompositeTweener _tweener;

		/// <summary>
		/// Holds π/2 whatever its name suggests; it is used by ElasticOut.
		/// </summary>
		private const float Pi2 = (float) Math.PI/2;

		public ClassicReelsConfig(Vector2D slotSize, Vector2D symbolSize, int reelCount, int lineCount,
            float sinScaleX = 0.15f, float sinScaleY = 0.5f, float sinOffset = 12, float brakeVelocityMultiplier = 1, int fps = 60)
        {
            SlotSize = slotSize;
            SymbolSize = symbolSize;
            ReelCount = reelCount;
            LineCount = lineCount;
            SinScaleX = sinScaleX;
            SinScaleY = sinScaleY;
            SinOffset = sinOffset;
            BrakeVelocityMultiplier = brakeVelocityMultiplier;
            FPS = fps;
			_tweener = new CompositeTweener((a, x0, dx) => x0 + Linear.LinearOnUnitInterval(a) * dx, 
				(r, x0, dx) => Elastic.EaseOut(r, x0, dx), 0.6f);
		}

        public Vector2D SlotSize { get; set; }
        public Vector2D SymbolSize { get; set; }
        /// <summary>
        /// The constructor does not set Offset, so it keeps its default unless assigned.
        /// </summary>
        public Vector2D Offset { get; set; }
        public int ReelCount { get; set; }
        public int LineCount { get; set; }
        public float SinScaleX { get; set; }
        public float SinScaleY { get; set; }
        public float SinOffset { get; set; }
        public float FPS { get; set; }
        public float BrakeVelocityMultiplier { get; set; }
        public Func<float, float, float, float> GetStartEasing(int reelIndex)
        {
			return Sine.EaseOut;
		}

        public Func<float, float, float, float> GetStopEasing(int reelIndex)
        {
			return Parabola;
        }

		public float Parabola(float v1, float v2, float t)
		{
			// The value rises with t to the tenth power, so it barely moves early and jumps late.
			// t = 0.5 covers about 0.001 of the way, t = 0.9 about 0.35, and t = 1 reaches v2.
			var delta = (v2 - v1);

			return (float)(v1 + delta * Math.Pow(t, 10));
		}

        public Func<float, float, float, float> GetStartTimeFunction(int reelIndex)
        {
			// Builds a new delegate on each call that computes x0 + LinearOnUnitInterval(a) * dx.
			Func<float, float, float, float> tempResult = 
					new Func<float, float, float, float>((float a, float x0, float dx) => { return x0 + Linear.LinearOnUnitInterval(a) * dx; });

			return tempResult;
	    }

        public Func<float, float, float, float> GetStopTimeFunction(int reelIndex)
        {
			Func<float, float, float, float> tempResult = 
					new Func<float, float, float, float>((float a, float x0, float dx) => { return x0 + Linear.LinearOnUnitInterval(a) * dx; });

			return tempResult;			
        }

        public float ElasticOut(float t)
		{
			float a = 1;
			float period = 0.1f; 
			
			// With a = 1 the phase term reduces to the period, giving 2^(-10t) * sin(5π(t - 0.1))
			// + 1. So t = 0 yields 0, and the result overshoots and then settles toward 1 as t
			// grows.
			float elasticOut = (float)(a * Math.Pow(2, -10.0f * t) * Math.Sin((t - period / Pi2 * Math.Asin(1 / a)) * Pi2 / period) + 1);

			return elasticOut;
		}
	}
}
