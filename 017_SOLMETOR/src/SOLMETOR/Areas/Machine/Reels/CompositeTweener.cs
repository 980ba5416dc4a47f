/*
 * Joins two easing functions into one over 0–1 progress. Before jumpPoint the first runs, after it
 * the second, each on progress rescaled to its own 0–1 range.
 */
using System;

namespace SOLMETOR.Areas.Machine.Reels
{
    public class CompositeTweener
    {
        public CompositeTweener(Func<float, float, float, float> tweener1, Func<float, float, float, float> tweener2, float jumpPoint)
        {
            _tweener1 = tweener1;
            _tweener2 = tweener2;
            _jumpPoint = jumpPoint;
        }

        public float Function(float r, float x0, float dx)
        {
            if (r < _jumpPoint)
            {
                r /= _jumpPoint;
                return _tweener1(r, x0, dx);
            }

            // With jumpPoint 0.4 and r 0.7, the second tweener gets (0.7 - 0.4) / 0.6 = 0.5.
            // jumpPoint is expected to lie strictly between 0 and 1.
            r = (r - _jumpPoint)/(1f - _jumpPoint);
            return _tweener2(r, x0, dx);
        }

        readonly float _jumpPoint;
        readonly Func<float, float, float, float> _tweener1;
        readonly Func<float, float, float, float> _tweener2;
    }
}
