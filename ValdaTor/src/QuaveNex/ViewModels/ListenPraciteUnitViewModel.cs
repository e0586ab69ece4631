/*
 * Builds the listening-practice list for the current course from the local course database. Each
 * chapter carries its completion state and three flower images read from stored exam logs.
 * Chapters open detail windows, and the course comments open in a separate window. OnInitialize
 * runs LoadCourseUnitInfo under a loading indicator; that fills UnitList and then fetches the user
 * and comment counts. The subscribed ListenPraciteMessageTran handler either moves on to the next
 * chapter, crossing into the next unit when needed, or updates one chapter's finish flag and
 * flowers in place.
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
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace QuaveNex.ViewModels
{
    /// <summary>
    /// 单元列表视图
    /// </summary>
    public class ListenPraciteUnitViewModel : ViewModelBase, IHandle<ListenPraciteMessageTran>
    {
        /// <summary>
        /// Subscribing here means messages can arrive before OnInitialize has filled UnitList,
        /// which is why the handler tolerates a null list.
        /// </summary>
        public ListenPraciteUnitViewModel()
        {
            //订阅广播事件
            EventAggregator.SubscribeOnPublishedThread(this);
        }

        #region 属性
        /// <summary>
        /// 评论条数
        /// </summary>
        private int commentNum;

        /// <summary>
        /// 评论条数
        /// </summary>
        public int CommentNum { get => commentNum; set => Set(ref commentNum, value); }

        /// <summary>
        /// 学生人数
        /// </summary>
        private int personNum;

        /// <summary>
        /// 学生人数
        /// </summary>
        public int PersonNum { get => personNum; set => Set(ref personNum, value); }

        /// <summary>
        /// 单元列表
        /// </summary>
        private BindableCollection<CourseUnitInfoEx> unitList;

        /// <summary>
        /// 单元列表
        /// </summary>
        public BindableCollection<CourseUnitInfoEx> UnitList { get => unitList; set => Set(ref unitList, value); }

        /// <summary>
        /// 当前课程是否支持听力练习
        /// </summary>
        private bool isSupportListenPracite;

        /// <summary>
        /// 当前课程是否支持听力练习
        /// </summary>
        public bool IsSupportListenPracite { get => isSupportListenPracite; set => Set(ref isSupportListenPracite, value); }
        #endregion

        #region 方法

        #region 查看评论列表
        /// <summary>
        /// 查看评论列表
        /// </summary>
        /// <returns></returns>
        public async Task CommentContentList()
        {
            // The new window opens maximized only when the current window is wider than 920;
            // CurrentView must be a FrameworkElement inside a window for GetWindow to find it.
            await NavigationToWindow(new OtherContentViewModel
            {
                ShowViewModel = new CommentViewModel
                {
                    CommentId = AppConfigDataInfo.CourseId,
                    CommentTitle = "评论",
                    CommentType = (int)CommentType.Course,
                    WatermarkText = "课程满足你的期待吗?说说你学到了什么吧!",
                    ShowUploadImage = true,
                    IsNewWindow = true
                },
                IsMaximize = System.Windows.Window.GetWindow(CurrentView as FrameworkElement).ActualWidth > 920
            }, true);
        }
        #endregion

        #region 跳转到听力练习详情
        /// <summary>
        /// 跳转到听力练习详情
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public async Task SelectedChapterInfo(CourseUnitChapterInfoEx info)
        {
            // A null chapter is ignored, which HandleAsync relies on when there is no next chapter
            // to open.
            if (info != null)
            {
                if (info.IsEnablePracite)
                {
                    // Finds the unit whose chapter list holds this chapter id. SingleOrDefault
                    // throws if more than one unit matches. If none matches, UnitId falls back to
                    // 0.
                    var unit = UnitList.SingleOrDefault(p => p.ChapterList?.SingleOrDefault(c => c.ChapterId == info.ChapterId) != null);
                    await NavigationToWindow(new OtherContentViewModel
                    {
                        ShowViewModel = new ListenPraciteDetailViewModel
                        {
                            ChapterId = info.ChapterId,
                            UnitId = unit?.UnitId ?? 0,
                            IsNewWindow = true
                        },
                        IsMaximize = System.Windows.Window.GetWindow(CurrentView as FrameworkElement).ActualWidth > 920
                    }, true);
                }
                else
                {
                    // Locked chapters show the membership prompt instead of opening the detail
                    // window.
                    ShowVIPPrompt();
                }
            }
        }
        #endregion

        #region 购买完成后刷新页面
        /// <summary>
        /// Being async void, the reload cannot be awaited by the caller; clearing first empties the
        /// visible list while the reload runs.
        /// </summary>
        public override async void PaySuccessOperate()
        {
            UnitList?.Clear();
            await OnInitialize();
        }
        #endregion
        #endregion

        #region 重写方法
        protected override Task OnInitialize()
        {
            return LoadingDataOperateInfo(LoadCourseUnitInfo(), "加载中");
        }
        #endregion

        #region 广播事件
        /// <summary>
        /// 处理系统广播事件
        /// </summary>
        /// <param name="message"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task HandleAsync(ListenPraciteMessageTran message, CancellationToken cancellationToken)
        {
            if (message != null)
            {
                if (message.IsNextUnit)
                {
                    // Evaluates to -1 when UnitList is null or no unit has the message's id, so
                    // the bounds check below skips the rest.
                    var uIndex = UnitList?.FindIndex(p => p.UnitId == message.UnitId) ?? -1;
                    if (uIndex > -1 && uIndex < UnitList.Count)
                    {
                        CourseUnitChapterInfoEx chapterInfo = null;
                        var cIndex = UnitList[uIndex].ChapterList?.FindIndex(p => p.ChapterId == message.ChapterId) ?? -1;
                        // Example: a unit with 3 chapters whose finished chapter is at index 1
                        // opens index 2. If it is at index 2, the next branch opens the first
                        // chapter of the following unit. After the last chapter of the last unit,
                        // chapterInfo stays null and nothing opens.
                        if (cIndex > -1 && cIndex < UnitList[uIndex].ChapterList.Count - 1)
                        {
                            chapterInfo = UnitList[uIndex].ChapterList[++cIndex];
                        }
                        else if (cIndex > -1 && cIndex >= UnitList[uIndex].ChapterList.Count - 1 && uIndex + 1 < UnitList.Count)
                        {
                            // Index 0 is safe for units built by LoadCourseUnitInfo, which only
                            // adds units with at least one chapter.
                            chapterInfo = UnitList[uIndex + 1].ChapterList[0];
                        }
                        await SelectedChapterInfo(chapterInfo);
                    }
                }
                else
                {
                    // The non-advance case refreshes a single chapter after a practice result;
                    // unknown unit or chapter ids change nothing.
                    var currentUnit = UnitList?.SingleOrDefault(p => p.UnitId == message.UnitId);
                    var chapterInfo = currentUnit?.ChapterList?.SingleOrDefault(p => p.ChapterId == message.ChapterId);
                    if (chapterInfo != null)
                    {
                        chapterInfo.IsPraciteFinish = message.IsFinish;
                        // Score thresholds light one, two or three flowers above 59, 74 and 89.
                        // For example, a score of 80 gives lit, lit, unlit, the same rule
                        // GetUnitFlowers applies to stored logs.
                        chapterInfo.ImgFlower1 = $"/Images/level{(message.Score > 59 ? "" : "un")}flower.png";
                        chapterInfo.ImgFlower2 = $"/Images/level{(message.Score > 74 ? "" : "un")}flower.png";
                        chapterInfo.ImgFlower3 = $"/Images/level{(message.Score > 89 ? "" : "un")}flower.png";
                    }
                }
            }
        }
        #endregion

        #region 加载单元评论数和学生人数
        /// <summary>
        /// 加载单元评论数和学生人数
        /// </summary>
        /// <returns></returns>
        private async Task LoadListenCommentPersonCount()
        {
            var resultInfo = await DataHandle(() => CourseService.ServiceInstance.GetListenExamStatisticsInfo(AppConfigDataInfo.CourseId, 0), true);
            // Counts change only when the response carries data; otherwise the previous values
            // stay.
            if (resultInfo?.Data != null)
            {
                PersonNum = resultInfo.Data.UserCount;
                CommentNum = resultInfo.Data.CommentCount;
            }
        }
        #endregion

        #region 从本地获取章节对应的花朵数量
        public async Task<(bool isFinishListenExam, string imgFlower1, string imgFlower2, string imgFlower3)> GetUnitFlowers(int unitId)
        {
            // The key joins the course id and the chapter id with no separator; for example,
            // course 12 and chapter 3 give "LogListenExam_123".
            var listenExamInfo = await GetContentInfo<ListenExamLogItemInfo>($"LogListenExam_{AppConfigDataInfo.CourseId}{unitId}");
            if (listenExamInfo != null)
            {
                return (listenExamInfo.IsFinishListenExam,
                    $"/Images/level{(listenExamInfo.Point > 59 ? "" : "un")}flower.png",
                    $"/Images/level{(listenExamInfo.Point > 74 ? "" : "un")}flower.png",
                    $"/Images/level{(listenExamInfo.Point > 89 ? "" : "un")}flower.png");
            }
            // Without a stored log, the chapter counts as unfinished and all three image paths are
            // null.
            return (false, default, default, default);
        }
        #endregion

        #region 加载课程单元信息
        private async Task LoadCourseUnitInfo()
        {
            // Support is assumed up front and turned off only when the listen-exam table yields no
            // rows.
            IsSupportListenPracite = true;

            //检查是否支持听力练习
            var listenExamList = await CourseDBContext.Instance.GetAllEntity<CourseListenExamTable>();
            // A null result also fails this test, so it is treated as no listening support.
            if (listenExamList?.Count() > 0)
            {
                List<CourseUnitInfoEx> list = new List<CourseUnitInfoEx>();
                // Rows with TopId 0 become units; their child rows with IsEnableListen equal to 1
                // become chapters.
                var FUnitList = await CourseDBContext.Instance.GetEntityListByWhere<CourseUnitTable>(p => p.TopId == 0);
                var unitIndex = 0;
                foreach (var item in FUnitList)
                {
                    var uList = await CourseDBContext.Instance.GetEntityListByWhere<CourseUnitTable>(p => p.TopId == item.Id && p.IsEnableListen == 1);
                    var chapList = new List<CourseUnitChapterInfoEx>();
                    for (int i = 0; i < uList.Count(); i++)
                    {
                        // One local log read is awaited per chapter, one after another.
                        var (isFinishListenExam, imgFlower1, imgFlower2, imgFlower3) = await GetUnitFlowers(uList.ElementAtOrDefault(i).Id);
                        // Non-VIP users may open only the first two chapters of the first unit
                        // added. For example, with unitIndex 0, chapters at i 0 and 1 are enabled
                        // and i 2 is locked. The background shading alternates on odd positions.
                        chapList.Add(new CourseUnitChapterInfoEx
                        {
                            ChapterId = uList.ElementAtOrDefault(i).Id,
                            ChapterName = uList.ElementAtOrDefault(i).CourseName,
                            IsEnablePracite = (unitIndex == 0 && (i == 0 || i == 1)) || AppConfigDataInfo.UserIsVIP,
                            IsPraciteFinish = isFinishListenExam,
                            ImgFlower1 = imgFlower1,
                            ImgFlower2 = imgFlower2,
                            ImgFlower3 = imgFlower3,
                            IsDeepenBackgroun = ((i % 2) != 0)
                        });
                    }
                    // Units without listening chapters are dropped and do not advance unitIndex,
                    // so the free chapters fall to the first unit that actually has some.
                    if (uList?.Count() > 0)
                    {
                        list.Add(new CourseUnitInfoEx
                        {
                            UnitId = item.Id,
                            UnitName = item.CourseName,
                            ChapterList = chapList?.ToBindableCollection()
                        });
                        unitIndex++;
                    }
                }
                // The whole collection is replaced rather than filled in place. The counts are
                // then loaded only on this supported path.
                UnitList = list?.ToBindableCollection();
                await LoadListenCommentPersonCount();
            }
            else
            {
                // In this case UnitList and the counts are left untouched.
                IsSupportListenPracite = false;
            }
        }
        #endregion
    }
}
