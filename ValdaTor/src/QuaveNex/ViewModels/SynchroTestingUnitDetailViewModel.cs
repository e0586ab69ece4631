/*
 * Loads the tests of one unit from the course service when initialized and opens a test window
 * when a non-video test is chosen. It also handles TestingPraciteMessageTran. A next-testing
 * message opens the test after the matched one. Any other message updates the matched test's
 * score, finish flag and three flower images, then publishes a TestingUnitMessageTran with the
 * unit's average score. TypeList is null until loading returns items, and both the selection and
 * the handler index into it, so UnitId must be set before initialization.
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

namespace QuaveNex.ViewModels
{
    /// <summary>
    /// 单元检测明细列表
    /// </summary>
    public class SynchroTestingUnitDetailViewModel : ViewModelBase, IHandle<TestingPraciteMessageTran>
    {
        #region 属性

        /// <summary>
        /// Unit id set by the unit list before initialization; it is sent to the service, copied
        /// into the test detail and stamped on every unit score message this class publishes.
        /// </summary>
        public int UnitId { get; set; }

        /// <summary>
        /// 类型列表
        /// </summary>
        private BindableCollection<SynchroTestingUnitTypeInfo> typeList;
        public BindableCollection<SynchroTestingUnitTypeInfo> TypeList
        {
            get { return typeList; }
            set
            {
                Set(ref typeList, value);
            }
        }
        /// <summary>
        /// 年级名称
        /// </summary>
        private string gradeName;
        public string GradeName
        {
            get { return gradeName; }
            set
            {
                Set(ref gradeName, value);
            }
        }
        /// <summary>
        /// 学习多少位同学
        /// </summary>
        private int studyPeopleNum;
        public int StudyPeopleNum
        {
            get { return studyPeopleNum; }
            set
            {
                Set(ref studyPeopleNum, value);
            }
        }
        /// <summary>
        /// 检测总数
        /// </summary>
        private int typeNum;
        public int TypeNum
        {
            get { return typeNum; }
            set
            {
                Set(ref typeNum, value);
            }
        }
        /// <summary>
        /// 单元标题
        /// </summary>
        private string unitTitle;
        public string UnitTitle
        {
            get { return unitTitle; }
            set
            {
                Set(ref unitTitle, value);
            }
        }
        #endregion

        #region 命令
        /// <summary>
        /// 开始做题和查看解析
        /// </summary>
        /// <param name="info"></param>
        public async Task SelectedTypeInfo(SynchroTestingUnitTypeInfo info)
        {
            if (info != null)
            {
                // Only non-video items open a test; null or video items do nothing, and a missing
                // microphone stops before any window is built.
                if (!info.IsVideo)
                {
                    if (!MediaOperate.OperateInstance.CheckIsExistsMicrophone())
                    {
                        NotifyInfo("请插入麦克风");
                        return;
                    }

                    // The chosen item's position drives the next-test title: the next item's
                    // title, the fixed label when the next item is a unit test, or empty past the
                    // bound; with five items and a non-unit-test at index 3, 3 < 4 so index 4's
                    // title is used, at index 4 it is empty, and for a unit test the bound drops
                    // to Count - 2.
                    var index = TypeList.FindIndex(p => p.TypeId == info.TypeId);
                    OtherContentViewModel otherContent = new OtherContentViewModel();
                    // ProgramId and VideoIsDouble always come from the last item in the list,
                    // whichever item was chosen.
                    otherContent.ShowViewModel = new SynchroTestingDetailViewModel()
                    {
                        UnitId = UnitId,
                        SecUnitId = info.ParentTypeId,
                        UnitTypeId = info.TypeId,
                        TestType = info.IsUnitTest ? 1 : 0,
                        TestTitle = TypeList[index].TypeTitle,
                        NextTestingTitle = index > -1 && index < TypeList.Count - (info.IsUnitTest ? 2 : 1) ? (TypeList[index + 1].IsUnitTest ? "综合训练" : TypeList[index + 1].TypeTitle) : "",
                        ProgramId = TypeList?.LastOrDefault()?.TypeId ?? 0,
                        VideoIsDouble=TypeList?.LastOrDefault()?.VideoIsDouble ?? false,
                        IsNewWindow = true,
                    };
                    // The new window starts maximized when the current window is wider than 920
                    // units.
                    otherContent.IsMaximize = Window.GetWindow(CurrentView).ActualWidth > 920;
                    await NavigationToWindow(otherContent, true);
                }
            }
        }

        #endregion

        #region 构造函数
        public SynchroTestingUnitDetailViewModel()
        {
            // Subscribing on the publishing thread makes HandleAsync run on whatever thread
            // publishes the message.
            EventAggregator.SubscribeOnPublishedThread(this);
        }
        #endregion

        #region 方法
        /// <summary>
        /// 初始化
        /// </summary>
        protected override Task OnInitialize()
        {
            // Runs the list load under the shared loading indicator with its loading text.
            return LoadingDataOperateInfo(LoadTopicTypeList(), "加载中");
        }

        public async Task HandleAsync(TestingPraciteMessageTran message, CancellationToken cancellationToken)
        {
            if (message != null)
                if (message != null)
                {
                    // A next-testing message chains into the following item: index < Count - 1
                    // guarantees it exists, and SelectedTypeInfo repeats the microphone check
                    // before opening it.
                    if (message.IsNextTesting)
                    {
                        var index = TypeList.FindIndex(p => p.TypeId == message.ThreeUnitId && p.ParentTypeId == message.TwoUnitId);
                        if (index>-1 && index<TypeList.Count-1)
                        {
                            await SelectedTypeInfo(TypeList[index + 1]);
                        }
                    }
                    else
                    {
                        // Matches on both type and parent ids; SingleOrDefault throws if more than
                        // one item matches, and no match leaves everything unchanged.
                        var sure = TypeList.SingleOrDefault(p => p.TypeId == message.ThreeUnitId && p.ParentTypeId == message.TwoUnitId);
                        if (sure != null)
                        {
                            sure.Score = message.Score;
                            sure.IsTestFinished = message.IsFinish;
                            // One flower is lit above 59, two above 74, three above 89; a score of
                            // 80 lights the first two and leaves the third on the un image.
                            sure.ImgFlower1 = "/Images/level" + (message.Score > 59 ? "" : "un") + "flower.png";
                            sure.ImgFlower2 = "/Images/level" + (message.Score > 74 ? "" : "un") + "flower.png";
                            // After the update, the unit score is published as the rounded average
                            // of all non-unit-test scores, computed the same way as after loading.
                            sure.ImgFlower3 = "/Images/level" + (message.Score > 89 ? "" : "un") + "flower.png";
                            //发送单元测试消息
                            await EventAggregator.PublishOnUIThreadAsync(new TestingUnitMessageTran()
                            {
                                UnitId = UnitId,
                                Score = (int)((double)TypeList.Where(p => !p.IsUnitTest).Sum(t => t.Score) / Math.Max(1, TypeList.Count(p => !p.IsUnitTest))).ChinaRound(0)
                            });
                        }
                    }
                }
        }

        /// <summary>
        /// 获取单元所有检测的小红花数据
        /// </summary>
        /// <param name="unitId"></param>
        /// <param name="typeId"></param>
        /// <returns></returns>
        public async Task<(bool isFinished, int score, string imgFlower1, string imgFlower2, string imgFlower3)> GetUnitTypeFlowers(int unitId,int typeId)
        {
            // Reads the cached result under a key that joins course, unit and type ids with no
            // separator, and returns false, 0 and null images when nothing is stored.
            var data = await GetContentInfo<SynchroTestingTypeResultInfo>($"SynchroTestingType_{AppConfigDataInfo.CourseId}{unitId}{typeId}");
            if (data != null)
            {
                return (data.IsFinished, data.Score, $"/Images/level" + (data.Score > 59 ? "" : "un") + "flower.png", $"/Images/level" + (data.Score > 74 ? "" : "un") + "flower.png", $"/Images/level" + (data.Score > 89 ? "" : "un") + "flower.png");
            }
            else
            {
                return (false, 0, null, null, null);
            }
        }
        /// <summary>
        /// 加载明细列表加载
        /// </summary>
        private async Task LoadTopicTypeList()
        {
            // The service call goes through DataHandle; with no detail items nothing below runs
            // and every property keeps its previous value.
            var res = await DataHandle(() => CourseService.ServiceInstance.GetSyncTestingUnitDetailList(AppConfigDataInfo.CourseId, UnitId), true);
            if (res.Data?.DetailExamList?.Count > 0)
            {
                List<SynchroTestingUnitTypeInfo> list = new List<SynchroTestingUnitTypeInfo>();
                foreach (var item in res.Data.DetailExamList)
                {
                    // Each server item becomes a row: IsUnit == 1 marks the unit test, Status == 1
                    // marks it finished, and the row is 354 wide when the view is wider than 920,
                    // else 408.
                    list.Add(new SynchroTestingUnitTypeInfo()
                    {
                        TypeId = item.UnitDetailExamId,
                        ParentTypeId = item.UnitDetailId,
                        TypeTitle = item.UnitDetailExamName,
                        Editor = item.Editor,
                        Teacher = item.Teacher,
                        IsUnitTest = item.IsUnit == 1,
                        IsTestFinished = item.Status == 1,
                        Score = item.Score,
                        ImgFlower1 = "/Images/level" + (item.Score > 59 ? "" : "un") + "flower.png",
                        ImgFlower2 = "/Images/level" + (item.Score > 74 ? "" : "un") + "flower.png",
                        ImgFlower3 = "/Images/level" + (item.Score > 89 ? "" : "un") + "flower.png",
                        TypeWidth = ((FrameworkElement)CurrentView).ActualWidth > 920 ? 354 : 408
                    });
                }

                // The unit score is published only if some item is finished: non-unit-test scores
                // are summed and divided by their count, at least 1 so a list of only unit tests
                // gives 0; scores 80, 90 and 75 give 245 / 3 = 81.67 before ChinaRound and the int
                // cast.
                if (list.Count(p => p.IsTestFinished) > 0)
                {
                    await EventAggregator.PublishOnUIThreadAsync(new TestingUnitMessageTran
                    {
                        UnitId = UnitId,
                        Score = (int)((double)list.Where(p => !p.IsUnitTest).Sum(t => t.Score) / Math.Max(1, list.Count(p => !p.IsUnitTest))).ChinaRound(0)
                    });
                }
                // The score is published before TypeList is replaced, so the unit list reflects
                // the loaded results even before any test is taken.
                TypeList = list.ToBindableCollection();
                TypeNum = res.Data.SyncExamNum;
                StudyPeopleNum = res.Data.PeopleCount;
                GradeName = res.Data.Grade;
            }
        }
        #endregion
    }
}
