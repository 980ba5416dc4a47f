/*
 * Empty command; its type alone makes up the whole user-info request.
 */
namespace Communicator.Core.Commands
{
    public class GetUserInfoCommand
    {}
}
