/*
 * Plain data holder for textbook reset, download, progress, pause, delete and VIP-prompt state; it
 * raises no change notifications.
 */
namespace RenraVex
{
    public class TextBookMessageTran
    {
        /// <summary>
        /// 获取或设置是否重置
        /// </summary>
        public bool IsReset { get; set; }

        /// <summary>
        /// 获取或设置是否下载
        /// </summary>
        public bool IsDownload { get; set; }

        /// <summary>
        /// 获取或设置下载的课本数量
        /// </summary>
        public int DownloadNum { get; set; }

        public bool IsDownloadTran { get; set; }

        public int DownloadBookId { get; set; }

        public bool IsDownloadPause { get; set; }

        /// <summary>
        /// Nothing here keeps DownloadPercent within 0–100.
        /// </summary>
        public int DownloadPercent { get; set; }

        public int AddSource { get; set; }

        public bool IsDel { get; set; }

        public bool IsWantVIPPrompt { get; set; }
    }
}
