/*
 * Holds one item within a lesson of the synchronized explain-and-practice maths content as a
 * bindable model. Every setter goes through Caliburn.Micro's Set, which stores the value and
 * raises PropertyChanged only when the new value differs from the stored one, so bound views
 * refresh only on real changes. The item links to its content through ProgramId and to a group
 * through GroupId. The flags are independent booleans that the class never derives from one
 * another, so whatever fills the item must set each one itself.
 */
using Caliburn.Micro;

namespace RenraVex
{
    /// <summary>
    /// 同步讲练某讲内容单项实体
    /// </summary>
    public class MathsSynchroExplainUnitItemInfo : PropertyChangedBase
    {
        #region 属性成员
        private int itemId;
        /// <summary>
        /// 单项Id
        /// </summary>
        public int ItemId
        {
            get { return itemId; }
            set { Set(ref itemId, value); }
        }

        private string itemTitle;
        /// <summary>
        /// 单项标题
        /// </summary>
        public string ItemTitle
        {
            get { return itemTitle; }
            set { Set(ref itemTitle, value); }
        }

        private int programId;
        /// <summary>
        /// 内容Id
        /// </summary>
        public int ProgramId
        {
            get { return programId; }
            set { Set(ref programId, value); }
        }

        private string itemPlayUrl;
        /// <summary>
        /// 单项播放Url
        /// </summary>
        public string ItemPlayUrl
        {
            get { return itemPlayUrl; }
            set { Set(ref itemPlayUrl, value); }
        }

        private string itemDownloadUrl;
        /// <summary>
        /// 单项下载Url
        /// </summary>
        public string ItemDownloadUrl
        {
            get { return itemDownloadUrl; }
            set { Set(ref itemDownloadUrl, value); }
        }

        private string itemThumb;
        /// <summary>
        /// 单项的封面图
        /// </summary>
        public string ItemThumb
        {
            get { return itemThumb; }
            set { Set(ref itemThumb, value); }
        }

        /// <summary>
        /// IsWantPay and IsShowVIP are stored separately, and setting one leaves the other
        /// unchanged, so a paid item shows the VIP mark only if IsShowVIP is also set.
        /// </summary>
        private bool isWantPay;
        /// <summary>
        /// 是否需要付费(即是否需要VIP)
        /// </summary>
        public bool IsWantPay
        {
            get { return isWantPay; }
            set { Set(ref isWantPay, value); }
        }

        private bool isShowVIP;
        /// <summary>
        /// 是否显示VIP标识
        /// </summary>
        public bool IsShowVIP
        {
            get { return isShowVIP; }
            set { Set(ref isShowVIP, value); }
        }

        /// <summary>
        /// The top and bottom line flags are plain stored values; nothing here computes them from
        /// the item's position in a list, so the code that builds the list must set them on each
        /// item.
        /// </summary>
        private bool isShowTopLine;
        /// <summary>
        /// 是否显示顶部线
        /// </summary>
        public bool IsShowTopLine
        {
            get { return isShowTopLine; }
            set { Set(ref isShowTopLine, value); }
        }

        private bool isShowBottomLine;
        /// <summary>
        /// 是否显示底部线
        /// </summary>
        public bool IsShowBottomLine
        {
            get { return isShowBottomLine; }
            set { Set(ref isShowBottomLine, value); }
        }

        private bool isShowStudyPos;
        /// <summary>
        /// 是否显示观看位置
        /// </summary>
        public bool IsShowStudyPos
        {
            get { return isShowStudyPos; }
            set { Set(ref isShowStudyPos, value); }
        }

        private bool isFinished;
        /// <summary>
        /// 是否已经观看完毕
        /// </summary>
        public bool IsFinished
        {
            get { return isFinished; }
            set { Set(ref isFinished, value); }
        }

        private int groupId;
        /// <summary>
        /// 项组Id
        /// </summary>
        public int GroupId
        {
            get { return groupId; }
            set { Set(ref groupId, value); }
        }
        #endregion
    }
}
