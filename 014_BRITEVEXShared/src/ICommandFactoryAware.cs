/*
 * Exposes a command factory through a read-only property.
 */
namespace BRITEVEX.Shared
{
    public interface ICommandFactoryAware
    {
        ICommandFactory CommandFactory { get; }
    }
}
