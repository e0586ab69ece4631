/*
 * Summarizes one course in a download list: its id, name, image URL, paid flag, a count of
 * downloaded items, a total size text and the list of ArticleDownloadItemInfo entries. Setters use
 * Set and raise PropertyChanged only on a change.
 */
using Caliburn.Micro;

namespace RenraVex
{
    /// <summary>
    /// 下载单项的实体
    /// </summary>
    public class ProgramDownloadItemInfo : PropertyChangedBase
    {
        #region 属性成员
        private int programId;
        /// <summary>
        /// 课程Id
        /// </summary>
        public int ProgramId 
        {
            get { return programId; }
            set { Set(ref programId, value); }
        }

        private string programName;
        /// <summary>
        /// 课程名称
        /// </summary>
        public string ProgramName
        {
            get { return programName; }
            set { Set(ref programName, value); }
        }

        private string programImageUrl;
        /// <summary>
        /// 课程图片Url
        /// </summary>
        public string ProgramImageUrl
        {
            get { return programImageUrl; }
            set { Set(ref programImageUrl, value); }
        }

        /// <summary>
        /// ArticleDownloadNum is not computed from ArticleList, so adding or removing articles
        /// leaves it unchanged until it is set again.
        /// </summary>
        private int articleDownloadNum;
        /// <summary>
        /// 单项下载数量
        /// </summary>
        public int ArticleDownloadNum
        {
            get { return articleDownloadNum; }
            set { Set(ref articleDownloadNum, value); }
        }

        private bool programIsPay;
        /// <summary>
        /// 课程是否支付
        /// </summary>
        public bool ProgramIsPay
        {
            get { return programIsPay; }
            set { Set(ref programIsPay, value); }
        }

        /// <summary>
        /// DownloadTotalSize is already a display string; nothing here sums sizes from the
        /// articles.
        /// </summary>
        private string downloadTotalSize;
        /// <summary>
        /// 下载总的大小
        /// </summary>
        public string DownloadTotalSize
        {
            get { return downloadTotalSize; }
            set { Set(ref downloadTotalSize, value); }
        }

        /// <summary>
        /// ArticleList is null until assigned, and replacing it notifies only when the reference
        /// differs.
        /// </summary>
        private BindableCollection<ArticleDownloadItemInfo> articleList;
        /// <summary>
        /// 文章列表
        /// </summary>
        public BindableCollection<ArticleDownloadItemInfo> ArticleList
        {
            get { return articleList; }
            set { Set(ref articleList, value); }
        }
        #endregion
    }
}
