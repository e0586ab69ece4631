/*
 * Lists the reading-test units and chapters for one grade and lets the user switch grade, open a
 * chapter's practice window or open the comments window. The selected grade id in tId is used by
 * LoadReadTestingUnitInfo to fetch data, and it is also passed on as TermId and CommentId to the
 * windows opened from here. OnInitialize does the first load. SelectedGradeInfo changes tId and
 * loads again, but GradeList is built only on the first successful load. Messages of type
 * ReadTestingInfoTran come back from the detail window through HandleAsync, which unlocks
 * chapters, moves to the next chapter or redraws a chapter's score flowers.
 */
using Caliburn.Micro;
using QuaroDor;
using RenraVex;
using RaldaVel;
using ShaneControl.Common;
using System.Linq;
using System.Security.RightsManagement;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Window = System.Windows.Window;

namespace ValdaTor.ViewModels
{
    public class ReadTestingUnitViewModel : ViewModelBase, IHandle<ReadTestingInfoTran>
    {
        #region "属性..."

        /// <summary>
        /// Read from the app config once, when the view model is constructed, and sent with every
        /// unit request.
        /// </summary>
        private int gId = AppConfigDataInfo.UserGradeId;
        /// <summary>
        /// Starts at 0, so the first request uses grade 0 until a grade is picked from GradeList.
        /// </summary>
        private int tId;
        private bool isShowMask;

        public bool IsShowMask
        {
            get => isShowMask;
            set => Set(ref isShowMask, value);
        }

        private int personNum;

        public int PersonNum
        {
            get => personNum;
            set => Set(ref personNum, value);
        }

        private bool isExistsUnitList;

        public bool IsExistsUnitList
        {
            get => isExistsUnitList;
            set => Set(ref isExistsUnitList, value);
        }

        private BindableCollection<CourseUnitInfoEx> unitList;

        public BindableCollection<CourseUnitInfoEx> UnitList
        {
            get => unitList;
            set => Set(ref unitList, value);
        }

        private string currentFilterGrade;

        public string CurrentFilterGrade
        {
            get => currentFilterGrade;
            set => Set(ref currentFilterGrade, value);
        }

        private int filterGradeSelectedIndex;

        public int FilterGradeSelectedIndex
        {
            get => filterGradeSelectedIndex;
            set => Set(ref filterGradeSelectedIndex, value);
        }

        private BindableCollection<FilterGradeInfo> gradeList;

        public BindableCollection<FilterGradeInfo> GradeList
        {
            get => gradeList;
            set => Set(ref gradeList, value);
        }

        private bool isShowGradeList;

        public bool IsShowGradeList
        {
            get => isShowGradeList;
            set => Set(ref isShowGradeList, value);
        }

        private bool isExistsCategory;

        public bool IsExistsCategory
        {
            get => isExistsCategory;
            set => Set(ref isExistsCategory, value);
        }

        #endregion

        #region "构造..."

        /// <summary>
        /// Subscribing on the published thread means HandleAsync runs on the thread that publishes
        /// the message.
        /// </summary>
        public ReadTestingUnitViewModel() => EventAggregator.SubscribeOnPublishedThread(this);

        #endregion

        #region "方法..."

        /// <summary>
        /// 浏览评论
        /// </summary>
        public async Task CommentContentList()
        {
            // The new window opens maximized only when the window hosting this view is wider than
            // 920.
            await NavigationToWindow(new OtherContentViewModel()
            {
                ShowViewModel = new CommentViewModel()
                {
                    CommentId = tId,
                    CommentTitle = "评论",
                    CommentType = 17,
                    WatermarkText = "课程满足你的期待吗?说说你学到了什么吧!",
                    ShowUploadImage = true,
                    IsNewWindow = true
                },
                IsMaximize = ((FrameworkElement)Window.GetWindow(CurrentView)).ActualWidth > 920
            }, true);
        }

