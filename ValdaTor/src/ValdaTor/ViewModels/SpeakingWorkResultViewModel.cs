 /*
  * Shows the result of one recorded speaking exercise. OnInitialize loads the record's detail by
  * RecordId behind a loading indicator and fills in the score, star images, counters and sentence
  * list. Playback walks the sentence list in order: PlayStopAudio starts at the first sentence,
  * and each true report to MediaPositionHandle moves CurrentSentenceSelectedIndex forward until
  * the last one. The view is driven through flags such as IsPlay, IsStop and IsShowComment, and by
  * re-assigning MediaPlayUrl and MediaPosition. Praising stores a Unix timestamp that the next
  * load reads to decide whether praising is enabled, and both navigation commands close the audio
  * before opening a new window.
  */
 using Caliburn.Micro;
 using QuaroDor;
 using RenraVex;
 using RaldaVel;
 using ShaneControl.Common;
 using System;
 using System.Linq;
 using System.Threading.Tasks;
 using System.Windows;
 
 namespace ValdaTor.ViewModels
 {
     /// <summary>
     /// 口语作业结果
     /// </summary>
     public class SpeakingWorkResultViewModel : ViewModelBase
     {
         /// <summary>
         /// 录音记录id
         /// </summary>
         public string RecordId { get; set; }
 
         private bool _isWordResult;
         /// <summary>
         /// 是否为单词结果
         /// </summary>
         public bool IsWordResult
         {
             get { return _isWordResult; }
             set { Set(ref _isWordResult, value); }
         }
 
         /// <summary>
         /// Book, unit and chapter ids are set only by LoadDetailInfo and stay 0 until its request
         /// returns data; EnterRankDetail and EnterWorkPrepare pass them on to the next window.
         /// </summary>
         private int _chapterId;
         private int _unitId;
         private int _bookId;
         private int _scorePercent;
         /// <summary>
         /// 分数百分比
         /// </summary>
         public int ScorePercent
         {
             get { return _scorePercent; }
             set { Set(ref _scorePercent, value); }
         }
 
         private bool _isCanPraiseRecord;
         /// <summary>
         /// 是否可以点赞录音
         /// </summary>
         public bool IsCanPraiseRecord
         {
             get { return _isCanPraiseRecord; }
             set { Set(ref _isCanPraiseRecord, value); }
         }
 
         private bool _isShowComment;
         /// <summary>
         /// 是否显示评论控件
         /// </summary>
         public bool IsShowComment
         {
             get { return _isShowComment; }
             set { Set(ref _isShowComment, value); }
         }
 
         private SentenceInfo _currentPlaySentence;
         /// <summary>
         /// 当前播放的句子
         /// </summary>
         public SentenceInfo CurrentPlaySentence
         {
             get { return _currentPlaySentence; }
             set { Set(ref _currentPlaySentence, value); }
         }
 
         /// <summary>
         /// Index into SentenceList of the sentence being played; MediaPositionHandle increments it
         /// through the property, so bindings see each step.
         /// </summary>
         private int _currentSentenceSelectedIndex;
         /// <summary>
         /// 当前选中的索引
         /// </summary>
         public int CurrentSentenceSelectedIndex
         {
             get { return _currentSentenceSelectedIndex; }
             set { Set(ref _currentSentenceSelectedIndex, value); }
         }
 
         private BindableCollection<SentenceInfo> _sentenceList;
         /// <summary>
         /// 测试结果列表
         /// </summary>
         public BindableCollection<SentenceInfo> SentenceList
         {
             get { return _sentenceList; }
             set { Set(ref _sentenceList, value); }
         }
 
         private bool _isPlayAudio;
         /// <summary>
         /// 正在播放音频
         /// </summary>
         public bool IsPlayAudio
         {
             get { return _isPlayAudio; }
             set { Set(ref _isPlayAudio, value); }
         }
 
         /// <summary>
         /// Brush string for the composite score, chosen in LoadDetailInfo by whether the point is
         /// above 59.
         /// </summary>
         private string _synthesisForeground;
         /// <summary>
         /// 综合评分
         /// </summary>
         public string SynthesisForeground
         {
             get { return _synthesisForeground; }
             set { Set(ref _synthesisForeground, value); }
         }
 
         private int _synthesis;
         /// <summary>
         /// 综合评分
         /// </summary>
         public int Synthesis
         {
             get { return _synthesis; }
             set { Set(ref _synthesis, value); }
         }
 
         private int _workType;
         /// <summary>
         /// 作业类型
         /// </summary>
         public int WorkType
         {
             get { return _workType; }
             set { Set(ref _workType, value); }
         }
 
         /// <summary>
         /// The three star images form a rating, and LoadDetailInfo lights each one at its own
         /// threshold of 60, 75 or 90.
         /// </summary>
         private string _scoreImg3;
         /// <summary>
         /// 分数星图标3
         /// </summary>
         public string ScoreImg3
         {
             get { return _scoreImg3; }
             set { Set(ref _scoreImg3, value); }
         }
 
 
         private string _scoreImg2;
         /// <summary>
         /// 分数星图标2
         /// </summary>
         public string ScoreImg2
         {
             get { return _scoreImg2; }
             set { Set(ref _scoreImg2, value); }
         }
 
         private string _scoreImg1;
         /// <summary>
         /// 分数星图标1
         /// </summary>
         public string ScoreImg1
         {
             get { return _scoreImg1; }
             set { Set(ref _scoreImg1, value); }
         }
 
         private int _praiseCount;
         /// <summary>
         /// 点赞数量
         /// </summary>
         public int PraiseCount
         {
             get { return _praiseCount; }
             set { Set(ref _praiseCount, value); }
         }
 
         private int _playCount;
         /// <summary>
         /// 播放数量
         /// </summary>
         public int PlayCount
         {
             get { return _playCount; }
             set { Set(ref _playCount, value); }
         }
 
         private string _chapterName;
         /// <summary>
         /// 标题文本
         /// </summary>
         public string ChapterName
         {
             get { return _chapterName; }
             set { Set(ref _chapterName, value); }
         }
 
 
         private string _headImage;
         /// <summary>
         /// 头像地址
         /// </summary>
         public string HeadImage
         {
             get { return _headImage; }
             set { Set(ref _headImage, value); }
         }
 
 
         private bool _isMyWork;
         /// <summary>
         /// 是否为我的作业
         /// </summary>
         public bool IsMyWork
         {
             get { return _isMyWork; }
             set { Set(ref _isMyWork, value); }
         }
 
         private bool _isSubmit;
         /// <summary>
         /// 已提交录音
         /// </summary>
         public bool IsSubmit
         {
             get { return _isSubmit; }
             set { Set(ref _isSubmit, value); }
         }
 
         private string _nickName;
         /// <summary>
         /// 用户昵称
         /// </summary>
         public string NickName
         {
             get { return _nickName; }
             set { Set(ref _nickName, value); }
         }
 
         private bool _isStop;
         /// <summary>
         /// 音频停止操作
         /// </summary>
         public bool IsStop
         {
             get { return _isStop; }
             set { Set(ref _isStop, value); }
         }
 
         private bool _isPlay;
         /// <summary>
         /// 音频播放操作
         /// </summary>
         public bool IsPlay
         {
             get { return _isPlay; }
             set { Set(ref _isPlay, value); }
         }
 
         private double _mediaPosition;
         /// <summary>
         /// 设置Position位置
         /// </summary> 
         public double MediaPosition
         {
             get { return _mediaPosition; }
             set { Set(ref _mediaPosition, value); }
         }
 
         private string _mediaPlayUrl;
         /// <summary>
         /// 多媒体地址
         /// </summary>
         public string MediaPlayUrl
         {
             get { return _mediaPlayUrl; }
             set { Set(ref _mediaPlayUrl, value); }
         }
 
         private int _commentType;
         /// <summary>
         /// 评论类型
         /// </summary>
         public int CommentType
         {
             get { return _commentType; }
             set { Set(ref _commentType, value); }
         }
 
         /// <summary>
         /// 进入排名详情
         /// </summary>
         /// <returns></returns>
         public async Task EnterRankDetail()
         {
             // Audio is turned off and its source cleared before leaving, so playback does not go
             // on behind the new window.
             CloseAudio();
             // The new window opens maximized only when the current window is wider than 920
             // units.
             await NavigationToWindow(new OtherContentViewModel
             {
                 ShowViewModel = new SpeakingTestRankViewModel
                 {
                     BookId = _bookId,
                     ChapterId = _chapterId,
                     IsNewWindow = true
                 },
                 IsMaximize = Window.GetWindow(CurrentView).ActualWidth > 920
             }, true);
         }
 
         /// <summary>
         /// 进入做作业准备
         /// </summary>
         /// <returns></returns>
         public async Task EnterWorkPrepare()
         {
             CloseAudio();
             // Passes WorkType, which LoadDetailInfo takes from the record's IsEnableSpoken value,
             // as the speak type for a new attempt at the same chapter.
             await NavigationToWindow(new OtherContentViewModel
             {
                 ShowViewModel = new SpeakingTestListenPrepareViewModel
                 {
                     ChapterId = _chapterId,
                     UnitId = _unitId,
                     BookId = _bookId,
                     SpeakType = WorkType,
                     IsNewWindow = true
                 },
                 IsMaximize = Window.GetWindow(CurrentView).ActualWidth > 920
             }, true);
         }
 
         /// <summary>
         /// 作品点赞
         /// </summary>
         /// <returns></returns>
         public async Task WorksPraise()
         {
             // Submits a praise for this record; a false result leaves IsCanPraiseRecord
             // unchanged, so the user can try again.
             var haseData = await CourseService.ServiceInstance.PraiseRecordRequestSubmit(RecordId);
             if (haseData)
             {
                 IsCanPraiseRecord = false;
                 // Stores the praise time as Unix time under a fixed key; LoadDetailInfo reads it
                 // back and keeps praising disabled until more than a day has passed.
                 await this.SaveContentInfo(DateTime.Now.DateTimeToUnixTime(), "PraiseRecordTime");
                 NotifyInfo("点赞成功");
             }
             else
             {
                 NotifyInfo("点赞失败,请重试");
             }
         }
 
         /// <summary>
         /// 写评论
         /// </summary>
         public void WriteComment()
         {
             // Setting true and then false pulses the flag: the view receives a change to true,
             // and the property is left false so the next call raises it again.
             IsShowComment = true;
             IsShowComment = false;
         }
         
         /// <summary>
         /// 播放停止音频
         /// </summary>
         /// <returns></returns>
         public async Task PlayStopAudio()
         {
             // Does nothing when the list is null or empty, because a null count compares as
             // false.
             if (SentenceList?.Count > 0)
             {
                 // Acts as a toggle: the same command either starts playback from the first
                 // sentence or stops it.
                 IsPlayAudio = !IsPlayAudio;
                 if (IsPlayAudio)
                 {
                     CurrentSentenceSelectedIndex = 0;
                     CurrentPlaySentence = SentenceList[0];
                     MediaPlayUrl = SentenceList[0].SentencePlayUrl;
                     // The 250 ms wait gives the player time to take up the new MediaPlayUrl
                     // before IsPlay is raised.
                     await Task.Delay(250);
                     IsPlay = true;
                 }
                 else
                 {
                     IsStop = true;
                 }
             }
         }
 
         /// <summary>
         /// 多媒体位置处理
         /// </summary>
         /// <param name="args"></param>
         public async void MediaPositionHandle(SolnoroBaseEventArgs args)
         {
             // The property pattern also rejects a null args, so only a true report moves playback
             // on.
             if (args is { BoolValue: true })
             {
                 // At the last sentence playback ends; with 3 sentences, index 2 is not below 2,
                 // so IsPlayAudio goes false.
                 if (CurrentSentenceSelectedIndex >= SentenceList.Count - 1)
                 {
                     IsPlayAudio = false;
                 }
                 else
                 {
                     // The pre-increment writes the new index through the property and then uses
                     // it: from index 0 it stores 1 and plays SentenceList[1].
                     CurrentPlaySentence = SentenceList[++CurrentSentenceSelectedIndex];
                     // Clearing the URL first forces a change notification even when the next
                     // sentence has the same audio URL.
                     MediaPlayUrl = null;
                     MediaPlayUrl = CurrentPlaySentence.SentencePlayUrl;
                     await Task.Delay(150);
                     // Writing -1 and then 0 makes the position change even if it already holds 0,
                     // so the new clip starts from its beginning.
                     MediaPosition = -1;
                     MediaPosition = 0;
                     await Task.Delay(250);
                     IsPlay = true;
                 }
             }
         }
 
         protected override Task BackPageOperate()
         {
             // Stops playback before the base back-navigation runs.
             IsStop = true;
             IsPlay = false;
             return base.BackPageOperate();
         }
 
         protected override Task OnInitialize()
         {
             // Runs the detail load while a loading indicator shows the given text.
             return LoadingDataOperateInfo(LoadDetailInfo(), "加载中");
         }
 
         /// <summary>
         /// 关闭多媒体
         /// </summary>
         private void CloseAudio()
         {
             IsPlayAudio = false;
             MediaPlayUrl = null;
         }
 
         /// <summary>
         /// 加载数据详情
         /// </summary>
         /// <returns></returns>
         private async Task LoadDetailInfo()
         {
             // Set before the request, so it holds even when no data comes back.
             CommentType = 24;
 
             var res = await DataHandle(() => CourseService.ServiceInstance.GetRecordScoreDetailInfo(RecordId));
 
             if (res.Data != null)
             {
                 _bookId = res.Data.BookId;
                 _unitId = res.Data.UnitId;
                 _chapterId = res.Data.ChapterId;
                 HeadImage = res.Data.UserIcon;
                 ChapterName = res.Data.ChapterName;
                 PlayCount = res.Data.PlayNum;
                 PraiseCount = res.Data.PraiseNum;
                 Synthesis = res.Data.Point;
                 // Worked case: a Point of 80 gives the first brush, with ScoreImg1 and ScoreImg2
                 // lit and ScoreImg3 unlit; a Point of 59 gives the second brush and no lit stars.
                 SynthesisForeground = res.Data.Point > 59 ? "#FF00D47A" : "#FFFF3300";
                 WorkType = res.Data.IsEnableSpoken;
                 ScoreImg1 = $"/Images/score{(res.Data.Point < 60 ? "un" : "")}star.png";
                 ScoreImg2 = $"/Images/score{(res.Data.Point < 75 ? "un" : "")}star.png";
                 ScoreImg3 = $"/Images/score{(res.Data.Point < 90 ? "un" : "")}star.png";
                 // A null TestResult leaves SentenceList null rather than empty.
                 SentenceList = res.Data.TestResult?.Select(p => new SentenceInfo
                 {
                     SentenceId = p.SentenceId,
                     SentenceEnglish = p.English,
                     SentenceChinese = p.Chinese,
                     SentencePlayUrl = p.Voice
                 }).ToBindableCollection();
                 // Preselects the first sentence so the view shows it before any playback.
                 if (SentenceList?.Count > 0)
                 {
                     CurrentSentenceSelectedIndex = 0;
                     CurrentPlaySentence = SentenceList[0];
                 }
 
                 var oldTime = await this.GetContentInfo<long>("PraiseRecordTime");
                 // Praising is allowed when the server reports the record as not praised, when no
                 // time was saved, or when more than one day has passed; for example, a time saved
                 // 30 hours ago gives 1.25 days and enables it.
                 IsCanPraiseRecord = res.Data.IsPraised == 0 || oldTime == 0 || (DateTime.Now - oldTime.UnixTimeToDataTime()).TotalDays > 1;
             }
         }
     }
 }
