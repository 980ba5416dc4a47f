/*
 * Binds a built InterpolateProperty<T> to a component by setting the property holder at
 * memberIndex, cast to T, and the component as instance.
 */
using System;
using Evtero.Actions.Interval;
using Evtero.Components;

namespace Evtero.Scene.Builders.V3
{
	public class InterpolateActionConnector<T> : IConnector
	{
		public void Connect(AbstractIntervalAction action, IReflectComponent component, NodeReflectInfo reflectInfo, UInt32 memberIndex)
		{
			InterpolateProperty<T> interpolateProperty = (InterpolateProperty<T>)action;
			interpolateProperty.Holder = (IPropertyHolder<T>)reflectInfo.PropertyHolder[(int)memberIndex];
			interpolateProperty.Instance = component;
		}
	}
}
