/*
 * Two view models for speaking practice: one shows the ranking for a single chapter, the other
 * lists a textbook's units and chapters for practice. The rank model fetches the chapter's rank
 * data from CourseService and wraps each entry with a display position, medal image and praise
 * flag. The praise flag depends on a timestamp that WorksPraise stores locally under a key built
 * from user id and record id. The unit model builds its unit tree from the local course database,
 * attaches scores and notice text from the service, and limits practice beyond the first two
 * chapters to VIP users. Both open child views in new windows through OtherContentViewModel,
 * maximized when the current window is wider than 920.
 */
using Caliburn.Micro;
using QuaroDor;
using RenraVex;
using RenraVex.Tables;
using RaldaVel;
using ShaneControl;
using ShaneControl.Common;
using ShaneControl.DataBase;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace ValdaTor.ViewModels
{
    /// <summary>
    /// BookId and ChapterId must be set before initialization, because LoadRankDetailInfo passes
    /// them to the rank request.
    /// </summary>
    public class SpeakingTestRankViewModel : ViewModelBase
    {
        public int ChapterId { get; set; }

        public int BookId { get; set; }

        private bool isExistsRank;
        public bool IsExistsRank
        {
            get { return isExistsRank; }
            set
            {
                Set(ref isExistsRank, value);
            }
        }

        private BindableCollection<SpeakRankUserInfoEx> rankList;
        public BindableCollection<SpeakRankUserInfoEx> RankList
        {
            get { return rankList; }
            set
            {
                Set(ref rankList, value);
            }
        }

        private SpeakRankUserInfoEx myRankInfo;
        public SpeakRankUserInfoEx MyRankInfo
        {
            get { return myRankInfo; }
            set
            {
                Set(ref myRankInfo, value);
            }
        }

        private string useTimeText;
        public string UseTimeText
        {
            get { return useTimeText; }
            set
            {
                Set(ref useTimeText, value);
            }
        }

        private int answerTopicNum;
        public int AnswerTopicNum
        {
            get { return answerTopicNum; }
            set
            {
                Set(ref answerTopicNum, value);
            }
        }


        private string chapterName;
        public string ChapterName
        {
            get { return chapterName; }
            set
            {
                Set(ref chapterName, value);
            }
        }

        #region 点赞

        /// <summary>
        /// Only a successful submit changes the item. The local count is increased by one instead
        /// of reloading the list. On failure the user is only notified.
        /// </summary>
        public async Task WorksPraise(SpeakRankUserInfoEx info)
        {
            if (info == null)
                return;
            if (await CourseService.ServiceInstance.PraiseRecordRequestSubmit(info.RankInfo.RecordId))
            {
                info.PraiseNum++;
                // IsPraise false marks the entry as already praised, so it cannot be praised again
                // until the stored time is more than a day old.
                info.IsPraise = false;
                //记录点赞时间
                await SaveContentInfo(CommonExtension.DateTimeToUnixTime(DateTime.Now), $"SpeakRankPraiseTime_{info.RankInfo.UserId}_{info.RankInfo.RecordId}");
                //提示
                NotifyInfo("点赞成功");
                return;
            }
            NotifyInfo("点赞失败,请重试");
        }

        #endregion

        #region 跳转查看发布者作品

        /// <summary>
        /// Opens the chosen user's work result in a separate window, using the record id and user
        /// name from the rank entry.
        /// </summary>
        public async Task ViewUserWork(SpeakRankUserInfoEx info)
        {
            if (info == null)
                return;
            //打开新窗口
            OtherContentViewModel otherContentViewModel = new OtherContentViewModel
            {
                ShowViewModel = new SpeakingWorkResultViewModel { NickName = info.RankInfo.UserName, RecordId = info.RankInfo.RecordId, IsNewWindow = true },
                IsMaximize = ((FrameworkElement)Window.GetWindow(CurrentView)).ActualWidth > 920
            };
            await NavigationToWindow(otherContentViewModel);
        }

        #endregion

        #region 跳转查看我的作品

        /// <summary>
        /// Returns silently when rank info is not loaded yet. A null RankInfo reaches the notice
        /// branch through the null-conditional check. Only this path sets IsWordResult.
        /// </summary>
        public async Task ViewMyWork()
        {
            if (MyRankInfo == null)
                return;
            if (string.IsNullOrEmpty(MyRankInfo.RankInfo?.RecordId))
            {
                NotifyInfo("您还没有此作品");
                return;
            }
            //打开新窗口
            OtherContentViewModel otherContentViewModel = new OtherContentViewModel
            {
                ShowViewModel = new SpeakingWorkResultViewModel { IsWordResult = true, NickName = MyRankInfo.RankInfo.UserName, RecordId = MyRankInfo.RankInfo.RecordId, IsNewWindow = true },
                IsMaximize = ((FrameworkElement)Window.GetWindow(CurrentView)).ActualWidth > 920
            };
            await NavigationToWindow(otherContentViewModel);
        }

        #endregion

        #region 加载排行列表

        protected override Task OnInitialize()
        {
            //加载排行榜
            return LoadingDataOperateInfo(LoadRankDetailInfo(), "加载中");
        }

        /// <summary>
        /// When the response has no data, no property is changed except IsExistsRank, which is
        /// recomputed from whatever RankList already holds.
        /// </summary>
        private async Task LoadRankDetailInfo()
        {
            var response = await DataHandle(() => CourseService.ServiceInstance.GetChapterSpeakingRankInfo(BookId, ChapterId), true);
            if (response.Data != null)
            {
                //课程消息
                var useTime = TimeSpan.FromSeconds(response.Data.UsedTime);
                ChapterName = response.Data.ChapterTitle;
                AnswerTopicNum = response.Data.PeopleNum;
                UseTimeText = useTime.Hours > 0 ? $"{useTime.Hours:D2}时{useTime.Minutes:D2}分{useTime.Seconds:D2}秒" :
                                                $"{useTime.Minutes:D2}分{useTime.Seconds:D2}秒";
                //我的排名
                MyRankInfo = new SpeakRankUserInfoEx
                {
                    RankInfo = response.Data.MyRank,
                    RankNo = response.Data.MyRank.Rank <= 50 && response.Data.MyRank.Rank > 0 ? response.Data.MyRank.Rank.ToString() : "未上榜",
                };

                //排行列表
                if (RankList == null)
                    RankList = new BindableCollection<SpeakRankUserInfoEx>();
                // Display positions are 1-based and follow the order of the service list, not the
                // entry's own Rank field.
                var index = 1;
                foreach (var item in response.Data.RankList)
                {
                    //判断点赞时间
                    var recordTime = await GetContentInfo<long>($"SpeakRankPraiseTime_{item.UserId}_{item.RecordId}");
                    RankList.Add(new SpeakRankUserInfoEx
                    {
                        RankInfo = item,
                        PraiseNum = item.PraiseNum,
                        IsPraise = recordTime != 0 ? (DateTime.Now - recordTime.UnixTimeToDataTime()).TotalDays > 1 : true,
                        RankNo = index.ToString(),
                        IsShowRankImg = index < 4,
                        RankImg = index < 4 ? $"/Images/rank{index}.png" : null
                    });
                    index++;
                }
            }
            // A null RankList makes the comparison false, so IsExistsRank is true only when there
            // is at least one item.
            IsExistsRank = RankList?.Count > 0;
        }

        #endregion
    }

    /// <summary>
    /// Subscribes itself to the event aggregator on construction. Content comes from OnInitialize,
    /// and PaySuccessOperate rebuilds it so VIP gating is recomputed.
    /// </summary>
    public class SpeakingTestUnitViewModel : ViewModelBase, IHandle<SpeakingTestTran>
    {
        /// <summary>
        /// Created at most once by NoticeKeepTimer. While it is non-null, later loads do not create
        /// another timer.
        /// </summary>
        private DispatcherTimer noticeTimer;

        private BindableCollection<CourseUnitInfoEx> unitList;
        public BindableCollection<CourseUnitInfoEx> UnitList
        {
            get { return unitList; }
            set
            {
                Set(ref unitList, value);
            }
        }

        /// <summary>
        /// Position in TextList of the notice currently shown. The timer callback advances it.
        /// </summary>
        private int noticeInfoIndex;
        public int NoticeInfoIndex
        {
            get { return noticeInfoIndex; }
            set
            {
                Set(ref noticeInfoIndex, value);
            }
        }

        private BindableCollection<string> textList;
        public BindableCollection<string> TextList
        {
            get { return textList; }
            set
            {
                Set(ref textList, value);
            }
        }

        /// <summary>
        /// Starts as White. Each load replaces it with a hex color string.
        /// </summary>
        private string textBackgroundStr = "White";
        public string TextBackgroundStr
        {
            get { return textBackgroundStr; }
            set
            {
                Set(ref textBackgroundStr, value);
            }
        }

        private bool isSupportSpeakingTest;
        /// <summary>
        /// 是否支持同步跟读
        /// </summary>
        public bool IsSupportSpeakingTest
        {
            get { return isSupportSpeakingTest; }
            set
            {
                Set(ref isSupportSpeakingTest, value);
            }
        }

        private string noSupportText;
        /// <summary>
        /// 提示文案
        /// </summary>
        public string NoSupportText
        {
            get { return noSupportText; }
            set
            {
                Set(ref noSupportText, value);
            }
        }

        public SpeakingTestUnitViewModel()
        {
            EventAggregator.SubscribeOnPublishedThread(this);
        }

        /// <summary>
        /// 监听事件执行
        /// </summary>
        /// <param name="message"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public Task HandleAsync(SpeakingTestTran message, CancellationToken cancellationToken)
        {
            // The message is ignored. The returned task only completes after a short delay.
            return Task.Delay(1);
        }

        #region 选中章节

        /// <summary>
        /// Chapters not enabled for practice show the VIP prompt and stop. The owning unit is found
        /// by chapter id. SingleOrDefault throws if more than one unit, or more than one chapter in
        /// a unit, matches. A missing unit gives UnitId 0.
        /// </summary>
        public async Task SelectedChapterInfo(CourseUnitChapterInfoEx info)
        {
            if (info == null)
                return;
            if (!info.IsEnablePracite)
            {
                //提示开通VIP
                ShowVIPPrompt();
                return;
            }
            var unitInfo = UnitList.SingleOrDefault(p => p.ChapterList.SingleOrDefault(c => c.ChapterId == info.ChapterId) != null);
            //打开新窗口
            OtherContentViewModel otherContentViewModel = new OtherContentViewModel
            {
                ShowViewModel = new SpeakingTestListenPrepareViewModel
                {
                    ChapterId = info.ChapterId,
                    UnitId = unitInfo?.UnitId ?? 0,
                    BookId = AppConfigDataInfo.CourseId,
                    //课程 
                    SpeakType = info.IsLesson && !info.IsSession ? 2 : !info.IsLesson && info.IsSession ? 1 : 0,
                    IsNewWindow = true
                },
                IsMaximize = ((FrameworkElement)Window.GetWindow(CurrentView)).ActualWidth > 920
            };
            await NavigationToWindow(otherContentViewModel);
        }

        #endregion

        #region 评论

        /// <summary>
        /// Opens the comment view for the current course, with comment type 3 and image upload
        /// enabled.
        /// </summary>
        public async Task EnterComments()
        {
            //打开新窗口
            OtherContentViewModel otherContentViewModel = new OtherContentViewModel
            {
                ShowViewModel = new CommentViewModel
                {
                    CommentId = AppConfigDataInfo.CourseId,
                    CommentTitle = "评论",
                    CommentType = 3,
                    WatermarkText = "课程满足你的期待吗?说说你学到了什么吧!",
                    ShowUploadImage = true,
                    IsNewWindow = true
                },
                IsMaximize = ((FrameworkElement)Window.GetWindow(CurrentView)).ActualWidth > 920
            };
            await NavigationToWindow(otherContentViewModel);
        }

        #endregion

        #region 跳转入口

        /// <summary>
        /// 跳转我的作品
        /// </summary>
        /// <returns></returns>
        public async Task EnterMyWorks()
        {
            //打开新窗口
            OtherContentViewModel otherContentViewModel = new OtherContentViewModel
            {
                ShowViewModel = new SpeakingMyWorksViewModel { IsNewWindow = true },
                IsMaximize = ((FrameworkElement)Window.GetWindow(CurrentView)).ActualWidth > 920
            };
            await NavigationToWindow(otherContentViewModel);
        }

        /// <summary>
        /// 跳转动态广场
        /// </summary>
        /// <returns></returns>
        public async Task EnterDynamicPlace()
        {
            //打开新窗口
            OtherContentViewModel otherContentViewModel = new OtherContentViewModel
            {
                ShowViewModel = new DynamicPlaceViewModel { IsNewWindow = true },
                IsMaximize = ((FrameworkElement)Window.GetWindow(CurrentView)).ActualWidth > 920
            };
            await NavigationToWindow(otherContentViewModel);
        }

        #endregion

        /// <summary>
        /// Clears the units and reloads them, so IsEnablePracite is recomputed with the current
        /// UserIsVIP value.
        /// </summary>
        public override async void PaySuccessOperate()
        {
            UnitList?.Clear();
            //重新加载
            await LoadingDataOperateInfo(LoadCourseSpeakingUnitList(), "加载中");
        }

        #region 加载课本课程章节

        protected override Task OnInitialize()
        {
            //加载课程列表
            return LoadingDataOperateInfo(LoadCourseSpeakingUnitList(), "加载中");
        }

        /// <summary>
        /// Starts rotation only when notice text exists and no timer is running yet.
        /// </summary>
        private void NoticeKeepTimer()
        {
            if (TextList?.Count > 0 && noticeTimer == null)
            {
                noticeTimer = CommonHelper.CreateTimeKeeping(() =>
                {
                    if (TextList == null)
                        return;
                    // Wraps to the first notice: with 3 items the index runs 0, 1, 2, 0. If the
                    // list shrank, an index at or past the new end also resets to 0.
                    NoticeInfoIndex = NoticeInfoIndex >= (TextList.Count - 1) ? 0 : NoticeInfoIndex + 1;
                    return;
                }, 3);
            }
        }

        private async Task LoadCourseSpeakingUnitList()
        {
            // Assumes support before loading. The value is recomputed from the built units at the
            // end.
            IsSupportSpeakingTest = true;
            NoSupportText = "该课本不支持同步跟读,请切换课本!";
            TextBackgroundStr = "#1A00CC66";
            //获取课本下的课程单元
            var list = await DBExtension.GetEntityListByWhere<CourseUnitTable>(CourseDBContext.Instance, p => p.TopId == 0);
            if (UnitList == null)
                UnitList = new BindableCollection<CourseUnitInfoEx>();
            //获取课程是否可以跟读
            var response = await DataHandle(() => CourseService.ServiceInstance.GetCourseSpeakingDynamicList(AppConfigDataInfo.CourseId), true);
            // TextList becomes null when the response, its data or its dynamic list is null, which
            // leaves the timer unstarted.
            TextList = response?.Data?.DynamicList?.Select(p => $"{p}发布新作品啦,点击查看")?.ToBindableCollection();
            // Counts chapters across the whole book, not units, so the free limit applies
            // book-wide.
            var unitCount = 0;
            foreach (var item in list)
            {
                //章节
                var chapterList = new List<CourseUnitChapterInfoEx>();
                // Restarts for each unit, so the alternating background begins fresh in every
                // unit.
                var index = 0;
                //获取子类
                var subSemanticUnitList = await DBExtension.GetEntityListByWhere<CourseUnitTable>(CourseDBContext.Instance,
                    p => p.TopId == item.Id && p.IsEnableSpoken > 0);
                foreach (var childItem in subSemanticUnitList)
                {
                    var unit = response?.Data?.UnitList?.FirstOrDefault(u => u.UnitId == childItem.Id);
                    chapterList.Add(new CourseUnitChapterInfoEx
                    {
                        ChapterId = childItem.Id,
                        ChapterName = childItem.CourseName,
                        ChapterPage = childItem.PageIndex,
                        IsLesson = childItem.IsEnableSpoken == 2,
                        IsSession = childItem.IsEnableSpoken == 1,
                        IsEnablePracite = unitCount == 0 || unitCount == 1 || AppConfigDataInfo.UserIsVIP,
                        IsShowScore = unit != null,
                        ImgFlower1 = $"/Images/level{(unit?.Score < 60 ? "un" : "")}flower.png",
                        ImgFlower2 = $"/Images/level{(unit?.Score < 75 ? "un" : "")}flower.png",
                        ImgFlower3 = $"/Images/level{(unit?.Score < 90 ? "un" : "")}flower.png",
                        IsDeepenBackgroun = index % 2 != 0
                    });
                    index++;
                    unitCount++;
                }
                // Units with no spoken chapters are left out of UnitList.
                if (chapterList.Count() > 0)
                    UnitList.Add(new CourseUnitInfoEx { UnitId = item.Id, UnitName = item.CourseName, ChapterList = chapterList.ToBindableCollection() });
            }
            // Drives the not-supported text when no unit ended up with chapters.
            IsSupportSpeakingTest = UnitList?.Count > 0;
            NoticeKeepTimer();
        }

        #endregion
    }
}
