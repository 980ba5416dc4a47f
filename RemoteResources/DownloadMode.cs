namespace RemoteResources
{
    /// <summary>
    /// What the current connection lets the manager download: nothing, everything wanted, or only
    /// what was allowed on mobile data.
    /// </summary>
    public enum DownloadMode
    {
        None,
        Wifi,
        Mobile,
    }
}
