/*
 * Binds a parameterless method action to a component. It unwraps the IntervalAction made by
 * BuildMethodAction, then sets the method holder at memberIndex and the component as instance.
 */
using System;
using Evtero.Actions;
using Evtero.Actions.Interval;
using Evtero.Components;

namespace Evtero.Scene.Builders.V3
{
	public class FuncActionConnector : IConnector
	{
		public void Connect(AbstractIntervalAction action, IReflectComponent component, NodeReflectInfo reflectInfo, UInt32 memberIndex)
		{
			IntervalAction interpolateProperty = (IntervalAction)action;
			MethodAction methodAction = (MethodAction)interpolateProperty.Action;
			methodAction.Holder = reflectInfo.MethodHolder[(int)memberIndex];
			methodAction.Instance = component;
		}
	}
}
