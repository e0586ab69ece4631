/*
 * Carries one resource entry for lists, playback and download: identity, name, images, type, hits,
 * level, size and sort order, then play and download addresses, payment fields, video flags,
 * checkbox state, download state and album fields for picture-book lists. Each property is a
 * backing field behind Set, which raises PropertyChanged only when the new value differs by
 * default equality. The groups are split by divider comments but share one object, so unset groups
 * stay at their defaults. No property is derived from another; for example IsShowSize does not
 * look at ArticleSize.
 */
using Caliburn.Micro;

namespace RenraVex
{
    /// <summary>
    /// 资源项的拓展信息，包含视频大小、播放、下载等信息
    /// </summary>
    public class ResourceItemInfoEx : PropertyChangedBase
    {
        /// <summary>
        /// 资源ID
        /// </summary>
        private int articleId;

        /// <summary>
        /// Id is a plain int; an unset instance reads 0.
        /// </summary>
        public int ArticleId
        {
            get { return articleId; }
            set { this.Set(ref articleId, value, nameof(ArticleId)); } 
        }

        /// <summary>
        /// 资源名称
        /// </summary>
        private string articleName;

        public string ArticleName
        {
            get { return articleName; }
            set { this.Set(ref articleName, value, nameof(ArticleName)); }     
        }

        /// <summary>
        /// 资源图片
        /// </summary>
        private string articleImgUrl;

        /// <summary>
        /// Image addresses are held as strings and not validated, so a null or empty value is
        /// stored as given.
        /// </summary>
        public string ArticleImgUrl
        {
            get { return articleImgUrl; }
            set { this.Set(ref articleImgUrl, value, nameof(ArticleImgUrl)); }
        }

        /// <summary>
        /// 资源视频预览图
        /// </summary>
        private string articleVideoImgUrl;

        public string ArticleVideoImgUrl
        {
            get { return articleVideoImgUrl; }
            set { this.Set(ref articleVideoImgUrl, value, nameof(ArticleVideoImgUrl)); }
        }

        /// <summary>
        /// 资源类型
        /// </summary>
        private int articleType;

        public int ArticleType
        {
            get { return articleType; }
            set { this.Set(ref articleType, value, nameof(ArticleType)); } 
        }

        /// <summary>
        /// 资源点击次数
        /// </summary>
        private int articleHits;

        public int ArticleHits
        {
            get { return articleHits; }
            set { this.Set(ref articleHits, value, nameof(ArticleHits)); }
        }

        /// <summary>
        /// 资源级别
        /// </summary>
        private int articleLevel;
        public int ArticleLevel
        {
            get { return articleLevel; }
            set { this.Set(ref articleLevel, value, nameof(ArticleLevel)); }
        }

        /// <summary>
        /// 资源大小
        /// </summary>
        private double articleSize;

        /// <summary>
        /// The size unit is not fixed here. Whether it is displayed depends only on IsShowSize, so
        /// a size of 0 is still shown if that flag is true.
        /// </summary>
        public double ArticleSize
        {
            get { return articleSize; }
            set { this.Set(ref articleSize, value, nameof(ArticleSize)); }
        }

        /// <summary>
        /// 是否显示大小
        /// </summary>
        private bool isShowSize;

        public bool IsShowSize
        {
            get { return isShowSize; }
            set { this.Set(ref isShowSize, value, nameof(IsShowSize)); }   
        }

        /// <summary>
        /// 排序
        /// </summary>
        private int articleSort;

        /// <summary>
        /// ArticleSort is only stored; this class does no ordering by it.
        /// </summary>
        public int ArticleSort
        {
            get { return articleSort; }
            set { this.Set(ref articleSort, value, nameof(ArticleSort)); }
        }

        //--------------------------播放视频时使用------------------------------
            
        /// <summary>
        /// 资源播放地址
        /// </summary>
        private string articlePlayUrl;

        /// <summary>
        /// ArticlePlayUrl and YouKuVideoId are separate fields. Neither is filled from the other,
        /// and both may be set at once.
        /// </summary>
        public string ArticlePlayUrl
        {
            get { return articlePlayUrl; }
            set { this.Set(ref articlePlayUrl, value, nameof(ArticlePlayUrl)); }
        }

        /// <summary>
        /// 优酷视频的唯一标识
        /// </summary>
        private string youKuVideoId;

        public string YouKuVideoId
        {
            get { return youKuVideoId; }
            set { this.Set(ref youKuVideoId, value, nameof(YouKuVideoId)); }
        }

        //--------------------------资源下载时使用------------------------------

