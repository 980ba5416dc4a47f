/*
 * Empty reply type; the call returns no fields to read.
 */
using BRITEVEX.Shared.API.Model;

namespace BRITEVEX.Shared.API.Model.PiggyBank
{
    public class MarkPiggyBankPopupShownResponse
    {
    }
}
