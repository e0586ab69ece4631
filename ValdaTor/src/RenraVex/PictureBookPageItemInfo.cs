/*
 * Describes one page of a picture book for display: the album id, page image bytes, page audio
 * bytes, the click-to-read hotspots, page number, total page count and playback speed. Setters go
 * through Set, so bound views refresh when a value is replaced with a different one.
 */
using Caliburn.Micro;

namespace RenraVex
{
    /// <summary>
    /// 绘本页面信息
    /// </summary>
    public class PictureBookPageItemInfo : PropertyChangedBase
    {
        /// <summary>
        /// 专辑ID（整本书ID）
        /// </summary>
        private int albumId;
        public int AlbumId
        {
            get { return albumId; }
            set { this.Set(ref albumId, value, nameof(AlbumId)); }
        }

        /// <summary>
        /// 当前页面图片数据
        /// </summary>
        private byte[] imageInfo;
        /// <summary>
        /// Set compares byte arrays by reference. A new image is announced only when a different
        /// array is assigned, and edits to the current array raise nothing.
        /// </summary>
        public byte[] ImageInfo
        {
            get { return imageInfo; }
            set { this.Set(ref imageInfo, value, nameof(ImageInfo)); }
        }

        /// <summary>
        /// 当前页面语音数据
        /// </summary>
        private byte[] audioInfo;
        public byte[] AudioInfo
        {
            get { return audioInfo; }
            set { this.Set(ref audioInfo, value, nameof(AudioInfo)); }
        }

        /// <summary>
        /// 点读位置信息
        /// </summary>
        private BindableCollection<ClickReadLocationInfo> locationList;
        /// <summary>
        /// Adding hotspots to the existing collection raises CollectionChanged only. Assigning a
        /// new collection raises PropertyChanged for LocationList.
        /// </summary>
        public BindableCollection<ClickReadLocationInfo> LocationList
        {
            get { return locationList; }
            set { this.Set(ref locationList, value, nameof(LocationList)); }
        }

        /// <summary>
        /// 当前页号
        /// </summary>
        private int bookPage;
        /// <summary>
        /// BookPage is not checked against TotalPage, so a page number above the total is stored as
        /// given.
        /// </summary>
        public int BookPage
        {
            get { return bookPage; }
            set { this.Set(ref bookPage, value, nameof(BookPage)); }
        }

        /// <summary>
        /// 显示总页数
        /// </summary>
        private int totalPage;
        public int TotalPage
        {
            get { return totalPage; }
            set { this.Set(ref totalPage, value, nameof(TotalPage)); }
        }

        /// <summary>
        /// 语音播放速度
        /// </summary>
        private int audioSpeed;
        public int AudioSpeed
        {
            get { return audioSpeed; }
            set { this.Set(ref audioSpeed, value, nameof(AudioSpeed)); }
        }
    }
}
