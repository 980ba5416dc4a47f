/*
 * Has no members, so an instance holds no reply data.
 */
namespace BRITEVEX.Shared.API.Model
{
    public class RejectGiftResponse
    {
    }
}
