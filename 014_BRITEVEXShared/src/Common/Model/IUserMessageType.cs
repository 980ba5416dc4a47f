/*
 * Anything that carries a readable and settable user message type.
 */
using BRITEVEX.Shared.API.UserMessage;

namespace BRITEVEX.Shared.Common.Model
{
    public interface IUserMessageType
    {
        MessageType Type { get; set; }
    }
}
