/*
 * Binds a built DiscreteProperty<T> to a component by setting the property holder at memberIndex,
 * cast to T, and the component as instance.
 */
using System;
using Evtero.Actions.Interval;
using Evtero.Components;

namespace Evtero.Scene.Builders.V3
{
	public class DiscreteActionConnector<T> : IConnector
	{
		public void Connect(AbstractIntervalAction action, IReflectComponent component, NodeReflectInfo reflectInfo, UInt32 memberIndex)
		{
			DiscreteProperty<T> interpolateProperty = (DiscreteProperty<T>)action;
			interpolateProperty.Holder = (IPropertyHolder<T>)reflectInfo.PropertyHolder[(int)memberIndex];
			interpolateProperty.Instance = component;
		}
	}
}
