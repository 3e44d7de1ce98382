/*
 * Stages of a download reported to a listener: ready, in progress, ended.
 */
namespace MintPadCore.Data
{
    public enum HttpDownloadStatus
    {
        DOWNLOAD_READY,
        DOWNLOADING,
        DOWNLOAD_END
    }
}
