/*
 * Fetches the honor ranking for the bound course and flattens it into one bindable list for the
 * view. The first row always describes the current learner, styled from their position in the
 * public list. The public ranking entries follow, with badge images for the top three.
 */
using ValdaTor;
using RenraVex;
using static RaldaVel.CourseService;
using System;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using QuaroDor;

namespace QuaveNex.ViewModels
{
    /// <summary>
    /// 背单词排行VM
    /// </summary>
    public class ReciteBookWordRankViewModel : ViewModelBase
    {
        /// <summary>
        /// 排名列表
        /// </summary>
        private BindableCollection<HonorRankSortInfoEx> rankList;
        /// <summary>
        /// 排名列表
        /// </summary>
        public BindableCollection<HonorRankSortInfoEx> RankList
        {
            get { return rankList; }
            set { Set(ref rankList, value); }
        }
        /// <summary>
        /// 初始化
        /// </summary>
        protected override Task OnInitialize()
        {
            // Wraps the load in the base class's loading display with a loading message.
            return LoadingDataOperateInfo(LoadHonorRankInfo(), "加载中");
        }

        /// <summary>
        /// 加载荣誉排行数据
        /// </summary>
        private async Task LoadHonorRankInfo()
        {
            //需要传入 绑定课程ID
            var res = await DataHandle(() => ServiceInstance.GetHonorRankInfo(AppConfigDataInfo.CourseId), true);
            // A null response or Data leaves RankList as it was.
            if (res?.Data != null)
            {
                // Finds the learner's position in the public list, and is -1 when the list is
                // missing or the learner is not in it. It is also -1 when MyRank is
                // missing.
                var myIndex = res.Data.MyRank == null ? -1 : res.Data.RankList?.FindIndex(p => p.UserId == res.Data.MyRank.UserId) ?? -1;
                // The learner's row gets SortNo myIndex + 1, so it is 0 when they are absent. It
                // counts as on the rank only if found and IsJoinTest is 1, e.g. index 4 gives
                // SortNo 5 with no badge image.
                RankList = new BindableCollection<HonorRankSortInfoEx>();
                RankList.Add(new HonorRankSortInfoEx()
                {
                    RankInfo = res.Data.MyRank,
                    IsOnRank = (myIndex > -1 && res.Data.MyRank?.IsJoinTest == 1),
                    IsShowSortBg = (myIndex <= -1 || res.Data.MyRank?.IsJoinTest != 1),
                    SortBgUrl = myIndex == 0 ? "/Images/sortone.png" : (myIndex == 1 ? "/Images/sorttwo.png" : (myIndex == 2 ? "/Images/sortthree.png" : null)),
                    SortNo = myIndex + 1,
                    MyInfoBackground = "#FFF8F2D5"
                });
                if (res.Data.RankList != null)
                {
                    // Public rows are numbered from their list position, so index 0 gets SortNo 1
                    // and the first-place badge; rows past the third get no image.
                    RankList.AddRange(res.Data.RankList.Select((p, i) => new HonorRankSortInfoEx()
                    {
                        RankInfo = p,
                        IsShowSortBg = new int[] { 0, 1, 2 }.Contains(i),
                        IsOnRank = true,
                        SortBgUrl = i == 0 ? "/Images/sortone.png" : (i == 1 ? "/Images/sorttwo.png" : (i == 2 ? "/Images/sortthree.png" : null)),
                        SortNo = i + 1,
                        MyInfoBackground = "Transparent"
                    }));
                }
            }
        }
    }
}
