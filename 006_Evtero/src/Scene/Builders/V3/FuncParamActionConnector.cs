/*
 * Binds a one-parameter method action to a component. It unwraps the IntervalAction, then sets the
 * method holder at memberIndex, cast to T, and the component as instance.
 */
using System;
using Evtero.Actions;
using Evtero.Actions.Interval;
using Evtero.Components;

namespace Evtero.Scene.Builders.V3
{
	public class FuncParamActionConnector<T> : IConnector
	{
		public void Connect(AbstractIntervalAction action, IReflectComponent component, NodeReflectInfo reflectInfo, UInt32 memberIndex)
		{
			IntervalAction interpolateProperty = (IntervalAction)action;
			MethodParamAction<T> methodAction = (MethodParamAction<T>)interpolateProperty.Action;
			methodAction.Holder = (IMethodHolder<T>)reflectInfo.MethodHolder[(int)memberIndex];
			methodAction.Instance = component;
		}
	}
}
