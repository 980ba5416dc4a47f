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
    }
}
