namespace SF.Common
{
    public static class GlobalDefines
    {
    }
}
