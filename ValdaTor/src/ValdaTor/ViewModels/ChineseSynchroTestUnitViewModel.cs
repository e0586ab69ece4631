/*
 * Loads the units and chapters of the Chinese synchronized tests into bindable collections.
 * Selecting a chapter opens its test in a new window, or shows the VIP prompt when the chapter is
 * locked. Data comes from LoadBookDataUnitInfo, which runs on initialization, on reload when
 * IsRefresh is set, and on practice messages. HandleAsync receives those messages from the event
 * aggregator. It either reloads or advances to the next chapter through SelectedChapterInfo, so
 * both paths rely on UnitList already being loaded.
 */
using QuaroDor;
using RenraVex;
using RaldaVel;
using ShaneControl.Common;
using System.Linq;
using System.Threading.Tasks;
using Window = System.Windows.Window;
using Caliburn.Micro;
using System.Threading;
#pragma warning disable  CS1998

namespace ValdaTor.ViewModels
{
    /// <summary>
    /// chinese synchro test unit
    /// </summary>
    public class ChineseSynchroTestUnitViewModel : ViewModelBase, IHandle<TestingPraciteMessageTran>
    {
        public ChineseSynchroTestUnitViewModel()
        {
            // Registers HandleAsync for practice messages, which then run on the thread that
            // publishes them.
            EventAggregator.SubscribeOnPublishedThread(this);
        }

        /// <summary>
        /// 是否存在资源
        /// </summary>
        private bool isExistsSyncTest;

        /// <summary>
        /// 是否存在资源
        /// </summary>
        public bool IsExistsSyncTest
        {
            get => isExistsSyncTest;

            set => Set(ref isExistsSyncTest, value);
        }

        /// <summary>
        /// 单元集合
        /// </summary>
        private BindableCollection<CourseUnitInfoEx> unitList;

        /// <summary>
        /// 单元集合
        /// </summary>
        public BindableCollection<CourseUnitInfoEx> UnitList
        {
            get { return unitList; }
            set { Set(ref unitList, value); }
        }
        /// <summary>
        /// 选中章信息
        /// </summary>
        /// <param name="info">信息</param>
        public async Task SelectedChapterInfo(CourseUnitChapterInfoEx info)
        {
            // A null chapter does nothing. An unlocked chapter opens its detail view, and a locked
            // one gets the VIP prompt.
            if (info != null)
            {
                if (info.IsEnablePracite)
                {
                    // The new window starts maximized only when the window hosting this view is
                    // wider than 920.
                    await NavigationToWindow(new OtherContentViewModel()
                    {
                        ShowViewModel = new ChineseSynchroTestDetailViewModel()
                        {
                            ChapterId = info.ChapterId,
                            UnitId = info.UnitId,
                            ChapterTitle = info.ChapterName,
                            IsNewWindow = true,
                        },
                        IsMaximize = Window.GetWindow(CurrentView).ActualWidth > 920,
                    }, true);
                }
                else
                {
                    ShowVIPPrompt();
                }
            }
        }
        /// <summary>
        /// 是否重新加载数据
        /// </summary>
        protected override async void OnReLoaded()
        {
            if (IsRefresh)
            {
                // The flag is cleared before the await, so another reload event that arrives
                // during loading is skipped instead of starting a second load.
                IsRefresh = false;
                await OnInitialize();
            }
        }
        protected override Task OnInitialize() => LoadingDataOperateInfo(LoadBookDataUnitInfo(), "加载中"); //加载初始化数据
        /// <summary>
        /// 处理测试刷新
        /// </summary>
        /// <param name="message"></param>
        /// <param name="cancellationToken"></param>
        public async Task HandleAsync(TestingPraciteMessageTran message, CancellationToken cancellationToken)
        {
            if (message != null)
            {
                if (message.IsNextTesting)//下一个测试
                {
                    // Finds the positions of the finished test's unit and chapter; if either id is
                    // not in the loaded data, nothing is opened.
                    int firstIndex = UnitList.FindIndex(u => u.UnitId == message.TopUnitId);
                    int twoIndex = firstIndex > -1 ? UnitList[firstIndex].ChapterList.FindIndex(c => c.ChapterId == message.TwoUnitId) : -1;
                    if (firstIndex > -1 && twoIndex > -1)
                    {
                        // Example: after the last of three chapters (index 2) of unit index 1, the
                        // first chapter of unit index 2 opens; after the last chapter of the last
                        // unit, nothing opens.
                        if (twoIndex >= UnitList[firstIndex].ChapterList.Count - 1)
                        {
                            if (firstIndex < UnitList.Count - 1)
                            {
                                await SelectedChapterInfo(UnitList[firstIndex + 1].ChapterList[0]);
                            }
                        }
                        else
                        {
                            await SelectedChapterInfo(UnitList[firstIndex].ChapterList[twoIndex + 1]);
                        }
                    }
                }
                else
                {
                    // Any other message reloads the whole unit list, so the latest scores and
                    // flowers appear.
                    await LoadBookDataUnitInfo();
                }
            }
        }
        /// <summary>
        /// 加载书本数据单元信息
        /// </summary>
        private async Task LoadBookDataUnitInfo()
        {
            var result = await DataHandle(() => CourseService.ServiceInstance.GetChineseSynchroTestUnitDataInfo(AppConfigDataInfo.ChineseCourseId), true);

            // When no units are returned, UnitList and IsExistsSyncTest keep their previous
            // values.
            if (result.Data?.DoubleDataList?.Count > 0)
            {
                // A chapter is unlocked for VIP users, and otherwise only as the first two
                // chapters of the first unit, because && binds before ||. Flower images light at
                // 60, 75 and 90 points: a Point of 80 gives levelflower, levelflower,
                // levelunflower. IsShowScore hides the score when Point is -1 or lower.
                UnitList = result.Data.DoubleDataList.Select((p, index) => new CourseUnitInfoEx()
                {
                    UnitId = p.UnitId,
                    UnitName = p.Title,
                    ChapterList = p.ItemList?.Select((pc, i) => new CourseUnitChapterInfoEx()
                    {
                        ChapterId = pc.TwoUnitId,
                        ChapterName = pc.TwoUnitTitle,
                        IsEnablePracite = index == 0 && (i == 0 || i == 1) || AppConfigDataInfo.UserIsVIP,
                        Score1 = pc.Point,
                        IsShowScore = pc.Point > -1,
                        ImgFlower1 = "/Images/level" + (pc.Point < 60 ? "un" : "") + "flower.png",
                        ImgFlower2 = "/Images/level" + (pc.Point < 75 ? "un" : "") + "flower.png",
                        ImgFlower3 = "/Images/level" + (pc.Point < 90 ? "un" : "") + "flower.png",
                        UnitId = p.UnitId
                    }).ToBindableCollection()
                }).ToBindableCollection();
                // Set only after a successful load, so the view can tell whether any test
                // resources exist.
                this.IsExistsSyncTest = UnitList?.Count > 0;
            }
        }
    }
}
