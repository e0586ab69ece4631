/*
 * Wraps a ranking entry of type SpeakRankUserInfo with bindable extras: a praise count, whether
 * the current user has praised it, a rank label, and a rank image with its visibility flag. Each
 * setter goes through Caliburn.Micro's Set and notifies only on a change.
 */
using Caliburn.Micro;
using QuaroDor;
using RenraVex;

namespace RenraVex
{
    public class SpeakRankUserInfoEx : PropertyChangedBase
    {
        private SpeakRankUserInfo rankInfo;
        /// <summary>
        /// 排行榜用户信息
        /// </summary>
        public SpeakRankUserInfo RankInfo {
            get {
                return rankInfo;
            }

            set {
                Set(ref rankInfo, value);
            }
        }

        /// <summary>
        /// PraiseNum and IsPraise are stored separately; toggling IsPraise does not change the
        /// count.
        /// </summary>
        private int praiseNum;
        /// <summary>
        /// 用户点赞数
        /// </summary>
        public int PraiseNum {
            get {
                return praiseNum;
            }
            set {
                Set(ref praiseNum, value);
            }
        }

        private bool isPraise;
        /// <summary>
        /// 是否点赞过当前用户
        /// </summary>
        public bool IsPraise {
            get {
                return isPraise;
            }
            set {
                Set(ref isPraise, value);
            }
        }

        /// <summary>
        /// Held as a string, so the rank reaches the view as text and is never compared numerically
        /// here.
        /// </summary>
        private string rankNo;
        /// <summary>
        /// 排行
        /// </summary>
        public string RankNo {
            get {
                return rankNo;
            }

            set {
                Set(ref rankNo, value);
            }
        }

        private string rankImg;
        /// <summary>
        /// 排行图片
        /// </summary>
        public string RankImg {
            get {
                return rankImg;
            }

            set {
                Set(ref rankImg, value);
            }
        }

        /// <summary>
        /// Set apart from RankImg; neither value changes the other.
        /// </summary>
        private bool isShowRankImg;
        /// <summary>
        /// 是否显示排行图片
        /// </summary>
        public bool IsShowRankImg {
            get {
                return isShowRankImg;
            }

            set {
                Set(ref isShowRankImg, value);
            }
        }
    }
}
