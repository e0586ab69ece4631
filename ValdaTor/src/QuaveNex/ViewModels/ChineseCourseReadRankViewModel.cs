/*
 * Loads the reading ranking for one chapter and lets the user open their own published work or
 * another user's. OnInitialize runs LoadRankDetailInfo under a loading message. That method fills
 * the chapter title, reader count and average, wraps the user's own entry with a rank label, and
 * appends each ranking entry with its position and an image for the first three. ViewMyWork and
 * ViewUserWork both open the work result window for an entry's Id and pass the name to show.
 */
using Caliburn.Micro;
using QuaroDor;
using ValdaTor;
using ValdaTor.ViewModels;
using RenraVex;
using RenraVex.Tables;
using RaldaVel;
using ShaneControl.Common;
using ShaneControl.DataBase;
using System;
using System.Threading.Tasks;
using System.Windows;

namespace QuaveNex.ViewModels
{
    /// <summary>
    /// 课文朗读排行榜
    /// </summary>
    public class ChineseCourseReadRankViewModel : ViewModelBase
    {
        #region 属性

        /// <summary>
        /// 存在排行
        /// </summary>
        private bool isExistsRank;

        /// <summary>
        /// 章节Id
        /// </summary>
        public int ChapterId { get; set; }

        /// <summary>
        /// 排行集合
        /// </summary>
        private BindableCollection<ChineseCourseReadRankUserInfoEx> rankList;

        /// <summary>
        /// 存在排行
        /// </summary>
        public bool IsExistsRank
        {
            // Set to true after a non-null ranking response is loaded; nothing in this class sets
            // it back to false.
            get { return isExistsRank; }
            set { Set(ref isExistsRank, value); }
        }

        /// <summary>
        /// 排行集合
        /// </summary>
        public BindableCollection<ChineseCourseReadRankUserInfoEx> RankList
        {
            // Created on first load if it is null; LoadRankDetailInfo appends to it and never
            // clears it.
            get { return rankList; }
            set { Set(ref rankList, value); }
        }

        /// <summary>
        /// 我排行信息
        /// </summary>
        private ChineseCourseReadRankUserInfoEx myRankInfo;

        /// <summary>
        /// 我排行信息
        /// </summary>
        public ChineseCourseReadRankUserInfoEx MyRankInfo
        {
            // Wraps the user's own ranking entry; its RankNo is a display label and not always a
            // number.
            get { return myRankInfo; }
            set { Set(ref myRankInfo, value); }
        }

        /// <summary>
        /// 平均成绩
        /// </summary>
        private int average;

        /// <summary>
        /// 平均成绩
        /// </summary>
        public int Average
        {
            // Taken unchanged from the response's AVGPoint.
            get { return average; }
            set { Set(ref average, value); }
        }

        /// <summary>
        /// 朗读人数
        /// </summary>
        private int readPeopleNum;

        /// <summary>
        /// 朗读人数
        /// </summary>
        public int ReadPeopleNum
        {
            get { return readPeopleNum; }
            set { Set(ref readPeopleNum, value); }
        }

        /// <summary>
        /// 章节名称
        /// </summary>
        private string chapterName;

        /// <summary>
        /// 章节名称
        /// </summary>
        public string ChapterName
        {
            get { return chapterName; }
            set { Set(ref chapterName, value); }
        }

        #endregion

        #region 方法


        /// <summary>
        /// 查看我的作品
        /// </summary>
        /// <returns></returns>
        public async Task ViewMyWork()
        {
            // Nothing happens without MyRankInfo; an entry without an Id means the user has no
            // published work, so a notice is shown instead of navigating.
            if(MyRankInfo!=null)
            {
                if(string.IsNullOrEmpty(MyRankInfo.RankInfo?.Id))
                {
                    NotifyInfo("您还没有此作品");
                    return;
                }
                //跳转到查看作品
                await NavigationToWindow(new OtherContentViewModel()
                {
                    ShowViewModel = new ChineseCourseReadWorkResultViewModel()
                    {
                        LogId = MyRankInfo.RankInfo.Id,
                        NickName = AppConfigDataInfo.UserName,
                        IsNewWindow = true
                    },
                    IsMaximize = Window.GetWindow((DependencyObject)CurrentView).ActualWidth > 920
                }, true);
            }
        }

        /// <summary>
        /// 查看用户作品
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public async Task ViewUserWork(ChineseCourseReadRankUserInfoEx info)
        {
            // The work is opened by the entry's Id, and that entry's user name is shown instead of
            // the current user's name.
            if(info!=null)
            {
                //跳转到查看作品
                await NavigationToWindow(new OtherContentViewModel()
                {
                    ShowViewModel = new ChineseCourseReadWorkResultViewModel()
                    {
                        LogId = info.RankInfo.Id,
                        NickName = info.RankInfo?.UserName,
                        IsNewWindow = true
                    },
                    IsMaximize = Window.GetWindow((DependencyObject)CurrentView).ActualWidth > 920
                }, true);
            }
        }

        #endregion


        #region 重写

        /// <summary>
        ///视图初始化
        /// </summary>
        protected override Task OnInitialize()
        {
            // The ranking request runs under a loading message for the whole initialization.
            return LoadingDataOperateInfo(LoadRankDetailInfo(), "加载中");
        }

        /// <summary>
        /// 加载排行榜信息
        /// </summary>
        /// <returns></returns>
        async Task LoadRankDetailInfo()
        {
            var response = await DataHandle(async () =>
            {
                return await CourseService.ServiceInstance.GetChineseCourseReadRankInfo(ChapterId);
            }, true);

            // When Data is null nothing changes, and IsExistsRank stays false.
            if (response.Data != null)
            {
                ChapterName = response.Data.ChapterTitle;
                ReadPeopleNum = response.Data.PeopleNum;
                Average = response.Data.AVGPoint;

                // Rank label: ranks 1 to 50 show the number, so rank 7 shows 7; 0, negative ranks
                // and ranks above 50 show a not-ranked text.
                MyRankInfo = new ChineseCourseReadRankUserInfoEx()
                {
                    RankInfo = response.Data.MyRank,
                    RankNo = response.Data.MyRank.Rank > 50 || response.Data.MyRank.Rank <= 0 ? "未上榜" : response.Data.MyRank.Rank.ToString()
                };

                if (RankList == null)
                {
                    RankList = new BindableCollection<ChineseCourseReadRankUserInfoEx>();
                }

                // Positions come from list order, not from the entry's Rank; i starts at 1.
                int i = 1;
                foreach (var item in response.Data.RankList)
                {
                    // Entries 1 to 3 get the image flag and rank1.png to rank3.png; from entry 4
                    // on there is no image.
                    RankList.Add(new ChineseCourseReadRankUserInfoEx()
                    {
                        RankInfo = item,
                        Score = item.Point,
                        RankNo = i.ToString(),
                        IsShowRankImg = i < 4,
                        RankImg = i < 4 ? $"/Images/rank{i}.png" : null
                    });
                    i++;
                }

                IsExistsRank = true;
            }
        }
        #endregion
    }
}
