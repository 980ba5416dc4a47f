namespace BRITEVEX.Shared.Common.Model
{
    /// <summary>
    /// A category of custom sound; ICustomSoundModel is typed by it.
    /// </summary>
    public interface ICustomSoundType
    {
    }
}
