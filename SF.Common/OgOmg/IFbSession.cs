namespace SF.Common.OgOmg
{
    /// <summary>
    /// The device's Facebook session.
    /// </summary>
    public interface IFbSession
    {
    }
}
