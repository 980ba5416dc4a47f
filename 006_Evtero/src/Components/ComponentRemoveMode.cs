/*
 * Many names share three values: every alias up to DelayRemove is 0. Deinitialize follows
 * DelayRemove, so it gets 1, and its aliases are 1. Dispose and its aliases are 2, then Finalize
 * 3, FadeOut 4 and View 5, which makes six distinct values.
 */
namespace Evtero.Components
{
    public enum ComponentRemoveMode
    {
        Remove,
        None = Remove,
        WithoutDispose = Remove,
        KeepAlive = Remove,
        NonRecursively = Remove,
        MakeInvisible = Remove,
        DelayRemove = Remove,
        Deinitialize,
        WithDeinit = Deinitialize,
        Default = Deinitialize,
        TryStop = Deinitialize,
        StopStreaming = Deinitialize,
        Dispose,
        DisposeAndResources = Dispose,
        DisposeComponent = Dispose,
        CascadeDispose = Dispose,
        StopAndDispose = Dispose,
        Destroy = Dispose,
        MakeDisposed = Dispose,
        Finalize,
        FadeOut,
        View
    }
}
