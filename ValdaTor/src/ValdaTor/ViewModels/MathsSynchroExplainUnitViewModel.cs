/*
 * Shows a maths course's lesson units as a two-level list and reacts to MathsUnitInfoTran messages
 * received through the event aggregator. OnInitialize creates the shared payInfo, then the loader
 * fills it and builds the groups from one of two service calls, picked by CourseType. Selecting an
 * item either shows a pay prompt using that payInfo or opens a content window. Messages can
 * trigger a full reload, move and save the study-position marker, or mark one item as finished.
 * Selection and message handling depend on OnInitialize having run first, because both use payInfo
 * or the loaded list.
 */
using Caliburn.Micro;
using QuaroDor;
using RenraVex;
using RenraVex.Tables;
using ShaneControl.Common;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ValdaTor.ViewModels
{
    /// <summary>
    /// 数学 - 同步讲题页面视图模型
    /// </summary>
    public class MathsSynchroExplainUnitViewModel : ViewModelBase, IHandle<MathsUnitInfoTran>
    {
        /// <summary>
        /// 购买课程数据模块
        /// </summary>
        private PayContentInfo payInfo;

        /// <summary>
        /// 构造函数
        /// </summary>
        public MathsSynchroExplainUnitViewModel()
        {
            //发布者线程（主线程）,触发当前对象的Handle函数
            EventAggregator.SubscribeOnPublishedThread(this);
        }

        /// <summary>
        /// 课程类型：1 普通课程 2 提高课程
        /// </summary>
        public int CourseType { get; set; }

        private bool isExistsSynchroExplain;
        /// <summary>
        /// 是否包含同步讲题
        /// </summary>
        public bool IsExistsSynchroExplain
        {
            get { return isExistsSynchroExplain; }
            set
            {
                Set(ref isExistsSynchroExplain, value);
            }
        }

        private BindableCollection<MathsSynchroExplainUnitGroupInfo> doubleItemList;
        /// <summary>
        /// 2级课件列表
        /// </summary>
        public BindableCollection<MathsSynchroExplainUnitGroupInfo> DoubleItemList
        {
            get { return doubleItemList; }
            set 
            { 
                Set(ref doubleItemList, value);
            }
        }

        /// <summary>
        /// 选中章节数据对象
        /// </summary>
        /// <param name="info">返回数据对象</param>
        /// <returns></returns>
        public async Task SelectedChapterInfo(MathsSynchroExplainUnitItemInfo info)
        {
            if (null != info)
            {
                // The prompt appears only when the course has a cost and the item has a cost the
                // user cannot cover without VIP. If either flag is false, the content opens
                // directly.
                if (info.IsWantPay && info.IsShowVIP) //是否开通课程
                {
                    // This writes into the shared payInfo, replacing the course id set in
                    // OnInitialize with the item's ProgramId, which the loader took from the
                    // course CatId. The next OnInitialize rebuilds payInfo.
                    payInfo.PayType = 5;
                    payInfo.PayId = info.ProgramId;
                    ShowPayCoursePrompt(payInfo);
                }
                else
                {
                    // An empty thumbnail is passed as "-1". The window opens maximized only when
                    // the window holding this view is wider than 920.
                    await NavigationToWindow(new OtherContentViewModel()
                    {
                        ShowViewModel = new SynchroExplainContentViewModel()
                        {
                            PlayVideoId = info.ItemId,
                            UnitId = info.GroupId,
                            ProgramId = info.ProgramId,
                            PlayVideoName = info.ItemTitle,
                            PlayUrl = info.ItemPlayUrl,
                            DownloadUrl = info.ItemDownloadUrl,
                            ThumbUrl = string.IsNullOrEmpty(info.ItemThumb) ? "-1" : info.ItemThumb,
                            CourseType = CourseType,
                            IsNewWindow = true
                        },
                        IsMaximize = System.Windows.Window.GetWindow(CurrentView).ActualWidth > 920
                    }, true);
                }
            }
        }

        /// <summary>
        /// 支付成功操作（刷新数据）
        /// </summary>
        public override async void PaySuccessOperate()
        {
            // If the reload finds no groups, DoubleItemList is not reassigned, so this emptied
            // collection stays bound and IsExistsSynchroExplain becomes false.
            DoubleItemList?.Clear();
            await OnInitialize();
        }

        /// <summary>
        /// 数据初始化
        /// </summary>
        /// <returns></returns>
        protected override Task OnInitialize()
        {
            payInfo = new PayContentInfo()
            {
                PayTitle = "开通全套课程",
                PayId = AppConfigDataInfo.MathsCourseId
            };//数学课程id
            return LoadingDataOperateInfo(LoadBookDataUnitInfo(), "加载中");
        }

        /// <summary>
        /// 实现UnitInfoTran事件动作
        /// </summary>
        /// <param name="message"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task HandleAsync(MathsUnitInfoTran message, CancellationToken cancellationToken)
        {
            if (message != null)
            {
                if (message.IsPayVIP)
                {
                    // PaySuccessOperate is async void, so the handler returns before the reload
                    // finishes.
                    PaySuccessOperate();
                    return;
                }
                // Finds the group by UnitId, then the item by ChapterId. The result is null if
                // either is missing. SingleOrDefault throws if two groups or two items share an
                // id.
                var info = DoubleItemList?.SingleOrDefault(p => p.GroupId == message.UnitId)?.ItemList?.SingleOrDefault(p => p.ItemId == message.ChapterId);
                if (message.IsSetPos)
                {
                    // Every marker is cleared first, so at most one item shows the study position.
                    DoubleItemList?.ForEach(d =>
                    {
                        d.ItemList?.ForEach(p =>
                        {
                            p.IsShowStudyPos = false;
                        });
                    });
                    if (info != null)
                    {
                        info.IsShowStudyPos = true;
                    }
                    // The key matches the one the loader reads: "MathsStudyRaisePos{id}" when
                    // CourseType is 2, otherwise "MathsStudyPos{id}". The ChapterId is saved even
                    // when no matching item was found.
                    await SaveContentInfo<int>(message.ChapterId, $"MathsStudy{(CourseType == 2 ? "Raise" : "")}Pos{AppConfigDataInfo.MathsCourseId}");
                }
                else
                {
                    // A finished-test flag is applied only when the message is not a position
                    // update.
                    if (message.IsFinishTest && info != null)
                    {
                        info.IsFinished = true;
                    }
                }
            }
        }

        /// <summary>
        /// 加载同步讲题数据
        /// </summary>
        /// <returns></returns>
        private async Task LoadBookDataUnitInfo()
        {
            IsExistsSynchroExplain = true;
            // resSup supplies the ProgramId and UpdateProgramId used below. Each falls back to 0
            // when the data is missing.
            var resSup = await RaldaVel.CourseService.ServiceInstance.GetSingleMathsCourseDataInfo(AppConfigDataInfo.MathsCourseId);
            DataResponse<SyncLessonDetailDataInfo> res = null;
            // These defaults remain only if CourseType is neither 1 nor 2, and in that case res
            // also stays null.
            int mStudyPos = -1;
            string logStr = "";
            switch (CourseType)
            {
                case 1:
                    mStudyPos = await GetContentInfo<int>($"MathsStudyPos{AppConfigDataInfo.MathsCourseId}");
                    logStr = string.Format("LogSynchroExplainTestingExam_{0}", resSup?.Data?.ProgramId ?? 0);
                    // Course type 1 loads by course id. Type 2 loads details by UpdateProgramId,
                    // so the two types can show different lesson sets.
                    res = await DataHandle(() => RaldaVel.CourseService.ServiceInstance.GetSyncLessonBookDataInfo(AppConfigDataInfo.MathsCourseId, false, 1, 10000), false);
                    break;
                case 2:
                    mStudyPos = await GetContentInfo<int>($"MathsStudyRaisePos{AppConfigDataInfo.MathsCourseId}");
                    logStr = string.Format("LogSynchroExplainTestingRaiseExam_{0}", resSup?.Data?.UpdateProgramId ?? 0);
                    res = await DataHandle(() => RaldaVel.CourseService.ServiceInstance.GetSyncLessonDetailDataInfo(resSup?.Data?.UpdateProgramId ?? 0, false, true, 1, 10000), false);
                    break;
            }

            if (res.Data?.DoubleContentList?.Count > 0)
            {
                // Test logs are selected by cache-name prefix. For example, CourseType 1 with no
                // ProgramId gives the prefix "LogSynchroExplainTestingExam_0".
                var mTestResultList = await GetContentInfo<SynchroExplainTestingExamLogItemInfo>(p => p.CacheName.StartsWith(logStr));

                // The price and title fields are filled here and read later when a pay prompt is
                // shown.
                payInfo.ProTitle = res.Data.CatName;
                payInfo.TotalPrice = res.Data.Price;
                payInfo.TotalBeans = res.Data.PlayCost;
                payInfo.Num = res.Data.Num;
                payInfo.ArticleTotalNumText = "课程持续更新中";
                payInfo.IsFinished = res.Data.IsFinish == 1;

                DoubleItemList = res.Data.DoubleContentList.Select(p => new MathsSynchroExplainUnitGroupInfo()
                {
                    GroupId = p.CategoryId,
                    GroupTitle = p.CategoryName,
                    ItemList = p.CourseContentList.Select((l, i) =>
                    {
                        // For a group of three lessons, index 0 hides its top line, index 2 hides
                        // its bottom line, and index 1 shows both. A single lesson hides both
                        // lines. IsFinished is true only if a log entry with that ChapterId
                        // reports the exam as finished.
                        var data = new MathsSynchroExplainUnitItemInfo()
                        {
                            ItemId = l.Id,
                            ItemTitle = l.Title,
                            ItemPlayUrl = l.PlayUrl,
                            ItemDownloadUrl = l.Download,
                            ItemThumb = l.Thumb,
                            ProgramId = res.Data.CatId,
                            IsWantPay = res.Data.PlayCost > 0,
                            IsShowVIP = l.PlayCost > 0 && !AppConfigDataInfo.UserIsVIP,
                            IsShowTopLine = i != 0,
                            IsShowBottomLine = i != p.CourseContentList.Count - 1,
                            IsShowStudyPos = mStudyPos == l.Id,
                            IsFinished = mTestResultList?.SingleOrDefault(r => r.ChapterId == l.Id)?.IsFinishExam ?? false
                        };
                        // The item keeps its category id so that selecting it can pass the id as
                        // UnitId to the content window.
                        data.GroupId = p.CategoryId;
                        return data;
                    }).ToBindableCollection()
                }).ToBindableCollection();
            }

            // This is recomputed after loading, replacing the true set at the start, so the flag
            // reflects whether any groups exist.
            IsExistsSynchroExplain = DoubleItemList?.Count > 0;
        }
    }
}
