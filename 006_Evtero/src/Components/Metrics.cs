/*
 * Fps is 0 and FramesPerSeconds aliases it, so Batches gets 1. Count ends up at 29, the number of
 * distinct values before it. Inserting a member before Count shifts Count and every value after
 * the insertion point.
 */
namespace Evtero.Components
{
    public enum Metrics
    {
        Fps,
        FramesPerSeconds = Fps,
        Batches,
        GraphicsApi,
        AudioApi,
        Gpu,
        Capabilities,
        MaxTextureSize,
        MaxTextureUnits,
        Screen,
        TotalFrames,
        TotalSeconds,
        AverageFps,
        UpdateTime,
        RenderTime,
        Overdraw,
        VerticesCount,
        ThreadsCount,
        TextureMemory,
        BinkMemory,
        AudioBufferMemory,
        FreeTypeMemory,
        UpdatedNode,
        SpriteNode,
        TextNode,
        MaskNode,
        RenderTargetNode,
        Particles,
        UsedVoices,
        ManagedVoices,
        Count
    }
}
