namespace BRITEVEX.Machines.UI.Popups.MegaWin
{
	/// <summary>
	/// Close is the zero value, so an unset result means no sharing.
	/// </summary>
	public enum MegaWinResult
	{
        /// <summary>
        /// Закрытие попапа без действия
        /// </summary>
        Close,

        /// <summary>
        /// Закрытие попапа с вызовом экрана шаринга
        /// </summary>
        CloseAndShare,
        Continued = Close,
        Share = CloseAndShare,
        Shared = CloseAndShare
	}
}
