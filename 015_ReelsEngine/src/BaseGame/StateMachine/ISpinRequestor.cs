/*
 * Asynchronous source of spin responses, where each DoRequest call yields one response task.
 */
using ReelsEngine.BaseGame.ReelNetAPI;
using System.Threading.Tasks;

namespace ReelsEngine.BaseGame.StateMachine
{
    public interface ISpinRequestor<TResponse> where TResponse : SpinResponse
    {
        Task<TResponse> DoRequest();
    }
}
