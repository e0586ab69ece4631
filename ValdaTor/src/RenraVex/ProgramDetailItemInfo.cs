/*
 * Bindable row for one entry in a course detail list. It holds identity and type, media URLs, a
 * hit count, duration and update texts, a sort order, state flags such as audition, downloaded,
 * selected and paid, per-field show flags, and a row height. Instances are gathered in
 * ProgramDetailDataInfo.ItemList, and all setters use Set, so PropertyChanged fires only when a
 * value really changes. The show flags are independent of the data they guard; setting IsShowHits
 * does not check ItemHits, for instance, so the code that builds the rows decides each flag.
 */
using Caliburn.Micro;

namespace RenraVex
{
    /// <summary>
    /// 课程详情项
    /// </summary>
    public class ProgramDetailItemInfo : PropertyChangedBase
    {
        #region 属性成员
        private int itemId;
        /// <summary>
        /// 项Id
        /// </summary>
        public int ItemId
        {
            get { return itemId; }
            set { Set(ref itemId, value); }
        }

        private string itemTitle;
        /// <summary>
        /// 项标题
        /// </summary>
        public string ItemTitle
        {
            get { return itemTitle; }
            set { Set(ref itemTitle, value); }
        }

        private string itemImgUrl;
        /// <summary>
        /// 项的图片地址
        /// </summary>
        public string ItemImgUrl
        {
            get { return itemImgUrl; }
            set { Set(ref itemImgUrl, value); }
        }

        /// <summary>
        /// ItemType and ItemLevel are plain ints; their values are defined by the code that fills
        /// them.
        /// </summary>
        private int itemType;
        /// <summary>
        /// 项的类型(Item/Group)
        /// </summary>
        public int ItemType
        {
            get { return itemType; }
            set { Set(ref itemType, value); }
        }

        private int itemLevel;
        /// <summary>
        /// 项的级别
        /// </summary>
        public int ItemLevel
        {
            get { return itemLevel; }
            set { Set(ref itemLevel, value); }
        }

        private string itemPlayUrl;
        /// <summary>
        /// 项的播放地址
        /// </summary>
        public string ItemPlayUrl
        {
            get { return itemPlayUrl; }
            set { Set(ref itemPlayUrl, value); }
        }

        private string itemDownloadUrl;
        /// <summary>
        /// 项的下载地址
        /// </summary>
        public string ItemDownloadUrl
        {
            get { return itemDownloadUrl; }
            set { Set(ref itemDownloadUrl, value); }
        }

        /// <summary>
        /// ItemHits is an int, while ItemDuration and UpdateTime are strings, so the duration and
        /// date are shown as given and are not computed or reformatted here.
        /// </summary>
        private int itemHits;
        /// <summary>
        /// 项的点击量
        /// </summary>
        public int ItemHits
        {
            get { return itemHits; }
            set { Set(ref itemHits, value); }
        }

        private string itemDuration;
        /// <summary>
        /// 项的时间
        /// </summary>
        public string ItemDuration
        {
            get { return itemDuration; }
            set { Set(ref itemDuration, value); }
        }

        private string updateTime;
        /// <summary>
        /// 更新日期
        /// </summary>
        public string UpdateTime
        {
            get { return updateTime; }
            set { Set(ref updateTime, value); }
        }

        /// <summary>
        /// ItemSort is only stored; this class does not reorder anything when it changes.
        /// </summary>
        private int itemSort;
        /// <summary>
        /// 项的排序
        /// </summary>
        public int ItemSort
        {
            get { return itemSort; }
            set { Set(ref itemSort, value); }
        }

        private bool isEnableAudition;
        /// <summary>
        /// 是否允许试听
        /// </summary>
        public bool IsEnableAudition
        {
            get { return isEnableAudition; }
            set { Set(ref isEnableAudition, value); }
        }

        private bool isDownloaded;
        /// <summary>
        /// 是否已经被下载
        /// </summary>
        public bool IsDownloaded
        {
            get { return isDownloaded; }
            set { Set(ref isDownloaded, value); }
        }

        /// <summary>
        /// IsSelected is kept even when IsShowCheckBox is false, so hiding the box does not clear a
        /// selection.
        /// </summary>
        private bool isSelected;
        /// <summary>
        /// 是否已选择
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
            set { Set(ref isSelected, value); }
        }

        private bool isShowCheckBox;
        /// <summary>
        /// 是否显示选择复选框
        /// </summary>
        public bool IsShowCheckBox
        {
            get { return isShowCheckBox; }
            set { Set(ref isShowCheckBox, value); }
        }

        private bool isShowContent;
        /// <summary>
        /// 是否显示内容
        /// </summary>
        public bool IsShowContent
        {
            get { return isShowContent; }
            set { Set(ref isShowContent, value); }
        }

        private bool isShowDuration;
        /// <summary>
        /// 是否显示时长信息
        /// </summary>
        public bool IsShowDuration
        {
            get { return isShowDuration; }
            set { Set(ref isShowDuration, value); }
        }

        private bool isShowHits;
        /// <summary>
        /// 是否显示点击量
        /// </summary>
        public bool IsShowHits
        {
            get { return isShowHits; }
            set { Set(ref isShowHits, value); }
        }

        private bool isShowImage;
        /// <summary>
        /// 是否显示图片
        /// </summary>
        public bool IsShowImage
        {
            get { return isShowImage; }
            set { Set(ref isShowImage, value); }
        }

        /// <summary>
        /// Starts as double.NaN, which a XAML Height binding treats as automatic sizing, so a row
        /// sizes to its content until a number is set. Set compares with default double equality,
        /// under which NaN equals NaN, so setting NaN again raises no change.
        /// </summary>
        private double itemHeight = double.NaN;
        /// <summary>
        /// 项的高度
        /// </summary>
        public double ItemHeight
        {
            get { return itemHeight; }
            set { Set(ref itemHeight, value); }
        }       
        
        /// <summary>
        /// IsPay is a separate flag from IsEnableAudition; whether an unpaid item may still play is
        /// decided by code that reads both.
        /// </summary>
        private bool isPay;
        /// <summary>
        /// 是否已经支付
        /// </summary>
        public bool IsPay
        {
            get { return isPay; }
            set { Set(ref isPay, value); }
        }
        #endregion
    }
}
