/*
 * Wraps a HonorRankSortInfo entry with display state for a ranking list: an on-list flag, a flag
 * and image address for a sort background, a sequence number and a MyInfoBackground string. Each
 * setter notifies through Caliburn.Micro's Set only on a changed value, and none of these values
 * is read from RankInfo.
 */
using Caliburn.Micro;

namespace RenraVex
{
    public class HonorRankSortInfoEx : PropertyChangedBase
    {
        /// <summary>
        /// 排行榜信息
        /// </summary>
        public HonorRankSortInfo RankInfo
        {

            get { return rankInfo; }
            set { Set(ref rankInfo, value); }
        }
        private  HonorRankSortInfo rankInfo;

        /// <summary>
        /// 是否在榜
        /// </summary>
        public bool IsOnRank
        {

            get { return isOnRank; }
            set { Set(ref isOnRank, value); }
        }
        private bool isOnRank;

        /// <summary>
        /// 是否显示排序背景
        /// </summary>
        public bool IsShowSortBg
        {

            get { return isShowSortBg; }
            set { Set(ref isShowSortBg, value); }
        }
        private  bool isShowSortBg;
        /// <summary>
        /// 排序框背景图片地址
        /// </summary>
        public string SortBgUrl
        {

            get { return sortBgUrl; }
            set { Set(ref sortBgUrl, value); }
        }
        private  string sortBgUrl;


        /// <summary>
        /// 序号
        /// </summary>
        public int SortNo
        {

            get { return sortNo; }
            // SortNo is stored as given; nothing here checks it against RankInfo or keeps numbers
            // unique across entries.
            set { Set(ref sortNo, value); }
        }
        private  int sortNo;

        /// <summary>
        /// 我的信息
        /// </summary>
        public string MyInfoBackground
        {

            get { return myInfoBackground; }
            set { Set(ref myInfoBackground, value); }
        }
        private  string myInfoBackground;
    }
}
