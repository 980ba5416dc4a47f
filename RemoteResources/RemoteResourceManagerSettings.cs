namespace RemoteResources
{
    /// <summary>
    /// Settings shared by the remote resource managers; none are read yet.
    /// </summary>
    public class RemoteResourceManagerSettings
    {
    }
}
