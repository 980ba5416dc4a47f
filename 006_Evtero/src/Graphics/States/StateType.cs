using Evtero.Resource.Package;

namespace Evtero.Graphics.States
{
    /// <summary>
    /// The package section each kind of state description is stored in.
    /// </summary>
    public enum StateType
    {
        Blend = SectionFetcher.BlendSection,
        Sampler = SectionFetcher.SamplerSection,
        RasterizerContext = SectionFetcher.RasterizerSection,
        Stencil = SectionFetcher.StencilSection,
        Projection = SectionFetcher.ProjectionSection,
    }
}
