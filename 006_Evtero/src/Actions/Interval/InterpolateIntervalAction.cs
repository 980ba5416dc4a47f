/*
 * Tweens a value from StartValue to EndValue over the duration. Each Update turns elapsed time
 * into a fraction of the duration, clamps it at 1 and maps it through TimeFunction. The result
 * goes to InterpolateFunction, and the Value setter raises ValueChange only on a real change.
 * Begin and End force the start and end values and always raise the event, so handlers see both
 * ends even when frames skip them. The With methods set fields and return this for chaining.
 */
using System;
using Evtero.Utils;
using static Evtero.Utils.Tweeners;

namespace Evtero.Actions.Interval
{
	public class InterpolateIntervalAction <T> : AbstractIntervalAction
	{
		static readonly System.Collections.Generic.IEqualityComparer<T> Comparer = EqualityComparersFactory.DefaultFactory.GetComparer <T>();

		T _value;

		public InterpolateIntervalAction()
		{
			TimeFunction = Linear.LinearOnUnitIntervalDelegate;
		}

		public Func <float, float> TimeFunction;
		public Func <T, T, float, T> InterpolateFunction;

		public event Action<T> ValueChange;

		public override void Begin()
		{
			base.Begin();
			_value = StartValue;

			if(ValueChange != null) { ValueChange(_value); }
		}

		public override void End()
		{
			_value = EndValue;
			if(ValueChange != null) { ValueChange(_value); }
			// End sets EndValue and raises ValueChange even when the action has already finished.
			// It does this before base.End raises Done.
			base.End();
		}

		public T Value
		{
			get
			{
				return _value;
			}
			protected set
			{
				if(!Comparer.Equals(_value, value))
				{
					_value = value;
					if(ValueChange != null) { ValueChange(_value); }
				}
			}
		}

		public T StartValue;
		public T EndValue;

		public InterpolateIntervalAction <T> WithParameters(float duration, T start, T end, Func <T, T, float, T> intFunc)
		{
			DurationInMilliseconds = (int)duration;
			StartValue = start;
			EndValue = end;
			InterpolateFunction = intFunc;
			return this;
		}

		public InterpolateIntervalAction <T> WithParameters(float duration, T start, T end, Func <T, T, float, T> intFunc, Action <T> action)
		{
			DurationInMilliseconds = (int)duration;
			StartValue = start;
			EndValue = end;
			// Handlers are added with +=, so calling this overload or WithAction again stacks
			// them.
			ValueChange += action;
			InterpolateFunction = intFunc;
			return this;
		}

		public InterpolateIntervalAction <T> WithValues(T start, T end)
		{
			StartValue = start;
			EndValue = end;
			return this;
		}

		public InterpolateIntervalAction <T> WithTimeFunction(Func <float, float> func)
		{
			TimeFunction = func;
			return this;
		}

		public InterpolateIntervalAction <T> WithInterpolateFunction(Func<T, T, float, T> func)
		{
			InterpolateFunction = func;
			return this;
		}

		public InterpolateIntervalAction <T> WithAction(Action <T> action)
		{
			ValueChange += action;
			return this;
		}

		protected override bool Update(float elapsedtime, float lastupdatetime)
		{
			// Without an InterpolateFunction the value stays where it is and only the duration
			// check runs.
			if(InterpolateFunction != null)
			{
				// A duration of 400 with 100 elapsed gives 0.25. A duration of 0 yields NaN or
				// infinity; either fails the < 1 test and is clamped to 1, so the value jumps
				// straight to the end.
				var time = elapsedtime / DurationInMilliseconds;
				Value = InterpolateFunction(StartValue, EndValue, TimeFunction(time < 1 ? time : 1));
			}

			return base.Update(elapsedtime, lastupdatetime);
		}
	}
}
