namespace RemoteResources
{
    public interface IVersionComparer
    {
        int CompareVersions(string versionA, string versionB);
    }

    /// <summary>
    /// Compares the versions of two resources: -1, 0 or 1.
    /// </summary>
    public interface IVersionComparer<T> : IVersionComparer
    {
        int Compare(T resourceA, T resourceB);
    }
}
