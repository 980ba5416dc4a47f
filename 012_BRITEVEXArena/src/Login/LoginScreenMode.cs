namespace BRITEVEX.Arena.Login
{
    public enum LoginScreenMode
    {
        /// <summary>
        /// Normal is zero and thus the default mode.
        /// </summary>
        Normal,

        LetUserChoose,

        LetUserChooseAfterError,

        LetUserChooseAfterConnectionError,

        ForceSocialLogin,

        RemoteRsourceDownloadLowSpaceError,

        /// <summary>
        /// The modes the login is reopened in after a failed load.
        /// </summary>
        Standard = Normal,

        ErrorStrict = LetUserChooseAfterError,

        InitiatingGame = RemoteRsourceDownloadLowSpaceError,
    }
}
