/*
 * Two injection operations, each with an alias: Build equals Repeat (0) and Remove equals Cancel
 * (1).
 */
namespace Communicator.Core.Responses
{
    public enum InjectionOperation
    {
        Repeat,
        Cancel,
        Build = Repeat,
        Remove = Cancel
    }
}
