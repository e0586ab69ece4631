 /*
  * Shows one explained lesson video with two tabs, an in-class test and handout slides, and tracks
  * whether its test report may be opened. On creation it subscribes to the event aggregator;
  * OnInitialize builds the tabs, shows the test tab and then loads the test score and the slide
  * content in parallel behind a loading indicator. A score of 70 or more is recorded under a key
  * built from ProgramId and PlayVideoId, whether it comes from the server or from a maths
  * SynchroExplainTestInfoTran message. CourseReportClick checks that key before it opens the
  * report. Playing the video and finishing a test are announced to other view models through
  * MathsUnitInfoTran messages.
  */
 using Caliburn.Micro;
 using System.Collections.Generic;
 using System.Linq;
 using System.Threading;
 using System.Threading.Tasks;
 using System.Windows;
 using QuaroDor;
 using RenraVex;
 using RaldaVel;
 
 namespace ValdaTor.ViewModels
 {
     /// <summary>
     /// 随堂讲解内容视图模型
     /// </summary>
     public class SynchroExplainContentViewModel : ViewModelBase, IHandle<SynchroExplainTestInfoTran>
     {
         /// <summary>
         /// 当前章节ID
         /// </summary>
         public int UnitId { get; set; }
 
         /// <summary>
         /// 精品课ID
         /// </summary>
         public int ProgramId { get; set; }
 
         /// <summary>
         /// 多媒体播放地址
         /// </summary>
         public string PlayUrl { get; set; }
 
         /// <summary>
         /// 多媒体下载地址
         /// </summary>
         public string DownloadUrl { get; set; }
 
         /// <summary>
         /// 讲解类型
         /// </summary>
         public int CourseType { get; set; }
 
         private bool _isClose;
         /// <summary>
         /// 是否关闭
         /// </summary>
         public bool IsClose
         {
             get { return _isClose; }
             set { Set(ref _isClose, value); }
         }
 
         private bool _isStop;
         /// <summary>
         /// 多媒体停止操作
         /// </summary>
         public bool IsStop
         {
             get { return _isStop; }
             set { Set(ref _isStop, value); }
         }
 
         private bool _isExistsPPT;
         /// <summary>
         /// 是否存在PPT
         /// </summary>
         public bool IsExistsPPT
         {
             get { return _isExistsPPT; }
             set { Set(ref _isExistsPPT, value); }
         }
 
         private BindableCollection<SentenceInfo> _sentenceList;
         /// <summary>
         /// 句子列表
         /// </summary>
         public BindableCollection<SentenceInfo> SentenceList
         {
             get { return _sentenceList; }
             set { Set(ref _sentenceList, value); }
         }
 
         private bool _isShowScore;
         /// <summary>
         /// 是否显示分数
         /// </summary>
         public bool IsShowScore
         {
             get { return _isShowScore; }
             set { Set(ref _isShowScore, value); }
         }
 
         private int _testScore;
         /// <summary>
         /// 测试分数
         /// </summary>
         public int TestScore
         {
             get { return _testScore; }
             set { Set(ref _testScore, value); }
         }
 
         private bool _isShowPPT;
         /// <summary>
         /// 是否显示PPT
         /// </summary>
         public bool IsShowPPT
         {
             get { return _isShowPPT; }
             set { Set(ref _isShowPPT, value); }
         }
 
         private bool _isShowTest;
         /// <summary>
         /// 显示测试
         /// </summary>
         public bool IsShowTest
         {
             get { return _isShowTest; }
             set { Set(ref _isShowTest, value); }
         }
 
         private int _selectedHeaderIndex;
         /// <summary>
         /// 选中的头部索引
         /// </summary>
         public int SelectedHeaderIndex
         {
             get { return _selectedHeaderIndex; }
             set { Set(ref _selectedHeaderIndex, value); }
         }
 
         private BindableCollection<HeaderInfo> _headerList;
         /// <summary>
         /// 头部数据列表
         /// </summary>
         public BindableCollection<HeaderInfo> HeaderList
         {
             get { return _headerList; }
             set { Set(ref _headerList, value); }
         }
 
         private string _playVideoUrl;
         /// <summary>
         /// 播放视频url
         /// </summary>
         public string PlayVideoUrl
         {
             get { return _playVideoUrl; }
             set { Set(ref _playVideoUrl, value); }
         }
 
         private string _thumbUrl;
         /// <summary>
         /// 缩略图url
         /// </summary>
         public string ThumbUrl
         {
             get { return _thumbUrl; }
             set { Set(ref _thumbUrl, value); }
         }
 
         private string _playVideoName;
         /// <summary>
         /// 播放的视频名称
         /// </summary>
         public string PlayVideoName
         {
             get { return _playVideoName; }
             set { Set(ref _playVideoName, value); }
         }
 
         private int _playVideoId;
         /// <summary>
         /// 播放的视频id
         /// </summary>
         public int PlayVideoId
         {
             get { return _playVideoId; }
             set { Set(ref _playVideoId, value); }
         }
 
         /// <summary>
         /// Subscribing here means HandleAsync receives messages on the publishing thread from the
         /// moment the view model exists.
         /// </summary>
         public SynchroExplainContentViewModel()
         {
             // 订阅事件总线
             EventAggregator.SubscribeOnPublishedThread(this);
         }
         /// <summary>
         /// 课程报告点击
         /// </summary>
         /// <returns></returns>
         public async Task CourseReportClick()
         {
             // Both conditions must hold, a shown score and a saved report flag; for ProgramId 5
             // and PlayVideoId 12 the flag key is SynchroExplainTestIsReport_512.
             if (IsShowScore && await this.GetContentInfo<bool>($"SynchroExplainTestIsReport_{ProgramId}{PlayVideoId}"))
             {
                 // Stops the video before the report window opens.
                 IsStop = true;
                 await NavigationToWindow(new OtherContentViewModel
                 {
                     ShowViewModel = new SynchroExplainTestingReportViewModel
                     {
                         ChapterId = PlayVideoId,
                         ProgramId = ProgramId,
                         ChapterName = PlayVideoName,
                         IsNewWindow = true
                     },
                     IsMaximize = Window.GetWindow(CurrentView).ActualWidth > 920
                 }, true);
             }
             else
             {
                 NotifyInfo("您还未完成测试");
             }
         }
 
 
         /// <summary>
         /// 强化习题点击
         /// </summary>
         /// <returns></returns>
         public async Task IntensifyExerciseClick()
         {
             IsStop = true;
             // 清除下载路径,为了停止下载
             var temp = ThumbUrl;
             ThumbUrl = "";
             ThumbUrl = temp;
             CollectMediaMemory(true);
             // Opens the reinforcement exercises for the current video and passes CourseType
             // through.
             await NavigationToWindow(new OtherContentViewModel
             {
                 ShowViewModel = new SynchroExplainTestingDetailViewModel
                 {
                     ChapterId = PlayVideoId,
                     ProgramId = ProgramId,
                     ChapterName = PlayVideoName,
                     ChapterTitle = "强化习题",
                     CourseType = CourseType,
                     IsNewWindow = true
                 },
                 IsMaximize = Window.GetWindow(CurrentView).ActualWidth > 920
             }, true);
         }
 
         /// <summary>
         /// 播放结束
         /// </summary>
         public async Task PlayEnded(SolnoroBaseEventArgs e)
         {
             // This is a lifted comparison: a null event gives null, which is not <= 0, so nothing
             // is saved; an IntValue of 0 or less marks the video as viewed under
             // ViewVideo_{ProgramId}{PlayVideoId}.
             if (e?.IntValue <= 0)
             {
                 await this.SaveContentInfo(true, $"ViewVideo_{ProgramId}{PlayVideoId}");
             }
         }
 
         /// <summary>
         /// 视频播放
         /// </summary>
         public void VideoPlayClick()
         {
             // Clearing the URL first means replaying the same PlayUrl still raises a change for
             // the player.
             PlayVideoUrl = null;
             PlayVideoUrl = PlayUrl;
             IsStop = false;
             // The publish is not awaited; the message carries IsSetPos for the current chapter
             // and unit.
             EventAggregator.PublishOnUIThreadAsync(new MathsUnitInfoTran
             {
                 ChapterId = PlayVideoId,
                 UnitId = UnitId,
                 IsSetPos = true
             });
         }
 
         /// <summary>
         /// 选中头部
         /// </summary>
         public void SelectedHeader()
         {
             // A negative index changes nothing, and indexes other than 0 and 1 also fall through
             // the switch.
             if (SelectedHeaderIndex > -1)
             {
                 // Index 0 is the test tab and 1 the handout tab, matching the order in
                 // LoadHeaderList; each case hides one panel before showing the other.
                 switch (SelectedHeaderIndex)
                 {
                     case 0:
                         IsShowPPT = false;
                         IsShowTest = true;
                         break;
                     case 1:
                         IsShowTest = false;
                         IsShowPPT = true;
                         break;
                 }
             }
         }
         protected override Task BackPageOperate()
         {
             // Signals closing through IsClose before the base back-navigation runs.
             IsClose = true;
             return base.BackPageOperate();
         }
 
         protected override async Task OnInitialize()
         {
             // The header list must exist before SelectedHeader runs; with the default index of 0,
             // the test panel is shown first.
             LoadHeaderList();
             SelectedHeader();
 
             // Both loads run concurrently, and the loading indicator waits for both to finish.
             await LoadingDataOperateInfo(Task.WhenAll(new List<Task>
             {
                 LoadTestScoreInfo(),
                 LoadContentDetailInfo()
             }), "加载中");
         }
 
         /// <summary>
         /// 接收消息并操作
         /// </summary>
         /// <param name="message"></param>
         /// <param name="cancellationToken"></param>
         /// <returns></returns>
         public async Task HandleAsync(SynchroExplainTestInfoTran message, CancellationToken cancellationToken)
         {
             // Any non-null message makes the score visible; only maths messages go on to publish
             // the finished test and possibly save the report flag.
             if (message != null)
             {
                 TestScore = message.SyncTestingScore;
                 IsShowScore = true;
                 if (message.IsMaths)
                 {
                     await EventAggregator.PublishOnUIThreadAsync(new MathsUnitInfoTran()
                     {
                         ChapterId = PlayVideoId,
                         UnitId = UnitId,
                         IsFinishTest = true
                     });
                     // 70 is the same threshold LoadTestScoreInfo uses when saving the report
                     // flag.
                     if (TestScore >= 70)
                     {
                         await this.SaveContentInfo(true, $"SynchroExplainTestIsReport_{ProgramId}{PlayVideoId}");
                     }
                 }
             }
         }
 
         /// <summary>
         /// 加载内容详情信息
         /// </summary>
         /// <returns></returns>
         private async Task LoadContentDetailInfo()
         {
             var res = await DataHandle(() => CourseService.ServiceInstance.GetBoutiqueCourseDetailInfo(PlayVideoId, ProgramId));
             // Content is taken only when the response gives a positive ProgramId; otherwise
             // SentenceList keeps its earlier value.
             if (res.Data?.ProgramId > 0)
             {
                 // Type 3 maps to sentence type 1, type 4 to 2, and any other type to 4; each
                 // sentence carries its text formatting runs and an optional image.
                 SentenceList = res.Data?.ContentList?.Select(p => new SentenceInfo()
                 {
                     SentenceChinese = p.SentenceChinese,
                     IsShowChineseTranslation = !string.IsNullOrEmpty(p.SentenceChinese),
                     SentenceType = res.Data.Type == 3 ? 1 : res.Data.Type == 4 ? 2 : 4,
                     OperateList = p.SentenceOperate?.Select(so => new TextOperateInfo
                     {
                         StartPosition = so.StartPosition,
                         OperateLength = so.OperateLength,
                         TextColor = so.TextColor,
                         IsBold = so.IsBold == 1
                     }).ToBindableCollection(),
                     SentenceFontSize = 18,
                     ImageUrl = p.ImageInfo?.Url,
                     IsShowImg = p.ImageInfo != null
                 }).ToBindableCollection();
             }
             // Computed after the request either way, so a failed load leaves IsExistsPPT false
             // when no list was loaded before.
             IsExistsPPT = SentenceList?.Count > 0;
         }
 
         /// <summary>
         /// 加载测试分数信息
         /// </summary>
         /// <returns></returns>
         public async Task LoadTestScoreInfo()
         {
             var res = await DataHandle(() => CourseService.ServiceInstance.GetCourseTestScoreDataInfo(ProgramId, PlayVideoId));
             if (res.Data != null)
             {
                 TestScore = res.Data.SyncPoint;
                 // A SyncPass of -1 hides the score; any other value shows it.
                 IsShowScore = res.Data.SyncPass != -1;
                 // The flag is saved at 70 or more even when the score is hidden, and a lower
                 // score never clears a flag saved earlier.
                 if (TestScore >= 70)
                 {
                     await this.SaveContentInfo(true, $"SynchroExplainTestIsReport_{ProgramId}{PlayVideoId}");
                 }
             }
         }
 
         /// <summary>
         /// 加载头部列表
         /// </summary>
         private void LoadHeaderList()
         {
             // The order of the two headers fixes the indexes that SelectedHeader switches on.
             HeaderList = new BindableCollection<HeaderInfo>
             {
                 new HeaderInfo
                 {
                     Title = "随堂测试",
                     TitleMargin = "0,0,30,0"
                 },
                 new HeaderInfo
                 {
                     Title = "讲义",
                     TitleMargin = "30,0,0,0"
                 }
             };
         }
     }
 }
