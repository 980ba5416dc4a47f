namespace SF.Common.Screen
{
    /// <summary>
    /// Placeholders in resource names; AspectRatio is replaced by AspectRatio.AsAspectString().
    /// </summary>
    public static class Tokens
    {
        public const string AspectRatio = "@";
    }
}
