/*
 * Smooths a stream of 2D points with a trimmed mean. It keeps the latest samples in a fixed-size
 * window, sorts the X and Y coordinates separately, and averages the middle part of each. No value
 * is produced until the window is full; Reset empties the window.
 */
using System;
using System.Collections.Generic;

namespace Evtero.Utils {
    public class MedianFilter {
        public MedianFilter(int filterWindowSize, int percentageValuesForAveraging) {
            // force odd
            _filterWindowSize = (filterWindowSize & 0x0FFFFFFE) + 1;

            // Example: a window of 7 at 50 percent gives _count 3 and _index 2, so sorted entries
            // 2, 3 and 4 are averaged.
            _count = _filterWindowSize * percentageValuesForAveraging / 100;
            _index = (_filterWindowSize - _count) >> 1;
            _inverseCount = 1f / _count;
            _values = new Queue<Vector2D>(_filterWindowSize);
            _valuesArrayX = new float[_filterWindowSize];
            _valuesArrayY = new float[_filterWindowSize];
        }

        public void Reset() {
            _values.Clear();
        }

        public void AddValue(Vector2D value) {
            // The oldest sample is dropped so the queue never grows past the window size.
            if(_values.Count == _filterWindowSize)
                _values.Dequeue();
            _values.Enqueue(value);
        }

        public bool GetValue(out Vector2D result) {
            result = Vector2D.Zero;
            if(_values.Count != _filterWindowSize)
                return false;

            int i = 0;
            foreach(var value in _values) {
                _valuesArrayX[i] = value.X;
                _valuesArrayY[i++] = value.Y;
            }

            // X and Y are sorted independently, so the result's X and Y can come from different
            // samples.
            Array.Sort(_valuesArrayX);
            Array.Sort(_valuesArrayY);

            for(i = _index; i < _count + _index; i++) {
                result.X += _valuesArrayX[i];
                result.Y += _valuesArrayY[i];
            }

            result.X *= _inverseCount;
            result.Y *= _inverseCount;

            return true;
        }

        private readonly int _filterWindowSize;
        private readonly Queue<Vector2D> _values;
        private readonly int _count;
        private readonly int _index;
        private readonly float _inverseCount;
        private readonly float[] _valuesArrayX;
        private readonly float[] _valuesArrayY;
    }
}
