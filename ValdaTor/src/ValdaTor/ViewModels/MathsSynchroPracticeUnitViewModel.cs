/*
 * Lists the maths course's practice units and their chapters, with scores, flowers and whether
 * each chapter may be opened, and opens a chapter's detail window or the comment window.
 * LoadBookDataUnitInfo first asks whether the course supports tests, and only then fetches the
 * participant and comment counts and the unit list. Non-VIP users may open only the first two
 * chapters of the first unit, and any other chapter shows the VIP prompt instead.
 * MathsUnitInfoTran messages either unlock every chapter in place after a VIP payment or reload
 * everything after a finished test.
 */
using Caliburn.Micro;
using QuaroDor;
using RaldaVel;
using RenraVex;
using ShaneControl.Common;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace ValdaTor.ViewModels
{
    /// 数学同步练习
    public class MathsSynchroPracticeUnitViewModel : ViewModelBase, IHandle<MathsUnitInfoTran>
    {
        private bool isMask;
        public bool IsMask
        {
            get => isMask;
            set => Set(ref isMask, value);
        }

        private int commentNum;
        public int CommentNum
        {
            get => commentNum;
            set => Set(ref commentNum, value);
        }

        private int personNum;
        public int PersonNum
        {
            get => personNum;
            set => Set(ref personNum, value);
        }

        private bool isExistsSyncPractise;
        public bool IsExistsSyncPractise
        {
            get => isExistsSyncPractise;
            set => Set(ref isExistsSyncPractise, value);
        }

        private BindableCollection<CourseUnitInfoEx> unitList;
        public BindableCollection<CourseUnitInfoEx> UnitList
        {
            get => unitList;
            set => Set(ref unitList, value);
        }

        private bool isSupportTest;
        /// 是否支持课后测试
        public bool IsSupportTest
        {
            get => isSupportTest;
            set => Set(ref isSupportTest, value);
        }

        public MathsSynchroPracticeUnitViewModel()
        {
            // Subscribes at construction so messages published by the detail window reach this
            // list.
            EventAggregator.SubscribeOnPublishedThread(this);
        }

        /// 进入评论区
        public async Task CommentContentList()
        {
            // Comments are attached to the maths course id as a whole, not to a unit or chapter.
            await NavigationToWindow(new OtherContentViewModel()
            {
                ShowViewModel = new CommentViewModel()
                {
                    CommentId = AppConfigDataInfo.MathsCourseId,
                    CommentTitle = "评论",
                    CommentType = (int)CommentType.MathsCourse,
                    WatermarkText = "课程满足你的期待吗?说说你学到了什么吧!",
                    ShowUploadImage = true,
                    IsNewWindow = true
                },
                IsMaximize = Window.GetWindow(CurrentView).ActualWidth > 920
            }, isOpenOldWindowClose: true);
        }

        /// 选择章节信息
        public async Task SelectedChapterInfo(CourseUnitChapterInfoEx info)
        {
            // A null chapter does nothing.
            if (info == null)
                return;
            if (info.IsEnablePracite)
            {
                // Passes the chapter's Score2 and Score3 as the base and raise scores, which the
                // detail window uses for its initial flowers.
                await NavigationToWindow(new OtherContentViewModel()
                {
                    ShowViewModel = new MathsSynchroPracticeUnitDetailViewModel()
                    {
                        ChapterId = info.ChapterId,
                        UnitId = info.UnitId,
                        FromId = info.SourceId,
                        Title = info.ChapterName,
                        BaseScore = info.Score2,
                        RaiseScore = info.Score3,
                        IsNewWindow = true
                    },
                    IsMaximize = Window.GetWindow(CurrentView).ActualWidth > 920
                }, isOpenOldWindowClose: true);
            }
            else
            {
                // Locked chapters show the VIP prompt instead of navigating.
                ShowVIPPrompt();
            }
        }

        protected override async Task OnInitialize()
        {
            // Set to true before loading. It is only assigned again inside the IsSupportTest
            // branch, so it stays true when the course does not support tests.
            IsExistsSyncPractise = true;
            await LoadingDataOperateInfo(LoadBookDataUnitInfo());
        }

        #region 加载数据
        /// 加载数据
        private async Task LoadBookDataUnitInfo()
        {
            // The mask covers only the course info request, not the list requests that follow.
            IsMask = true;
            var resCourseInfo = await CourseService.ServiceInstance.GetSingleMathsCourseDataInfo(AppConfigDataInfo.MathsCourseId);
            // Missing response data gives false through the null-conditionals, which skips the
            // list loading.
            IsSupportTest = resCourseInfo?.Data?.IsExam == 1;
            IsMask = false;
            //列表数据
            if (IsSupportTest)
            {
                IsSupportTest = resCourseInfo.Data.IsExam == 1;
                // Item1 holds the participant count and Item2 the comment count, as assigned
                // below.
                var resNum = await CourseService.ServiceInstance.GetMathsSynchroPracticePersons(AppConfigDataInfo.MathsCourseId);
                var resUnitInfo = await DataHandle(() => CourseService.ServiceInstance.GetMathsSynchroPracticeUnitList(AppConfigDataInfo.MathsCourseId));
                // When the list comes back empty, UnitList and both counts keep their previous
                // values.
                if (resUnitInfo.Data?.Count > 0)
                {
                    // index is the unit's position and i the chapter's. For a non-VIP user, unit
                    // 0's chapters 0 and 1 are open, while unit 0's chapter 2 and every chapter of
                    // unit 1 are locked. Flowers use Point, and IsShowScore is true when Point1 is
                    // above -1.
                    UnitList = resUnitInfo.Data.Select((p, index) => new CourseUnitInfoEx()
                    {
                        UnitId = p.UnitId,
                        UnitName = p.UnitName,
                        ChapterList = p.PracticeList?.Select((pc, i) => new CourseUnitChapterInfoEx()
                        {
                            ChapterId = pc.TwoUnitId,
                            ChapterName = pc.TwoUnitName,
                            SourceId = pc.FromId,
                            IsEnablePracite = (index == 0 && (i == 0 || i == 1)) || AppConfigDataInfo.UserIsVIP,
                            Score1 = pc.Point,
                            Score2 = pc.Point1,
                            Score3 = pc.Point2,
                            IsShowScore = pc.Point1 > -1,
                            ImgFlower1 = "/Images/level" + (pc.Point < 60 ? "un" : "") + "flower.png",
                            ImgFlower2 = "/Images/level" + (pc.Point < 75 ? "un" : "") + "flower.png",
                            ImgFlower3 = "/Images/level" + (pc.Point < 90 ? "un" : "") + "flower.png",
                            UnitId = p.UnitId
                        }).ToBindableCollection()
                    }).ToBindableCollection();
                    //人数
                    PersonNum = resNum.Item1;
                    // The counts are only updated when the unit list has entries.
                    CommentNum = resNum.Item2;
                }
                // Reflects whatever UnitList holds after the load, which can be the previous list
                // if the new one was empty.
                IsExistsSyncPractise = UnitList?.Count > 0;
            }
        }
        #endregion

        #region 跳转页面消息通知
        /// 跳转页面消息通知
        public async Task HandleAsync(MathsUnitInfoTran message, CancellationToken cancellationToken)
        {
            // IsPayVIP is checked first, so a message carrying both flags only unlocks and does
            // not reload.
            if (message.IsPayVIP)
            {
                UnitList?.ForEach(u =>
                {
                    // Unlocks chapters on the existing items instead of reloading them from the
                    // service.
                    u.ChapterList?.ForEach(c =>
                    {
                        c.IsEnablePracite = true;
                    });
                });
            }
            else if (message.IsFinishTest)
            {
                // Reloads to pick up the new chapter scores. This runs without the
                // LoadingDataOperateInfo wrapper used in OnInitialize.
                await LoadBookDataUnitInfo();
            }
        }
        #endregion
    }
}
