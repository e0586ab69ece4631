/*
 * Wraps a BookRankSortInfo with display state for one ranking row: a formatted use time, flags for
 * being ranked, having studied, showing a sort background and being the user's own row, plus a
 * background URL, a sort number, a rank text and a background for the own row. Setters use Set, so
 * only real changes notify.
 */
using Caliburn.Micro;

namespace RenraVex
{
    /// <summary>
    /// 排名结果实体扩展
    /// </summary>
    public class RankSortInfoEx : PropertyChangedBase
    {
        #region 属性成员
        private BookRankSortInfo rankInfo;
        /// <summary>
        /// 排名的原始信息
        /// </summary>
        public BookRankSortInfo RankInfo
        {
            get { return rankInfo; }
            set { Set(ref rankInfo, value); }
        }

        private string useTimeText;
        /// <summary>
        /// 使用时间的数据
        /// </summary>
        public string UseTimeText
        {
            get { return useTimeText; }
            set { Set(ref useTimeText, value); }
        }

        private bool isOnRank;
        /// <summary>
        /// 是否在排名里
        /// </summary>
        public bool IsOnRank
        {
            get { return isOnRank; }
            set { Set(ref isOnRank, value);  }
        }

        private bool isStudy;
        /// <summary>
        /// 是否已经开始学习
        /// </summary>
        public bool IsStudy
        {
            get { return isStudy; }
            set { Set(ref isStudy, value); }
        }

        /// <summary>
        /// IsShowSortBg does not depend on SortBgUrl; a row can have a URL set and still hide the
        /// background.
        /// </summary>
        private bool isShowSortBg;
        /// <summary>
        /// 是否显示排序的背景
        /// </summary>
        public bool IsShowSortBg
        {
            get { return isShowSortBg; }
            set { Set(ref isShowSortBg, value); }
        }

        private string sortBgUrl;
        /// <summary>
        /// 排序的背景Url
        /// </summary>
        public string SortBgUrl
        {
            get { return sortBgUrl; }
            set { Set(ref sortBgUrl, value); }
        }

        /// <summary>
        /// SortNo is an int and RankNo is a string, kept separately, and nothing here keeps the
        /// rank text matching the number.
        /// </summary>
        private int sortNo;
        /// <summary>
        /// 排序号
        /// </summary>
        public int SortNo
        {
            get { return sortNo; }
            set { Set(ref sortNo, value); }
        }

        private string rankNo;
        /// <summary>
        /// 排名编号
        /// </summary>
        public string RankNo
        {
            get { return rankNo; }
            set { Set(ref rankNo, value); }
        }

        private string myInfoBackground;
        /// <summary>
        /// 自身信息的背景
        /// </summary>
        public string MyInfoBackground
        {
            get { return myInfoBackground; }
            set { Set(ref myInfoBackground, value); }
        }        
        
        /// <summary>
        /// IsMyInfo and MyInfoBackground are independent; marking a row as the user's own does not
        /// pick a background, so the code that builds the row sets both.
        /// </summary>
        private bool isMyInfo;
        /// <summary>
        /// 是否自身信息
        /// </summary>
        public bool IsMyInfo
        {
            get { return isMyInfo; }
            set { Set(ref isMyInfo, value); }
        }
        #endregion
    }
}
