/*
 * One queued download: where to fetch it, the folder to write into, and its queue status, which
 * starts as Waiting.
 */
namespace RaldaVel.Background
{
    /// <summary>
    /// 后台下载项
    /// </summary>
    public class BackgroundFileItem
    {
        /// <summary>
        /// 文件编号（文章Id），也是保存的文件名
        /// </summary>
        public string FileId { get; set; }

        public string DownloadUrl { get; set; }

        public string DownloadDirectory { get; set; }

        /// <summary>
        /// DownloadFileType
        /// </summary>
        public int DownloadType { get; set; }

        internal DownloadStatus Status { get; set; } = DownloadStatus.Waiting;

        /// <summary>
        /// The extension follows the type: video gives FileId.mp4 and any other type gives .mp3, so
        /// id 42 as audio saves as 42.mp3.
        /// </summary>
        internal string FileName => FileId + (DownloadType == (int)DownloadFileType.Video ? ".mp4" : ".mp3");
    }
}
