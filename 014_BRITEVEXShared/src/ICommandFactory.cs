/*
 * Returns a command of whatever type T is asked for; T has no constraint.
 */
namespace BRITEVEX.Shared
{
    public interface ICommandFactory
    {
        T Get<T>();
    }
}
