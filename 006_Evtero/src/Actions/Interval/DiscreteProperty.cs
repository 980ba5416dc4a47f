/*
 * Works like DiscreteIntervalAction, but the value lives in an external property reached through
 * Holder on Instance. Begin writes StartValue, and the Value setter writes only when the current
 * property value differs. With no Holder nothing is written and Value reads as default.
 */
using Evtero.Components;
using Evtero.Utils;

namespace Evtero.Actions.Interval
{
	public class DiscreteProperty <T>: AbstractIntervalAction
	{
		static readonly System.Collections.Generic.IEqualityComparer<T> Comparer = EqualityComparersFactory.DefaultFactory.GetComparer <T>();

		public IReflectComponent Instance;
		public IPropertyHolder <T> Holder;

		public T StartValue;

		public override void Begin()
		{
			base.Begin();
			if(Holder != null)
			{
				Holder.Set(Instance, StartValue);
			}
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
	}
}
