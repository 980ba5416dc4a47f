namespace Evtero.Components
{
    public enum ComponentRemoveMode
    {
        /// <summary>
        /// Tells how far a removed component is torn down, from simple removal up to Dispose.
        /// </summary>
        Remove,
        Deinitialize,
        Dispose,
        Finalize,
        FadeOut
    }
}
