namespace MintPadCore.Data
{
    /// <summary>
    /// Implemented by the caller of HttpUtil.HttpDownload to follow its progress.
    /// </summary>
    public interface HttpDownloadListener
    {
        void DownloadStatusChanged(HttpDownloadStatus status, object value, object extra);
    }
}
