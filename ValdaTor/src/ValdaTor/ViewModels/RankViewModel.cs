/*
 * Loads and shows a leaderboard for one of four ranking kinds, chosen by RankType, filtered by
 * SearchId and by the time-period tab picked in SelectedHeaderIndex. On initialization the four
 * period headers are filled first, then SelectedHeader runs the first load. SelectedHeader calls
 * the CourseService method that matches RankType and gets a BookRankDataInfo. It turns that into
 * RankList, where the current user's own row comes first and the ranked entries follow in server
 * order. A loading message is shown during the fetch and cleared afterwards.
 */
using Caliburn.Micro;
using QuaroDor;
using RenraVex;
using RaldaVel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ValdaTor.ViewModels
{
    /// <summary>
    /// 排行榜 视图模型
    /// </summary>
    public class RankViewModel : ViewModelBase
    {
        /// <summary>
        /// 搜素类型id
        /// </summary>
        public int SearchId { get; set; }

        /// <summary>
        /// 数据类型
        /// </summary>
        public int RankType { get; set; }

        #region 字段我和属性

        /// <summary>
        /// 排行榜列表数据
        /// </summary>
        private BindableCollection<RankSortInfoEx> rankList;
        /// <summary>
        /// 排行榜列表数据
        /// </summary>
        public BindableCollection<RankSortInfoEx> RankList
        {
            get { return rankList; }
            set
            {
                // SelectedHeader assigns a whole new collection here instead of changing the old
                // one, so this setter is where views bound to RankList pick up a new leaderboard.
                Set(ref rankList, value);
            }
        }

        /// <summary>
        /// 当前选中的头部
        /// </summary>
        private int selectedHeaderIndex;
        /// <summary>
        /// 当前选中的头部
        /// </summary>
        public int SelectedHeaderIndex
        {
            get { return selectedHeaderIndex; }
            set { Set(ref selectedHeaderIndex, value); }
        }

        /// <summary>
        /// 标题列表
        /// </summary>
        private BindableCollection<string> rankHeaderList;
        /// <summary>
        /// 标题列表
        /// </summary>
        public BindableCollection<string> RankHeaderList
        {
            get { return rankHeaderList; }
            set { Set(ref rankHeaderList, value); }
        }

        /// <summary>
        /// 标题
        /// </summary>
        private string title;
        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get { return title; }
            set { Set(ref title, value); }
        }


        #endregion

        /// <summary>
        /// 加载排行榜数据
        /// </summary>
        /// <returns></returns>
        public async Task SelectedHeader()
        {
            // An index of -1 means no tab is selected, so nothing is fetched and the loading
            // message is never shown.
            if (SelectedHeaderIndex > -1)
            {
                //开启加载Loading界面
                LoadingOperate("加载中");

                //数据对象
                BookRankDataInfo info = null;

                // The old rows are cleared before the request. If the request gives no data, the
                // list stays empty instead of showing the previous period's ranking.
                RankList?.Clear();
                /*
                 * 今天             10
                 * 本周             7
                 * 本月              9
                 * 全部             5
                 */
                //数据处理
                switch (RankType)
                {
                    //背词
                    case 1:
                        // The tab index becomes a period code for the service: 0→10, 1→7, 2→9, and
                        // any other index →5. For example, index 3 (the fourth header) sends 5.
                        // Only ranking kinds 1 and 2 also pass the course id.
                        var reswd = await CourseService.ServiceInstance.GetBookWordRankInfo(AppConfigDataInfo.CourseId, SearchId, SelectedHeaderIndex == 0 ? 10 : SelectedHeaderIndex == 1 ? 7 : SelectedHeaderIndex == 2 ? 9 : 5);
                        info = reswd?.Data;
                        break;
                    //听力
                    case 2:
                        var resting = await CourseService.ServiceInstance.GetListenExamRankInfo(AppConfigDataInfo.CourseId, SearchId, SelectedHeaderIndex == 0 ? 10 : SelectedHeaderIndex == 1 ? 7 : SelectedHeaderIndex == 2 ? 9 : 5);
                        info = resting?.Data;
                        break;
                    //同步测试
                    case 3:
                        var responseselftest = await CourseService.ServiceInstance.GetSyncTestingExamRankInfo(SearchId, SelectedHeaderIndex == 0 ? 10 : SelectedHeaderIndex == 1 ? 7 : SelectedHeaderIndex == 2 ? 9 : 5);
                        info = responseselftest?.Data;
                        break;
                    //阅读测试
                    case 4:
                        var responseformtext = await CourseService.ServiceInstance.GetReadTestingRankInfo(SearchId, SelectedHeaderIndex == 0 ? 10 : SelectedHeaderIndex == 1 ? 7 : SelectedHeaderIndex == 2 ? 9 : 5);
                        info = responseformtext?.Data;
                        break;
                }
                // Any RankType other than 1–4, or a response without Data, leaves info null. The
                // list then stays cleared.
                if (info != null)
                {
                    //自己在列表中位置
                    int rankIndex = info.RankList?.FindIndex(p => p.UserId == info.MyRank?.UserId) ?? -1;
                    // The user's row is always the first item. It counts as on the board only if
                    // MyRank.IsOnRank is 1 and the user's id was found in RankList. SortNo is
                    // rankIndex + 1, so a user who was not found gets 0. A user found at position
                    // 1 gets SortNo 2 and the second medal image. A missing UseTime becomes -1,
                    // which gives empty time text.
                    var ranklist = new List<RankSortInfoEx>();
                    //我的排名数据
                    ranklist.Add(new RankSortInfoEx
                    {
                        RankInfo = info.MyRank,
                        IsOnRank = info.MyRank?.IsOnRank == 1 && rankIndex > -1,
                        IsStudy = info.MyRank?.IsOnRank == 1,
                        IsShowSortBg = info.MyRank?.IsOnRank == 1 ? false : true,
                        SortBgUrl = rankIndex == 0 ? "/Images/sortone.png" : rankIndex == 1 ? "/Images/sorttwo.png" : rankIndex == 2 ? "/Images/sortthree.png" : null,
                        SortNo = rankIndex + 1,
                        MyInfoBackground = "#FFF8F2D5",
                        UseTimeText = CalculateTime(info.MyRank?.UseTime ?? -1),
                        IsMyInfo = true
                    });
                    //排行榜列表数据
                    ranklist.AddRange(info.RankList?.Select((p, i) => new RankSortInfoEx
                    {
                        RankInfo = p,
                        IsShowSortBg = new int[] { 0, 1, 2 }.Contains(i),
                        IsOnRank = true,
                        SortBgUrl = i == 0 ? "/Images/sortone.png" : i == 1 ? "/Images/sorttwo.png" : i == 2 ? "/Images/sortthree.png" : null,
                        SortNo = i + 1,
                        MyInfoBackground = "Transparent",
                        UseTimeText = CalculateTime(p.UseTime)
                    }) ?? Enumerable.Empty<RankSortInfoEx>());
                    // The list is assigned through the RankList setter so the view is notified of
                    // the new collection.
                    RankList = ranklist?.ToBindableCollection();
                }
                //关闭加载Loading界面
                LoadingOperate("");
            }
        }



        /// <summary>
        /// The headers must exist before the first load. SelectedHeaderIndex defaults to 0, so the
        /// first fetch uses the first period tab unless the index was set earlier.
        /// </summary>
        protected override Task OnInitialize()
        {
            LoadRankHeaderList();
            //加载"学霸榜"列表数据
            return SelectedHeader();
        }


        /// <summary>
        /// 格式化用时(123=》2:03)
        /// </summary>
        /// <param name="useTime"></param>
        /// <returns></returns>
        private string CalculateTime(int useTime)
        {
            // -1 marks a missing time and gives an empty string.
            if (useTime > -1)
            {
                TimeSpan t = TimeSpan.FromSeconds(useTime);
                // The hour part is added only when it is above zero, and minutes are always two
                // digits. Tracing 123 seconds gives "02:03", and 3725 seconds gives "01:02:05".
                return string.Format("{0}{1:D2}:{2:D2}", t.Hours > 0 ? string.Format("{0:D2}:", t.Hours) : "", t.Minutes, t.Seconds);
            }
            else
            {
                return "";
            }

        }

        /// <summary>
        /// 加载"学霸榜"头部数据
        /// </summary>
        private void LoadRankHeaderList()
        {
            // The order of these four headers is the index order that SelectedHeader maps to
            // period codes 10, 7, 9 and 5.
            RankHeaderList = new BindableCollection<string>();
            RankHeaderList.Add("今天");
            RankHeaderList.Add("本周");
            RankHeaderList.Add("本月");
            RankHeaderList.Add("全部");
        }
    }
}
