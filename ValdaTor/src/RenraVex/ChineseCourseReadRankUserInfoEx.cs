/*
 * Wraps one ranking entry for display, adding rank text, a rank image and a score. Every setter
 * uses Set, so bindings refresh only on a real change.
 */
using Caliburn.Micro;

namespace RenraVex
{
    /// <summary>
    /// 跟读排行用户
    /// </summary>
    public class ChineseCourseReadRankUserInfoEx : PropertyChangedBase
    {
        private ChineseCourseReadRankUserInfo rankInfo;
        public ChineseCourseReadRankUserInfo RankInfo
        {
            get => rankInfo;
            set => Set(ref rankInfo, value);
        }

        private string rankNo;
        public string RankNo
        {
            get => rankNo;
            set => Set(ref rankNo, value);
        }

        private string rankImg;
        public string RankImg
        {
            get => rankImg;
            set => Set(ref rankImg, value);
        }

        /// <summary>
        /// Set on its own; it is not derived from RankImg being null or empty.
        /// </summary>
        private bool isShowRankImg;
        public bool IsShowRankImg
        {
            get => isShowRankImg;
            set => Set(ref isShowRankImg, value);
        }

        /// <summary>
        /// Score is kept apart from RankInfo. Replacing RankInfo leaves Score unchanged, and
        /// setting Score does not touch RankInfo.
        /// </summary>
        private int score;
        public int Score
        {
            get => score;
            set => Set(ref score, value);
        }
    }
}
