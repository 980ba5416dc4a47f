/*
 * Empty command type for a version query; it carries no data.
 */
namespace Communicator.Core.Commands
{
    public class GetVersionCommand
    {}
}
