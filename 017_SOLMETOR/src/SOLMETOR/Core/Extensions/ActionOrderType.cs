namespace SOLMETOR.Core.Extensions
{
    /// <summary>
    /// Whether a lazy animation runs after the ones before it or together with them.
    /// </summary>
    public enum ActionOrderType
    {
        Sequence,
        Parallel
    }
}