        /// <summary>
        /// 选中章节
        /// </summary>
        public async Task SelectedChapterInfo(CourseUnitChapterInfoEx info)
        {
            if (info != null)
            {
                if (info.IsEnablePracite)
                {
                    // Finds the unit that owns the chapter so the detail view gets its UnitId. The
                    // unit id is 0 if no unit matches, and SingleOrDefault throws if the chapter
                    // id appears in more than one unit.
                    var parentInfo = UnitList.SingleOrDefault(p => p.ChapterList?.SingleOrDefault(c => c.ChapterId == info.ChapterId) != null);

                    await NavigationToWindow(new OtherContentViewModel()
                    {
                        ShowViewModel = new ReadTestingDetailViewModel()
                        {
                            TermId = tId,
                            UnitId = parentInfo?.UnitId ?? 0,
                            ChapterId = info.ChapterId,
                            IsNewWindow = true
                        },
                        IsMaximize = ((FrameworkElement)Window.GetWindow(CurrentView)).ActualWidth > 920
                    }, true);
                }
                else
                {
                    // Chapters that are locked for non-VIP users get the VIP prompt and do not
                    // open.
                    ShowVIPPrompt();
                }
            }
        }

        /// <summary>
        /// 选中年级列表
        /// </summary>
        public async Task SelectedGradeInfo()
        {
            if (FilterGradeSelectedIndex > -1)
            {
                // Picking the grade that is already selected only syncs tId and the label and
                // returns early, so the mask stays open and nothing reloads.
                if (GradeList[FilterGradeSelectedIndex].IsSelected)
                {
                    tId = GradeList[FilterGradeSelectedIndex].GradeId;
                    CurrentFilterGrade = GradeList[FilterGradeSelectedIndex].GradeName;
                    return;
                }

                // Clears every flag first so that exactly one grade is marked selected.
                GradeList.ForEach(p => p.IsSelected = false);
                GradeList[FilterGradeSelectedIndex].IsSelected = true;
                CurrentFilterGrade = GradeList[FilterGradeSelectedIndex].GradeName;
                tId = GradeList[FilterGradeSelectedIndex].GradeId;

                MaskCloseClick();

                // Emptied before the reload. If the new grade has no units, UnitList stays empty
                // and the "no units" state shows.
                UnitList?.Clear();

                await LoadingDataOperateInfo(LoadReadTestingUnitInfo(), "加载中");
            }
        }

        /// <summary>
        /// 点击遮罩层关闭触发
        /// </summary>
        public void MaskCloseClick() => IsShowMask = IsShowGradeList = false;

        /// <summary>
        /// 课程筛选一级触发
        /// </summary>
        public void SelectedGradeFilter() => IsShowMask = IsShowGradeList = true;

        protected override Task OnInitialize() => LoadingDataOperateInfo(LoadReadTestingUnitInfo(), "加载中");

