namespace RemoteResources
{
    /// <summary>
    /// Settings of the download queues, handed to the platform's remote resources config; none
    /// are read yet.
    /// </summary>
    public class RemoteResourceDownloadQueueSettings
    {
    }
}
