/*
 * Contract for filling a given UserInfo object asynchronously with user data.
 */
using System.Threading.Tasks;

namespace Communicator.Core
{
    public interface ICommunicatorGameInfo
    {
        Task FillUserInfo(UserInfo ui);
    }
}
