namespace RemoteResources
{
    public class RemoteResourceDownloaderSettings
    {
        public RemoteResourceDownloaderSettings()
        {
            ThrowOnResourceVerifyError = true;
        }

        /// <summary>
        /// When set, a downloaded file that fails verification is deleted and the download fails
        /// with RemoteResourceInvalidException; otherwise the file is kept and a warning logged.
        /// </summary>
        public bool ThrowOnResourceVerifyError { get; set; }
    }
}
