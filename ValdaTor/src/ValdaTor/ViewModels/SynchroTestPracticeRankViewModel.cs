/*
 * Shows a chapter's rank list for one level under two tabs, class and national, along with the
 * current user's own rank. OnInitialize builds both tabs and then loads the tab at
 * SelectedHeaderIndex. SelectedHeader clears the old list, requests ranks for that tab, maps each
 * entry to display data and works out the user's rank number from their position in the list.
 * ChapterId and Level must be set before initialization.
 */
using Caliburn.Micro;
using QuaroDor;
using RaldaVel;
using RenraVex;
using ShaneControl.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ValdaTor.ViewModels
{
    /// 同步检测练习排行榜
    public class SynchroTestPracticeRankViewModel : ViewModelBase
    {
        public int ChapterId { get; set; }

        public int Level { get; set; }

        private bool isShowMask;
        public bool IsShowMask
        {
            get => isShowMask;
            set => Set(ref isShowMask, value);
        }

        private string noListContent;
        public string NoListContent
        {
            get => noListContent;
            set => Set(ref noListContent, value);
        }

        private bool isExistsRank;
        public bool IsExistsRank
        {
            get => isExistsRank;
            set => Set(ref isExistsRank, value);
        }

        private RankSortInfoEx myRankInfo;
        public RankSortInfoEx MyRankInfo
        {
            get => myRankInfo;
            set => Set(ref myRankInfo, value);
        }

        private BindableCollection<RankSortInfoEx> rankList;
        public BindableCollection<RankSortInfoEx> RankList
        {
            get => rankList;
            set => Set(ref rankList, value);
        }

        private int selectedHeaderIndex;
        public int SelectedHeaderIndex
        {
            get => selectedHeaderIndex;
            set => Set(ref selectedHeaderIndex, value);
        }

        private BindableCollection<HeaderInfo> rankHeaderList;
        public BindableCollection<HeaderInfo> RankHeaderList
        {
            get => rankHeaderList;
            set => Set(ref rankHeaderList, value);
        }

        /// 选中Header
        public async Task SelectedHeader()
        {
            // A negative index means no tab is selected, so nothing loads.
            if (SelectedHeaderIndex <= -1)
                return;
            // Resets the view before the request. A failed or empty response therefore leaves an
            // empty list, with IsExistsRank false and the default empty text.
            IsShowMask = true;
            NoListContent = "没有排行列表";
            LoadingOperate("加载中");
            IsExistsRank = false;
            RankList?.Clear();
            // The class tab (index 0) sends 1 and the national tab (index 1) sends 0. Level 0
            // selects the Chinese course id, and any other level selects the maths course id.
            var resRank = await DataHandle(() => CourseService.ServiceInstance.GetSynchroTestPracticeRankInfo(SelectedHeaderIndex == 1 ? 0 : 1, ChapterId, Level == 0 ? AppConfigDataInfo.ChineseCourseId : AppConfigDataInfo.MathsCourseId, Level));
            if (resRank?.Data is BookRankDataInfo rankInfo)
            {
                //转换后的数据
                var resultList = new List<RankSortInfoEx>();
                if (rankInfo.RankList?.Count > 0)
                {
                    // The first three entries get a background flag and image, and SortNo is
                    // one-based. IsStudy is true for other users; for the user's own entry, it is
                    // true only when MyRank.IsOnRank is 1.
                    resultList.AddRange(rankInfo.RankList?.Select((p, i) => new RankSortInfoEx()
                    {
                        RankInfo = p,
                        IsShowSortBg = new int[] { 0, 1, 2 }.Contains(i),
                        IsOnRank = true,
                        IsStudy = p.UserId == rankInfo.MyRank?.UserId ? rankInfo.MyRank.IsOnRank == 1 : true,
                        SortBgUrl = i == 0 ? "/Images/sortone.png" : i == 1 ? "/Images/sorttwo.png" : i == 2 ? "/Images/sortthree.png" : null,
                        SortNo = i + 1,
                        MyInfoBackground = "Transparent",
                        UseTimeText = CalculateTime(p.UseTime),
                        IsMyInfo = p.UserId == rankInfo.MyRank?.UserId
                    }));
                    RankList = resultList?.ToBindableCollection();
                    // Gives the user's one-based position, or 0 if they are not in the list. For
                    // example, an entry at index 4 gives "5".
                    var myIndex2 = (RankList?.FindIndex(p => p.IsMyInfo) ?? -1) + 1;
                    // Uses the not-ranked text when MyRank.IsOnRank is 0 or the user is absent
                    // from the list.
                    MyRankInfo = new RankSortInfoEx() { RankInfo = rankInfo.MyRank, RankNo = rankInfo.MyRank?.IsOnRank == 0 || myIndex2 <= 0 ? "未上榜" : $"{myIndex2}", IsOnRank = rankInfo.MyRank?.IsOnRank == 1, IsStudy = rankInfo.MyRank?.IsOnRank == 1 };
                    IsExistsRank = true;
                }
            }
            // On the class tab, null data together with a service message switches the empty text
            // to the not-in-class text.
            if (SelectedHeaderIndex == 0)
            {
                if (resRank?.Data == null && !string.IsNullOrEmpty(resRank.Msg))
                {
                    NoListContent = "尚未加入班级";
                }
            }
            // Clears the loading text and the mask on every path that reaches here.
            LoadingOperate("");
            IsShowMask = false;
        }

        protected override async Task OnInitialize()
        {
            LoadRankHeaderList();
            await SelectedHeader();
        }

        /// 计算用时
        private string CalculateTime(int useTime)
        {
            // A negative use time shows as empty text.
            if (useTime <= -1)
                return "";
            var res = TimeSpan.FromSeconds(useTime);
            // Hours appear only when above zero, so 125 s gives "02:05" and 3725 s gives
            // "01:02:05". TimeSpan.Hours drops whole days, so 90000 s gives "01:00:00".
            return $"{((res.Hours > 0) ? $"{res.Hours:D2}:" : "")}{res.Minutes:D2}:{res.Seconds:D2}";
        }

        /// 加载RankHeaderList
        private void LoadRankHeaderList()
        {
            // The order of the tabs matters: index 0 is class and index 1 is national, matching
            // the mapping in SelectedHeader.
            var rankHeaderList = new BindableCollection<HeaderInfo>();
            rankHeaderList.Add(new HeaderInfo()
            {
                Title = "班级",
                TitleMargin = "2,0"
            });
            rankHeaderList.Add(new HeaderInfo()
            {
                Title = "全国",
                TitleMargin = "2,0"
            });
            RankHeaderList = rankHeaderList;
        }
    }
}