        /// <summary>
        /// 资源下载地址
        /// </summary>
        private string articleDownloadUrl;
        public string ArticleDownloadUrl
        {
            get { return articleDownloadUrl; }
            set { this.Set(ref articleDownloadUrl, value, nameof(ArticleDownloadUrl)); }
        }

        /// <summary>
        /// 资源编号
        /// </summary>
        private int articleVideoNo;
        public int ArticleVideoNo
        {
            get { return articleVideoNo; }
            set { this.Set(ref articleVideoNo, value, nameof(ArticleVideoNo)); }
        }

        /// <summary>
        /// 是否收费
        /// </summary>
        private bool isWantPay;

        public bool IsWantPay
        {
            get { return isWantPay; }
            set { this.Set(ref isWantPay, value, nameof(IsWantPay)); }
        }

        /// <summary>
        /// 收费价格
        /// </summary>
        private double payPrice;

        /// <summary>
        /// PayPrice is not cleared when IsWantPay is false, and IsPurchased is not derived from
        /// either, so a price set earlier remains until replaced. Doubles compare by value, so
        /// assigning 9.9 over 9.9 raises nothing.
        /// </summary>
        public double PayPrice
        {
            get { return payPrice; }
            set { this.Set(ref payPrice, value, nameof(PayPrice)); }
        }

        /// <summary>
        /// 是否已购买
        /// </summary>
        private bool isPurchased;

        public bool IsPurchased
        {
            get { return isPurchased; }
            set { this.Set(ref isPurchased, value, nameof(IsPurchased)); }
        }


        /// <summary>
        /// 是否是M3U8视频
        /// </summary>
        private bool isM3U8Video;

        /// <summary>
        /// IsM3U8Video and IsEncrypt are set by the caller. Nothing here inspects ArticlePlayUrl to
        /// derive them.
        /// </summary>
        public bool IsM3U8Video
        {
            get { return isM3U8Video; }
            set { this.Set(ref isM3U8Video, value, nameof(IsM3U8Video)); }
        }

        /// <summary>
        /// 是否是加密视频
        /// </summary>
        private bool isEncrypt;
        public bool IsEncrypt
        {
            get { return isEncrypt; }
            set { this.Set(ref isEncrypt, value, nameof(IsEncrypt)); }
        }
        
        /// <summary>
        /// checkbox是否选中
        /// </summary>
        private bool isChecked;

        /// <summary>
        /// IsChecked can stay true while IsShowCheckBox is false, because hiding the box does not
        /// clear the selection.
        /// </summary>
        public bool IsChecked
        {
            get { return isChecked; }
            set { this.Set(ref isChecked, value, nameof(IsChecked)); }
        }

        /// <summary>
        /// 是否显示CheckBox选择按钮
        /// </summary>
        private bool isShowCheckBox;

        public bool IsShowCheckBox
        {
            get { return isShowCheckBox; }
            set { this.Set(ref isShowCheckBox, value, nameof(IsShowCheckBox)); }
        }

        /// <summary>
        /// 表示视频是否下载
        /// </summary>
        private bool isDownloaded;

        /// <summary>
        /// IsDownloaded is not tied to ArticleDownloadUrl or to any file check in this class.
        /// </summary>
        public bool IsDownloaded
        {
            get { return isDownloaded; }
            set { this.Set(ref isDownloaded, value, nameof(IsDownloaded)); }
        }

        //-----------------最新绘本使用--------------------
        /// <summary>
        /// 资源发布时间
        /// </summary>
        private string articlePubTime;
        /// <summary>
        /// Publication time is held as text, and no date parsing happens in this class.
        /// </summary>
        public string ArticlePubTime
        {
            get { return articlePubTime; }
            set { this.Set(ref articlePubTime, value, nameof(ArticlePubTime)); }
        }

        /// <summary>
        /// 专辑Id
        /// </summary>
        private int programId;
        /// <summary>
        /// ProgramId, ProgramName and ProgramImage describe the album beside the article's own
        /// ArticleId, ArticleName and ArticleImgUrl, and are set independently of them.
        /// </summary>
        public int ProgramId
        {
            get { return programId; }
            set { this.Set(ref programId, value, nameof(ProgramId)); }
        }

        /// <summary>
        /// 专辑名称
        /// </summary>
        private string programName;
        public string ProgramName
        {
            get { return programName; }
            set { this.Set(ref programName, value, nameof(ProgramName)); }
        }

        /// <summary>
        /// 专辑图片
        /// </summary>
        private string programImage;
        public string ProgramImage
        {
            get { return programImage; }
            set { this.Set(ref programImage, value, nameof(ProgramImage)); }
        }
    }
}
