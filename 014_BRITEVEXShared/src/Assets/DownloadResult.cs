using System;

namespace BRITEVEX.Shared.Assets
{
    /// <summary>
    /// The outcome of waiting for one package download.
    /// </summary>
    public class DownloadResult
    {
        public bool IsSuccess;
        public bool IsCanceled;
        public Exception Error;
    }
}
