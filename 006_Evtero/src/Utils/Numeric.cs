/*
 * Holds a float value between a minimum and a maximum and keeps min <= value <= max by adjusting
 * whichever input would break that order. Every assignment is reported through ValueChange with
 * all three numbers, even when nothing changed.
 */
using System;

namespace Evtero.Utils {
    public class Numeric {
        public event Action<float, float, float> ValueChange;

        public void SetValues(float minValue, float value, float maxValue) {
            // SetValues widens the range to include value rather than clamping value.
            if(minValue > value)
                minValue = value;
            if(maxValue < value)
                maxValue = value;
            _minValue = minValue;
            _value = value;
            _maxValue = maxValue;

            Update();
        }

        public float Min {
            get { return _minValue; }
            set {
                // Setting Min or Max never moves the value; a bound that would pass it is pulled
                // back to it instead.
                if(value > _value)
                    value = _value;

                _minValue = value;

                Update();
            }
        }

        public float Max {
            get { return _maxValue; }
            set {
                if(value < _value)
                    value = _value;

                _maxValue = value;

                Update();
            }
        }

        public float Value {
            get { return _value; }
            set {
                if(value < _minValue)
                    value = _minValue;
                if(value > _maxValue)
                    value = _maxValue;

                _value = value;

                Update();
            }
        }

        public float Scale(float minValue, float maxValue) {
            float k = 0;
            // A zero-width range gives k = 0, so the result is minValue. Example: range 0..10 with
            // value 5 maps onto 100..200 as 150.
            if((_maxValue - _minValue) != 0)
                k = (_value - _minValue) / (_maxValue - _minValue);

            return (maxValue - minValue) * k + minValue;
        }

        private void Update() {
            if(ValueChange != null)
                ValueChange(_minValue, _value, _maxValue);
        }

        private float _minValue;
        private float _maxValue;
        private float _value;
    }
}
