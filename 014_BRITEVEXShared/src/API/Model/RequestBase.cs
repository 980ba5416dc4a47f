/*
 * Empty base type for request objects, extended by AuthenticatedRequestBase.
 */
namespace BRITEVEX.Shared.API.Model
{
    public abstract class RequestBase
    {
    }
}
