/*
 * Empty reply type for commands that return no data.
 */
namespace Communicator.Core.Responses
{
    public class NullResponse
    {}
}
