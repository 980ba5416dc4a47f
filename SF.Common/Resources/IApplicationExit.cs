using System.Threading.Tasks;

namespace SF.Common.Resources
{
    /// <summary>
    /// Asks the player whether to leave the app; true means leave.
    /// </summary>
    public interface IApplicationExit
    {
        Task<bool> PromptExit();
    }
}
