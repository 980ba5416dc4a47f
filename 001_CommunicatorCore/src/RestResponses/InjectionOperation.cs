/*
 * Same two operations and aliases as the Responses version, but a separate type in another
 * namespace.
 */
namespace Communicator.Core.RestResponses
{
    public enum InjectionOperation
    {
        Repeat,
        Cancel,
        Build = Repeat,
        Remove = Cancel
    }
}