        /// <summary>
        /// 获取指定年级的所有单元
        /// </summary>
        public async Task LoadReadTestingUnitInfo()
        {
            // Set to true during the request so the empty-list state does not flash while data
            // loads.
            IsExistsUnitList = true;

            var tur = await DataHandle(() => CourseService.ServiceInstance.GetReadTestingUnitGradeList(tId, gId), true);
            if (tur?.Data != null)
            {
                // The grade filter is built only once, from the first term's PhaseKindList. Later
                // loads only replace UnitList.
                if (GradeList == null)
                {
                    // An entry whose Length is 1 gets width 315 and any other gets 150. The item
                    // with Select == 1 starts out selected.
                    GradeList = tur.Data.TermList[0].PhaseKindList?.Select(p => new FilterGradeInfo()
                    {
                        GradeId = p.TermId,
                        GradeName = p.TermName,
                        GradeWidth = p.Length == 1 ? 315 : 150,
                        IsSelected = p.Select == 1
                    }).ToBindableCollection();
                }

                if (tur.Data.UnitInfo?.Count > 0)
                {
                    // Only the first two chapters of the first unit are unlocked unless the user
                    // is VIP. A chapter's score shows only when Point > -1. Each flower lights at
                    // its own threshold: Point 80 lights flowers 1 and 2, shows flower 3 with
                    // "levelunflower.png", and shades every odd-index row.
                    UnitList = tur.Data.UnitInfo.Select((p, index) => new CourseUnitInfoEx()
                    {
                        UnitId = p.UnitId,
                        UnitName = p.TitleEn,
                        ChapterList = p.ChildList?.Select((pc, i) => new CourseUnitChapterInfoEx()
                        {
                            ChapterId = pc.LessonId,
                            ChapterName = pc.LessonTitle,
                            IsEnablePracite = (index == 0 && (i == 0 || i == 1)) || AppConfigDataInfo.UserIsVIP,
                            IsShowScore = pc.Point > -1,
                            ImgFlower1 = $"/Images/level{(pc.Point < 60 ? "un" : "")}flower.png",
                            ImgFlower2 = $"/Images/level{(pc.Point < 75 ? "un" : "")}flower.png",
                            ImgFlower3 = $"/Images/level{(pc.Point < 90 ? "un" : "")}flower.png",
                            IsDeepenBackgroun = i % 2 != 0
                        }).ToBindableCollection()
                    }).ToBindableCollection();
                }

                PersonNum = tur.Data.UserCnt;
            }

            // A null UnitList counts as empty here, because null > 0 is false.
            IsExistsUnitList = UnitList?.Count > 0;
        }

        /// <summary>
        /// 用消息更新
        /// </summary>
        public async Task HandleAsync(ReadTestingInfoTran message, CancellationToken cancellationToken)
        {
            if (message.IsPayVIP)
            {
                // Paying for VIP unlocks every chapter already loaded, without fetching the data
                // again.
                UnitList?.ForEach(u => u.ChapterList.ForEach(c => c.IsEnablePracite = true));
            }
            else
            {
                // When UnitList is null, unitIndex is null, the comparison below is false and the
                // message is ignored.
                var unitIndex = UnitList?.FindIndex(p => p.UnitId == message.UnitId);
                if (unitIndex > -1)
                {
                    var nextIndex = UnitList[unitIndex.Value].ChapterList.FindIndex(p => p.ChapterId == message.ChapterId);
                    if (nextIndex > -1)
                    {
                        if (message.IsNextLevel)
                        {
                            //下一个
                            if (nextIndex < UnitList[unitIndex.Value].ChapterList.Count - 1)
                            {
                                // Goes through SelectedChapterInfo, so a locked next chapter gives
                                // the VIP prompt instead of opening.
                                await SelectedChapterInfo(UnitList[unitIndex.Value].ChapterList[nextIndex + 1]);
                            }
                            else
                            {
                                if (unitIndex < UnitList?.Count - 1)
                                {
                                    // At the last chapter of a unit, moves on to the first chapter
                                    // of the next unit. After the last unit nothing happens, and a
                                    // unit with no chapters passes null, which SelectedChapterInfo
                                    // ignores.
                                    await SelectedChapterInfo(UnitList[unitIndex.Value + 1].ChapterList?.FirstOrDefault());
                                }
                            }
                        }
                        else
                        {
                            var entity = UnitList[unitIndex.Value].ChapterList[nextIndex];
                            if (entity != null)
                            {
                                // The flowers use the same 60/75/90 thresholds as the initial
                                // load. A score of -1 hides the score and shows all three flowers
                                // unlit.
                                entity.IsShowScore = message.Score > -1;

                                entity.ImgFlower1 = $"/Images/level{(message.Score < 60 ? "un" : "")}flower.png";
                                entity.ImgFlower2 = $"/Images/level{(message.Score < 75 ? "un" : "")}flower.png";
                                entity.ImgFlower3 = $"/Images/level{(message.Score < 90 ? "un" : "")}flower.png";
                            }
                        }
                    }
                }
            }
        }

        #endregion
    }
}
