using System.Collections.Generic;

using Evtero.Utils;

namespace Evtero.Graphics
{
	public class StencilDescriptionComparer : IEqualityComparer<States.StencilDescription>
	{
		public bool Equals(States.StencilDescription x, States.StencilDescription y)
		{
			return x.Enable == y.Enable &&
				x.ReferenceValue == y.ReferenceValue &&
				x.Mask == y.Mask &&
				x.WriteMask == y.WriteMask &&
				x.Function == y.Function &&
				x.Fail == y.Fail &&
				x.ZFail == y.ZFail &&
				x.ZPass == y.ZPass;
		}

		public int GetHashCode(States.StencilDescription obj)
		{
			return (obj.Enable ? 1 : 0) ^
				obj.ReferenceValue ^
				(int)obj.Mask ^
				(int)obj.WriteMask ^
				(int)obj.Function ^
				(int)obj.Fail ^
				(int)obj.ZFail ^
				(int)obj.ZPass;
		}
	}

	public class StencilStatesManager : AbstractStatesManager<States.StencilState, States.StencilDescription>
	{
		public readonly States.StencilState Disabled;

		public StencilStatesManager(IThreadEnvironment environment, IGraphicsDevice device)
			: base(environment, device, StaticSingleton<StencilDescriptionComparer>.Instance)
		{
			Disabled = GetResource(States.StencilDescription.Disabled);
		}
	}
}
