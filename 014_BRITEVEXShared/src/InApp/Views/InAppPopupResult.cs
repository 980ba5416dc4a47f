/*
 * In-app popup outcome: Closed is 0, and Action, taken, is 1.
 */
namespace BRITEVEX.Shared.InApp.Views
{
    public enum InAppPopupResult
    {
        Closed,
        Action
    }
}
