/*
 * Shows a chapter's two practice levels, base and raise, with their scores, flower images,
 * participant counts and recent user avatars, and opens a level's test or rank list. OnInitialize
 * loads the level data through the course service and builds BasePractice and RaisePractice, using
 * the BaseScore and RaiseScore the caller set before navigation. Score messages of type
 * TestingPraciteMessageTran update one level and publish a MathsUnitInfoTran with the better of
 * the two scores, which the unit list handles by reloading. ChapterId, UnitId and FromId must be
 * set before initialization, because the load and both navigations read them.
 */
using Caliburn.Micro;
using RaldaVel;
using RenraVex;
using ShaneControl.Common;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace ValdaTor.ViewModels
{
    /// 数学同步练习子列表
    public class MathsSynchroPracticeUnitDetailViewModel : ViewModelBase, IHandle<TestingPraciteMessageTran>
    {
        public int FromId { get; set; }

        public int UnitId { get; set; }

        public int ChapterId { get; set; }

        public int BaseScore { get; set; }

        public int RaiseScore { get; set; }

        private MathsSynchroPracticeUnitDetailInfoEx raisePractice;
        /// 提升练习
        public MathsSynchroPracticeUnitDetailInfoEx RaisePractice
        {
            get => raisePractice;
            set => Set(ref raisePractice, value);

        }

        private MathsSynchroPracticeUnitDetailInfoEx basePractice;
        /// 基础练习
        public MathsSynchroPracticeUnitDetailInfoEx BasePractice
        {
            get => basePractice;
            set => Set(ref basePractice, value);
        }

        private string title;
        /// 标题
        public string Title
        {
            get => title;
            set => Set(ref title, value);
        }

        public MathsSynchroPracticeUnitDetailViewModel()
        {
            // Subscribes in the constructor, so score messages are handled from creation on, even
            // before OnInitialize has loaded any data.
            EventAggregator.SubscribeOnPublishedThread(this);
        }

        public async Task EnterRankList(int type)
        {
            // Opens the rank list for this chapter, with type as its Level. The new window is
            // maximized when the current window is wider than 920.
            await NavigationToWindow(new OtherContentViewModel()
            {
                ShowViewModel = new SynchroTestPracticeRankViewModel()
                {
                    ChapterId = ChapterId,
                    Level = type,
                    IsNewWindow = true
                },
                IsMaximize = Window.GetWindow(CurrentView).ActualWidth > 920
            }, isOpenOldWindowClose: true);
        }

        /// <summary>
        /// Opens the test for this unit and chapter, with type as the level. HandleAsync calls it
        /// with 2 when a next test is requested.
        /// </summary>
        public async Task StartTest(int type)
        {
            await NavigationToWindow(new OtherContentViewModel()
            {
                ShowViewModel = new MathsSynchroPracticeDetailViewModel()
                {
                    ChapterId = ChapterId,
                    UnitId = UnitId,
                    FromId = FromId,
                    Level = type,
                    IsNewWindow = true
                },
                IsMaximize = Window.GetWindow(CurrentView).ActualWidth > 920
            }, isOpenOldWindowClose: true);
        }

        protected override async Task OnInitialize()
        {
            // The load runs inside LoadingDataOperateInfo rather than being awaited on its own.
            await LoadingDataOperateInfo(LoadUnitDetailDataInfo());
        }

        #region 跳转页面消息通知
        /// 跳转页面消息通知
        public async Task HandleAsync(TestingPraciteMessageTran message, CancellationToken cancellationToken)
        {
            // A null message is ignored, and nothing is published.
            if (message != null)
            {
                // A next-test request only opens the level 2 test and returns, so no score is
                // updated or published.
                if (message.IsNextTesting)
                {
                    await StartTest(2);
                    return;
                }
                // If the load failed or has not run yet, both practices are still null. Creating
                // them here from the caller's scores keeps the assignments and the Math.Max below
                // from hitting null.
                if (BasePractice == null) BasePractice = new MathsSynchroPracticeUnitDetailInfoEx() { Score = BaseScore };
                if (RaisePractice == null) RaisePractice = new MathsSynchroPracticeUnitDetailInfoEx() { Score = RaiseScore };
                // ThreeUnitId 1 updates the base level and 2 the raise level. Any other value
                // changes nothing, but the publish below still runs.
                switch (message.ThreeUnitId)
                {
                    case 1:
                        BasePractice.Score = message.Score;
                        BasePractice.IsTestFinished = message.IsFinish;
                        // The thresholds > 59, > 74 and > 89 match the < 60, < 75 and < 90 used in
                        // the load for integer scores. For example, a score of 80 lights the first
                        // two flowers, and the third gets the "un" image.
                        BasePractice.ImgFlower1 = "/Images/level" + (message.Score > 59 ? "" : "un") + "flower.png";
                        BasePractice.ImgFlower2 = "/Images/level" + (message.Score > 74 ? "" : "un") + "flower.png";
                        BasePractice.ImgFlower3 = "/Images/level" + (message.Score > 89 ? "" : "un") + "flower.png";
                        break;
                    case 2:
                        RaisePractice.Score = message.Score;
                        RaisePractice.IsTestFinished = message.IsFinish;
                        RaisePractice.ImgFlower1 = "/Images/level" + (message.Score > 59 ? "" : "un") + "flower.png";
                        RaisePractice.ImgFlower2 = "/Images/level" + (message.Score > 74 ? "" : "un") + "flower.png";
                        RaisePractice.ImgFlower3 = "/Images/level" + (message.Score > 89 ? "" : "un") + "flower.png";
                        break;
                }
                // Publishes the higher of the two scores. For example, base 70 and raise 85
                // publish 85. IsFinishTest = true makes the unit list view model reload its data.
                await EventAggregator.PublishOnUIThreadAsync(new MathsUnitInfoTran() { UnitId = UnitId, ChapterId = ChapterId, Score = Math.Max(BasePractice.Score, RaisePractice.Score), IsFinishTest = true });
            }
        }
        #endregion

        #region 私有方法
        /// 加载数据
        private async Task LoadUnitDetailDataInfo()
        {
            // Only FromId and ChapterId are sent. UnitId is not part of the request.
            var resInfo = await DataHandle(() => CourseService.ServiceInstance.GetMathsSynchroPracticeLevelDataInfo(FromId, ChapterId));
            // If the request fails, both practices stay null until a later score message creates
            // them.
            if (resInfo?.Data is MathsSynchroPracticeUnitDetailDataInfo res)
            {
                // The score comes from BaseScore, not from the response, which only supplies
                // visibility, the participant count and avatars. A score of -1 marks the test as
                // not taken and leaves all three flowers unlit.
                BasePractice = new MathsSynchroPracticeUnitDetailInfoEx()
                {
                    Score = BaseScore,
                    ImgFlower1 = "/Images/level" + (BaseScore < 60 ? "un" : "") + "flower.png",
                    ImgFlower2 = "/Images/level" + (BaseScore < 75 ? "un" : "") + "flower.png",
                    ImgFlower3 = "/Images/level" + (BaseScore < 90 ? "un" : "") + "flower.png",
                    IsShowPractice = res.GeneralLevel != null,
                    IsTestFinished = BaseScore != -1,
                    People = res.GeneralLevel?.PeopleNum ?? 0,
                    HeaderImage1 = res.GeneralLevel?.LatestUserList?.Count > 0 ? res.GeneralLevel.LatestUserList[0].UserIcon : null,
                    HeaderImage2 = res.GeneralLevel?.LatestUserList?.Count > 1 ? res.GeneralLevel.LatestUserList[1].UserIcon : null,
                    HeaderImage3 = res.GeneralLevel?.LatestUserList?.Count > 2 ? res.GeneralLevel.LatestUserList[2].UserIcon : null,
                };
                // Built the same way as the base level, from RaiseScore and ImproveLevel.
                RaisePractice = new MathsSynchroPracticeUnitDetailInfoEx()
                {
                    Score = RaiseScore,
                    ImgFlower1 = "/Images/level" + (RaiseScore < 60 ? "un" : "") + "flower.png",
                    ImgFlower2 = "/Images/level" + (RaiseScore < 75 ? "un" : "") + "flower.png",
                    ImgFlower3 = "/Images/level" + (RaiseScore < 90 ? "un" : "") + "flower.png",
                    IsShowPractice = res.ImproveLevel != null,
                    IsTestFinished = RaiseScore != -1,
                    People = res.ImproveLevel?.PeopleNum ?? 0,
                    HeaderImage1 = res.ImproveLevel?.LatestUserList?.Count > 0 ? res.ImproveLevel.LatestUserList[0].UserIcon : null,
                    HeaderImage2 = res.ImproveLevel?.LatestUserList?.Count > 1 ? res.ImproveLevel.LatestUserList[1].UserIcon : null,
                    HeaderImage3 = res.ImproveLevel?.LatestUserList?.Count > 2 ? res.ImproveLevel.LatestUserList[2].UserIcon : null,
                };
            }
        }
        #endregion
    }
}
