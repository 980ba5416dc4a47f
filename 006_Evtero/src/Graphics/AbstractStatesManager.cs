/*
 * Caches graphics state objects keyed by their descriptions, creating each missing one through the
 * device. The blend variant supplies a field-by-field comparer so that equal descriptions map to
 * the same entry. Its manager resolves six commonly used blend states once at construction and
 * exposes them as fields, so callers can use them without a lookup.
 */
using System.Collections.Generic;

using Evtero.Utils;

namespace Evtero.Graphics
{
	public abstract class AbstractStatesManager<TState, TDescription> : AbstractResourceManager<TState, TDescription>
		where TState : class, System.IDisposable
	{
		public readonly IGraphicsDevice Device;

		protected AbstractStatesManager(IMarshaller marshaller, IGraphicsDevice device, IEqualityComparer<TDescription> comparer)
			: base(marshaller, comparer)
		{
			Device = device;
		}

		/// <summary>
		/// Builds a new state of type TState from the description through the device; the comparer
		/// handed to the base decides when two descriptions count as the same.
		/// </summary>
		protected override TState CreateResource(TDescription description)
		{
			return Device.CreateState<TState>(description);
		}
	}

	public class BlendDescriptionComparer : IEqualityComparer<States.BlendDescription>
	{
		public bool Equals(States.BlendDescription x, States.BlendDescription y)
		{
			return x.Enable == y.Enable &&
				x.BlendFunction == y.BlendFunction &&
				x.BlendAlphaFunction == y.BlendAlphaFunction &&
				x.DestinationAlphaBlendFactor == y.DestinationAlphaBlendFactor &&
				x.DestinationBlendFactor == y.DestinationBlendFactor &&
				x.SourceAlphaBlendFactor == y.SourceAlphaBlendFactor &&
				x.SourceBlendFactor == y.SourceBlendFactor &&
				x.ColorWriteMask == y.ColorWriteMask;
		}

		/// <summary>
		/// XORs the same fields Equals compares, so equal descriptions always hash alike. Differing
		/// descriptions can still collide, for example when two fields swap values, which only
		/// costs an extra Equals call.
		/// </summary>
		public int GetHashCode(States.BlendDescription obj)
		{
			return (obj.Enable ? 1 : 0) ^
				(int)obj.BlendAlphaFunction ^
				(int)obj.BlendFunction ^
				(int)obj.SourceAlphaBlendFactor ^
				(int)obj.SourceBlendFactor ^
				(int)obj.DestinationBlendFactor ^
				(int)obj.DestinationAlphaBlendFactor ^
				(int)obj.ColorWriteMask;
		}
	}

	public class BlendStatesManager : AbstractStatesManager<States.BlendState, States.BlendDescription>
	{
		public readonly States.BlendState Disabled;
		public readonly States.BlendState AlphaBlend;
		public readonly States.BlendState NonPremultAlphaBlend;
		public readonly States.BlendState DisabledWriteMaskNone;
		public readonly States.BlendState AdditiveBlend;
		public readonly States.BlendState NonPremultAdditiveBlend;

		public BlendStatesManager(IThreadEnvironment environment, IGraphicsDevice device)
			: base(environment, device, StaticSingleton<BlendDescriptionComparer>.Instance)
		{
			Disabled = GetResource(States.BlendDescription.Disabled);
			AlphaBlend = GetResource(States.BlendDescription.AlphaBlend);
			NonPremultAlphaBlend = GetResource(States.BlendDescription.NonPremultAlphaBlend);
			DisabledWriteMaskNone = GetResource(States.BlendDescription.DisabledWriteMaskNone);
			AdditiveBlend = GetResource(States.BlendDescription.AdditiveBlend);
			NonPremultAdditiveBlend = GetResource(States.BlendDescription.NonPremultAdditiveBlend);
		}
	}
}
