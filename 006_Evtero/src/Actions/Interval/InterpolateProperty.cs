/*
 * Tweens an external property, read and written through Holder on Instance, from StartValue to
 * EndValue. Update computes the clamped time fraction the same way InterpolateIntervalAction does.
 * It then writes through the Value setter, which skips the write when the property already holds
 * the new value. Begin and End write the start and end values unconditionally, and with no Holder
 * nothing is written.
 */
using System;
using Evtero.Components;
using Evtero.Utils;
using static Evtero.Utils.Tweeners;

namespace Evtero.Actions.Interval
{
	public class InterpolateProperty <T>: AbstractIntervalAction
	{
		static readonly System.Collections.Generic.IEqualityComparer<T> Comparer = EqualityComparersFactory.DefaultFactory.GetComparer <T>();

		public IReflectComponent Instance;
		public IPropertyHolder <T> Holder;

		public InterpolateProperty()
		{
			TimeFunction = Linear.LinearOnUnitIntervalDelegate;
		}

		public Func <float, float> TimeFunction;
		public Func <T, T, float, T> InterpolateFunction;

		public override void Begin()
		{
			base.Begin();
			if(Holder != null)
			{
				Holder.Set(Instance, StartValue);
			}
		}

		public override void End()
		{
			if(Holder != null)
			{
				// EndValue is written even if the action has already finished, and before Done
				// fires from base.End.
				Holder.Set(Instance, EndValue);
			}
			base.End();
		}

		public T Value
		{
			get
			{
				if(Holder != null)
				{
					return Holder.Get(Instance);
				}
				return default(T);
			}
			protected set
			{
				if(Holder != null)
				{
					var current = Holder.Get(Instance);
					if(!Comparer.Equals(current, value))
					{
						Holder.Set(Instance, value);
					}
				}
			}
		}

		public T StartValue;
		public T EndValue;

		protected override bool Update(float elapsedtime, float lastupdatetime)
		{
			if(InterpolateFunction != null)
			{
				var time = elapsedtime / DurationInMilliseconds;
				Value = InterpolateFunction(StartValue, EndValue, TimeFunction(time < 1 ? time : 1));
			}

			return base.Update(elapsedtime, lastupdatetime);
		}
	}

}
