/*
 * Invokes the method behind Holder on Instance once. With no Holder it still finishes but calls
 * nothing.
 */
using Evtero.Components;

namespace Evtero.Actions
{
	public class MethodAction: AbstractFuncAction
	{
		public IReflectComponent Instance;
		public IMethodHolder Holder;

		protected override void DoFunction()
		{
			if(Holder != null)
			{
				Holder.Invoke(Instance);
			}
		}

		public MethodAction(bool doOnEnd)
			: base(doOnEnd)
		{
		}
	}
}
