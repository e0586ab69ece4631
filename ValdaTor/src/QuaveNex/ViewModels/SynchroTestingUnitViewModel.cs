/*
 * Lists the current course's units for synchronized testing. On initialization it first checks the
 * local course row's exam flag. If exams are enabled, it loads the units from the service and each
 * unit's cached flower data; if not, it only sets IsSupportSynchroTest to false. Choosing a unit
 * opens the unit detail view, but only for the first unit or for a VIP user. The
 * TestingUnitMessageTran published by the detail view updates that unit and is saved to the same
 * cache key GetUnitFlowers reads.
 */
using Caliburn.Micro;
using QuaroDor;
using ValdaTor;
using ValdaTor.ViewModels;
using RenraVex;
using RenraVex.Tables;
using RaldaVel;
using Newtonsoft.Json;
using ShaneControl.Common;
using ShaneControl.DataBase;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace QuaveNex.ViewModels
{
    /// <summary>
    /// 同步检测的单元列表
    /// </summary>
    public class SynchroTestingUnitViewModel : ViewModelBase, IHandle<TestingUnitMessageTran>
    {
        #region 属性
        /// <summary>
        /// 评论数
        /// </summary>
        private int commentNum;
        public int CommentNum
        {
            get { return commentNum; }
            set
            {
                Set(ref commentNum, value);
            }
        }
        /// <summary>
        /// 学习该课程人数
        /// </summary>
        private int personNum;
        public int PersonNum
        {
            get { return personNum; }
            set
            {
                Set(ref personNum, value);
            }
        }
        /// <summary>
        /// 显示章集合
        /// </summary>
        private BindableCollection<CourseUnitChapterInfoEx>  unitList;
        public BindableCollection<CourseUnitChapterInfoEx> UnitList
        {
            get { return unitList; }
            set
            {
                Set(ref unitList, value);
            }
        }
        /// <summary>
        /// Set true at the start of every load and false when the course has no enabled exams.
        /// </summary>
        private bool isSupportSynchroTest;
        public bool IsSupportSynchroTest
        {
            get { return isSupportSynchroTest; }
            set
            {
                Set(ref isSupportSynchroTest, value);
            }
        }
        #endregion

        #region 构造函数
        public SynchroTestingUnitViewModel()
        {
            EventAggregator.SubscribeOnPublishedThread(this);
        }
        #endregion

        #region 方法
        /// <summary>
        /// 查看评论
        /// </summary>
        public async Task CommentContentList()
        {
            var otherContent = new OtherContentViewModel();
            otherContent.ShowViewModel = new CommentViewModel
            {
                CommentId = AppConfigDataInfo.CourseId,
                CommentTitle = "评论",
                CommentType = 10,
                WatermarkText = "课程满足你的期待吗?说说你学到了什么吧!",
                ShowUploadImage = true,
                IsNewWindow = true,
            };
            // The comment window, keyed by the course id, opens maximized under the same 920-width
            // rule as the other windows.
            otherContent.IsMaximize = Window.GetWindow(CurrentView).ActualWidth > 920;
            await NavigationToWindow(otherContent, true);
        }
        /// <summary>
        /// 选中当前章
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public async Task SelectedChapterInfo(CourseUnitChapterInfoEx info)
        {
            if (info != null)
            {
                // IsEnablePracite was fixed at load time, so a unit closed to a non-VIP user shows
                // the VIP prompt until the list is reloaded.
                if (info.IsEnablePracite)
                {
                    await NavigationToWindow(new OtherContentViewModel()
                    {
                        ShowViewModel = new SynchroTestingUnitDetailViewModel()
                        {
                            UnitId = info.ChapterId,
                            UnitTitle = info.ChapterName,
                            IsNewWindow = true
                        },
                        IsMaximize = Window.GetWindow(CurrentView).ActualWidth > 920
                    }, true);
                }
                else
                {
                    ShowVIPPrompt();
                }
            }
        }
        /// <summary>
        /// 打开错题本
        /// </summary>
        public async Task OpenErrorBook()
        {
            await NavigationToWindow(new OtherContentViewModel()
            {
                ShowViewModel = new TestingErrorBookViewModel()
                {
                    SelectedHeaderIndex = 0,
                    IsNewWindow = true
                },
                IsMaximize = Window.GetWindow(CurrentView).ActualWidth > 920
            }, true);
        }
        /// <summary>
        /// 支付成功后
        /// </summary>
        public override async void PaySuccessOperate()
        {
            //显示检测列表
            UnitList?.Clear();
            // Clearing and reloading recomputes IsEnablePracite with the VIP state after payment.
            await OnInitialize();
        }
        /// <summary>
        /// 初始化
        /// </summary>
        protected override Task OnInitialize()
        {
            return LoadingDataOperateInfo(LoadCourseUnitInfo(), "加载中");
        }

        public async Task HandleAsync(TestingUnitMessageTran message, CancellationToken cancellationToken)
        {
            if (message != null)
            {
                // Finds the unit the detail view reported; a null UnitList or unknown id ignores
                // the message, and SingleOrDefault throws if two units share the id.
                var sure = UnitList?.SingleOrDefault(p => p.ChapterId == message.UnitId);
                // The score is also saved under the key GetUnitFlowers reads, so the flowers
                // survive a reload of this list.
                if (sure != null)
                {
                    // Every message marks the unit finished; the detail view sends one after
                    // loading with a finished test and after each result update.
                    sure.IsPraciteFinish = true;
                    sure.ImgFlower1 = "/Images/level" + (message.Score > 59 ? "" : "un") + "flower.png";
                    sure.ImgFlower2 = "/Images/level" + (message.Score > 74 ? "" : "un") + "flower.png";
                    sure.ImgFlower3 = "/Images/level" + (message.Score > 89 ? "" : "un") + "flower.png";
                    //保存单元数据
                    await SaveContentInfo(new ListenExamLogItemInfo { Point = message.Score, IsFinishListenExam = true }, $"SynchroTestingExam_{AppConfigDataInfo.CourseId}{sure.ChapterId}");
                }
            }
        }

        /// <summary>
        /// 获取该单元检测的小红花数据
        /// </summary>
        /// <returns></returns>
        public async Task<(bool isFinished, string imgFlower1, string imgFlower2, string imgFlower3)> GetUnitFlowers(int unitId)
        {
            // Returns not-finished with null images when nothing is cached; otherwise the saved
            // Point uses the same 59, 74 and 89 flower thresholds as the detail view.
            var data = await GetContentInfo<ListenExamLogItemInfo>($"SynchroTestingExam_{AppConfigDataInfo.CourseId}{unitId}");
            if (data != null)
            {
                return (data.IsFinishListenExam, $"/Images/level" + (data.Point > 59 ? "" : "un") + "flower.png", $"/Images/level" + (data.Point > 74 ? "" : "un") + "flower.png", $"/Images/level" + (data.Point > 89 ? "" : "un") + "flower.png");
            }
            else
            {
                return (false, null, null, null);
            }
        }
        /// <summary>
        /// 添加单元信息
        /// </summary>
        private async Task LoadCourseUnitInfo()
        {
            IsSupportSynchroTest = true;
            // A missing local course row counts as exams disabled, because only an IsEnableExam of
            // exactly true passes.
            if ((await UserDBContext.Instance.GetEntityByWhere<CourseTable>(p => p.CourseId == AppConfigDataInfo.CourseId))?.IsEnableExam == true)
            {
                var res = await DataHandle(() => CourseService.ServiceInstance.GetSyncTestingUnitList(AppConfigDataInfo.CourseId), true);
                // With no units returned, the list and counts keep their previous values.
                if (res.Data?.UnitList?.Count > 0)
                {
                    var info = new List<CourseUnitChapterInfoEx>();
                    var i = 0;
                    foreach (var item in res.Data.UnitList)
                    {
                        // IndexOf gives the position of the first equal item; only position 0
                        // stays open to non-VIP users.
                        var index = res.Data.UnitList.IndexOf(item);
                        // The cached flower data is read and awaited one unit at a time before the
                        // row is added.
                        var (isFinished, imgFlower1, imgFlower2, imgFlower3) = await GetUnitFlowers(item.TopId);
                        // The counter i alternates the rows, so rows 1, 3, 5 and so on get the
                        // deeper background.
                        info.Add(new CourseUnitChapterInfoEx
                        {
                            ChapterId = item.TopId,
                            ChapterName = item.Title,
                            IsEnablePracite = (index == 0 || AppConfigDataInfo.UserIsVIP),
                            IsPraciteFinish = isFinished,
                            ImgFlower1 = imgFlower1,   
                            ImgFlower2 = imgFlower2,   
                            ImgFlower3 = imgFlower3,
                           IsDeepenBackgroun=i++ % 2 != 0
                        });
                    }

                    UnitList = info.ToBindableCollection();
                    PersonNum = res.Data.UserCount;
                    CommentNum = res.Data.CommentCount;
                }
            }
            else
            {
                IsSupportSynchroTest = false;
            }
        }
        #endregion
    }
}
