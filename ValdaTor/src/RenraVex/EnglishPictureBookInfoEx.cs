/*
 * Wraps an EnglishPictureBookInfo with the state for showing its download: a downloaded flag, a
 * show flag, a status text, a progress value, a timestamp and a control width. Each setter uses
 * Caliburn.Micro's Set, so bindings refresh only when a value actually changes. None of these
 * values is derived from another.
 */
using Caliburn.Micro;

namespace RenraVex
{
    public class EnglishPictureBookInfoEx : PropertyChangedBase
    {
        /// <summary>
        /// 绘本信息
        /// </summary>
        public EnglishPictureBookInfo BookInfo
        {

            get { return bookInfo; }
            set { Set(ref bookInfo, value); }
        }
        private EnglishPictureBookInfo bookInfo;

        /// <summary>
        /// 是否下载课本
        /// </summary>
        public bool IsDownloadBook
        {

            get { return isDownloadBook; }
            // IsDownloadBook and IsShowDownloadBook are not linked, so marking a book downloaded
            // does not change whether the download content is shown; callers set both.
            set { Set(ref isDownloadBook, value); }
        }
        private  bool isDownloadBook;

        /// <summary>
        /// 是否显示下载内容
        /// </summary>
        public bool IsShowDownloadBook
        {

            get { return isShowDownloadBook; }
            set { Set(ref isShowDownloadBook, value); }
        }
        private  bool isShowDownloadBook;

        /// <summary>
        /// 下载状态文本
        /// </summary>
        public string DownloadStatusText
        {

            get { return downloadStatusText; }
            set { Set(ref downloadStatusText, value); }
        }
        private  string downloadStatusText;

        /// <summary>
        /// 下载进度条的数值
        /// </summary>
        public int PercentValue
        {

            get { return percentValue; }
            // The progress value is not clamped, so passing 150 or -5 stores and notifies exactly
            // that number.
            set { Set(ref percentValue, value); }
        }
        private  int percentValue;

        /// <summary>
        /// 下载时的时间戳
        /// </summary>
        public long Timestamp
        {

            get { return timestamp; }
            // The timestamp is a long stored as given; its unit and starting point are fixed by
            // whoever sets it, not by this class.
            set { Set(ref timestamp, value); }
        }
        private  long timestamp;

        /// <summary>
        /// 控件宽
        /// </summary>
        public double Width
        {

            get { return width; }
            set { Set(ref width, value); }
        }
        private double width;

    }
}
