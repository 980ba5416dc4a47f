/*
 * Invokes the method behind Holder on Instance once, passing Param. Param is read when the call
 * happens, so it can still change until then.
 */
using Evtero.Components;

namespace Evtero.Actions
{
	public class MethodParamAction<T>: AbstractFuncAction
	{
		public IReflectComponent Instance;
		public IMethodHolder<T> Holder;

		/// <summary>
		/// Parameter of invoke.
		/// </summary>
		public T Param;

		protected override void DoFunction()
		{
			if(Holder != null)
			{
				Holder.Invoke(Instance, Param);
			}
		}

		public MethodParamAction(bool doActionOnEnd = true)
			: base(doActionOnEnd)
		{
		}
	}
}
