namespace SF.Common
{
    /// <summary>
    /// Switches for where remote game packages are looked for; both are off in a release run.
    /// </summary>
    public static class RemoteResourcesMode
    {
        public static bool IsOverride;
        public static bool IsExperimental;
    }
}
