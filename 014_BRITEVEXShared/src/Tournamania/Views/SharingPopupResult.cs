/*
 * Close is 0, and CloseAndShare and ShareAndClose are both 1.
 */
namespace BRITEVEX.Shared.Tournamania.Views
{
    public enum SharingPopupResult
    {
        Close = 0,
        CloseAndShare,
        ShareAndClose = CloseAndShare
    }
}
