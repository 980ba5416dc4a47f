/*
 * Holds a value of type T for a fixed duration and reports it through ValueChange. Begin resets
 * the value to StartValue and always raises the event. Later changes go through the Value setter,
 * which raises the event only when the comparer sees a different value. Completion comes from the
 * base duration check.
 */
using System;
using Evtero.Utils;

namespace Evtero.Actions.Interval
{
	public class DiscreteIntervalAction <T> : AbstractIntervalAction
	{
		static readonly System.Collections.Generic.IEqualityComparer<T> Comparer = EqualityComparersFactory.DefaultFactory.GetComparer <T>();

		T _val;

		public T StartValue;
		
		public event Action<T> ValueChange;

		public override void Begin()
		{
			base.Begin();
			_val = StartValue;

			if(ValueChange != null) { ValueChange(_val); }
		}

		public DiscreteIntervalAction <T> WithParameters(float duration, T value)
		{
			// The float duration is truncated, so 250.9 becomes 250.
			DurationInMilliseconds = (int)duration;
			StartValue = value;
			return this;
		}

		public DiscreteIntervalAction <T> WithValue(T start)
		{
			StartValue = start;
			return this;
		}

		public T Value
		{
			get
			{
				return _val;
			}
			protected set
			{
				if(!Comparer.Equals(_val, value))
				{
					_val = value;
					if(ValueChange != null)
					{
						ValueChange(_val);
					}
				}
			}
		}
	}
}
