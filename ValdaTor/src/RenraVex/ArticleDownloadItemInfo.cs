/*
 * Bindable row for one downloadable article: its id, name, URL, study count, type codes, total
 * size, progress, status and pause flag. Each setter stores into its backing field through
 * Caliburn.Micro's Set, which raises PropertyChanged under the calling property's name only when
 * the new value differs from the old one, so bound views refresh on real changes only.
 */
using Caliburn.Micro;

namespace RenraVex
{
    public class ArticleDownloadItemInfo : PropertyChangedBase
    {
        private int articleId;
        /// <summary>
        /// 资源编号
        /// </summary>
        public int ArticleId
        {
            get { return articleId; }
            // Assigning the same id again raises no notification.
            set { Set(ref articleId, value); }
        }

        private string articleName;
        /// <summary>
        /// 资源名称
        /// </summary>
        public string ArticleName
        {
            get { return articleName; }
            set { Set(ref articleName, value); }
        }

        private string articleDownloadUrl;
        /// <summary>
        /// 资源下载地址
        /// </summary>
        public string ArticleDownloadUrl
        {
            get { return articleDownloadUrl; }
            set { Set(ref articleDownloadUrl, value); }
        }

        private int studyNum;
        /// <summary>
        /// 学习人数
        /// </summary>
        public int StudyNum
        {
            get { return studyNum; }
            set { Set(ref studyNum, value); }
        }

        private int articleType;
        /// <summary>
        /// 资源类型
        /// </summary>
        public int ArticleType
        {
            get { return articleType; }
            set { Set(ref articleType, value); }
        }

        private long articleTotalBytes;
        /// <summary>
        /// 数据总大小
        /// </summary>
        public long ArticleTotalBytes
        {
            get { return articleTotalBytes; }
            // A long holds sizes past int.MaxValue, which is about 2 GB.
            set { Set(ref articleTotalBytes, value); }
        }

        private int downloadProgress;
        /// <summary>
        /// 下载进度
        /// </summary>
        public int DownloadProgress
        {
            get { return downloadProgress; }
            // The setter does no clamping, so any int, including values outside 0–100, is stored
            // and shown.
            set { Set(ref downloadProgress, value); }
        }

        private int downloadStatus;
        /// <summary>
        /// 下载状态
        /// </summary>
        public int DownloadStatus
        {
            get { return downloadStatus; }
            set { Set(ref downloadStatus, value); }
        }

        private bool isPauseDownload;
        /// <summary>
        /// 暂停下载
        /// </summary>
        public bool IsPauseDownload
        {
            get { return isPauseDownload; }
            // The setter only stores and notifies; it starts or stops nothing itself.
            set { Set(ref isPauseDownload, value); }
        }

        private int resourceType;
        /// <summary>
        /// 获取或设置资源类型
        /// </summary>
        public int ResourceType
        {
            get { return resourceType; }
            // ResourceType and ArticleType are separate codes, and neither setter checks or links
            // them.
            set { Set(ref resourceType, value); }
        }

    }
}
