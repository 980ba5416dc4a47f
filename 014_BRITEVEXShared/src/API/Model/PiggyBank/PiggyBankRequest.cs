/*
 * Authenticated piggy bank request adding no fields of its own to AuthenticatedRequestBase.
 */
using BRITEVEX.Shared.API.Model.Auth;

namespace BRITEVEX.Shared.API.Model.PiggyBank
{
    public class PiggyBankRequest : AuthenticatedRequestBase
    {
        
    }
}
