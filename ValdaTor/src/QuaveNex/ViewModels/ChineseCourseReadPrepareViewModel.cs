/*
 * Drives a read-aloud page for one Chinese course chapter: it loads the chapter's sentences,
 * builds a word list for each one with optional pinyin, and plays the chapter audio while
 * highlighting the sentence the playback position has reached. Three empty placeholder sentences
 * are put in front of the loaded ones, so index 3 is the first real sentence everywhere else in
 * the class. A read test can start only for a VIP user or a chapter in a stored trial list, and it
 * first shows a countdown. When the countdown ends, a timer and an audio recording start, and the
 * highlight advances by elapsed ticks instead of by media position. Recording stops when the timer
 * reaches the total time or the user backs out, but only the timer path keeps IsStartRead set, so
 * only it sends the text and recording for scoring, stores the result and opens the publish view.
 */
using Caliburn.Micro;
using QuaroDor;
using ValdaTor;
using ValdaTor.ViewModels;
using RenraVex;
using RenraVex.Tables;
using RaldaVel;
using Newtonsoft.Json;
using ReviewInfo;
using ShaneControl.Common;
using ShaneControl.DataBase;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace QuaveNex.ViewModels
{
    /// <summary>
    /// 汉语课文朗读准备
    /// </summary>
    public class ChineseCourseReadPrepareViewModel : ViewModelBase
    {
        /// <summary>
        /// 录制定时器
        /// </summary>
        private DispatcherTimer recTimer;
        /// <summary>
        /// 背景音乐
        /// </summary>
        private List<ChineseCourseMusicInfo> musicList;
        /// <summary>
        /// 背景图片
        /// </summary>
        private string bgImage;

        /// <summary>
        /// Unit name taken from the loaded content; stored as UnitTitle in the saved reading
        /// record.
        /// </summary>
        private string unitName;

        /// <summary>
        /// 课文id
        /// </summary>
        public int ChapterId { get; set; }

        /// <summary>
        /// Part of the recording file name, placed after the course id and before ChapterId, and
        /// stored with the saved record.
        /// </summary>
        public int UnitId { get; set; }

        public int BookId { get; set; }
        /// <summary>
        /// 是否可跟读
        /// </summary>
        private bool isCanRead;
        /// <summary>
        /// Set at load: true when the last sentence ends before 400 seconds of audio.
        /// </summary>
        public bool IsCanRead
        {
            get => isCanRead;
            set => Set(ref isCanRead, value);
        }
        /// <summary>
        /// 当前录制时间
        /// </summary>
        private int currentRecordTime;
        /// <summary>
        /// Number of timer ticks since recording started; RecordKeepTimer(true) resets it to 0.
        /// </summary>
        public int CurrentRecordTime
        {
            get => currentRecordTime;
            set => Set(ref currentRecordTime, value);
        }
        /// <summary>
        /// 总录制时间
        /// </summary>
        private int totalRecordTime;
        /// <summary>
        /// Whole seconds the recording may last, derived in CountTimeFinished from the last
        /// sentence's end time.
        /// </summary>
        public int TotalRecordTime
        {
            get => totalRecordTime;
            set => Set(ref totalRecordTime, value);
        }
        /// <summary>
        /// 倒计时
        /// </summary>
        private bool isShowCountTimer;
        public bool IsShowCountTimer
        {
            get => isShowCountTimer;
            set => Set(ref isShowCountTimer, value);
        }

        #region Parameter

        /// <summary>
        /// 是否开始跟读
        /// </summary>
        private bool isStartRead;
        /// <summary>
        /// 是否开始跟读
        /// </summary>
        public bool IsStartRead
        {
            get => isStartRead;
            set => Set(ref isStartRead, value);
        }
        /// <summary>
        /// 是否关闭
        /// </summary>
        private bool isClose;
        /// <summary>
        /// 是否关闭
        /// </summary>
        public bool IsClose
        {
            get => isClose;
            set => Set(ref isClose, value);
        }

        /// <summary>
        /// 是否已终止
        /// </summary>
        private bool isStop;
        /// <summary>
        /// 是否已终止
        /// </summary>
        public bool IsStop
        {
            get => isStop;
            set => Set(ref isStop, value);
        }
        /// <summary>
        /// 是否正在播放
        /// </summary>
        private bool isPlay;
        /// <summary>
        /// 是否正在播放
        /// </summary>
        public bool IsPlay
        {
            get => isPlay;
            set => Set(ref isPlay, value);
        }
        /// <summary>
        /// 播放进度
        /// </summary>
        private double mediaPosition;
        /// <summary>
        /// 播放进度
        /// </summary>
        public double MediaPosition
        {
            get => mediaPosition;
            set => Set(ref mediaPosition, value);
        }
        /// <summary>
        /// 播放地址
        /// </summary>
        private string mediaPlayUrl;
        /// <summary>
        /// 播放地址
        /// </summary>
        public string MediaPlayUrl
        {
            get => mediaPlayUrl;
            set => Set(ref mediaPlayUrl, value);
        }
        /// <summary>
        /// 现在朗读的句子
        /// </summary>
        private ChineseReadSentenceInfo currentPlaySentence;
        /// <summary>
        /// 现在朗读的句子
        /// </summary>
        public ChineseReadSentenceInfo CurrentPlaySentence
        {
            get => currentPlaySentence;
            set => Set(ref currentPlaySentence, value);
        }

        /// <summary>
        /// 当前句子序号
        /// </summary>
        private int currentSentenceSelectedIndex;
        /// <summary>
        /// 当前句子序号
        /// </summary>
        public int CurrentSentenceSelectedIndex
        {
            get => currentSentenceSelectedIndex;
            set => Set(ref currentSentenceSelectedIndex, value);
        }

        /// <summary>
        /// 句子列表
        /// </summary>
        private BindableCollection<ChineseReadSentenceInfo> sentenceList;
        /// <summary>
        /// 句子列表
        /// </summary>
        public BindableCollection<ChineseReadSentenceInfo> SentenceList
        {
            get => sentenceList;
            set => Set(ref sentenceList, value);
        }

        /// <summary>
        /// 标题
        /// </summary>
        private string prepareTitle;
        /// <summary>
        /// 标题
        /// </summary>
        public string PrepareTitle
        {
            get => prepareTitle;
            set => Set(ref prepareTitle, value);
        }
        #endregion

        #region Operate
        /// <summary>
        /// 倒计时结束
        /// </summary>
        public void CountTimeFinished()
        {
            // The countdown is hidden first; if read mode was left in the meantime, nothing else
            // starts.
            IsShowCountTimer = false;
            if (!IsStartRead)
            {
                return;
            }
            // The last sentence's end in milliseconds becomes seconds plus one: 12345 ms gives
            // 12345 / 1000 + 1 = 13. With no positive end the total is 0, so the first tick
            // already finishes the recording.
            TotalRecordTime = (SentenceList?.LastOrDefault()?.SentenceEnd > 0) ? SentenceList.LastOrDefault().SentenceEnd / 1000 + 1 : 0;
            // Index 3 is the first real sentence after the three placeholders.
            SentenceOperate(SentenceList[3]);
            // The timer starts before the recording; its ticks drive both the sentence highlight
            // and the end of recording.
            RecordKeepTimer(false);
            StartRecord();
        }
        /// <summary>
        /// 开始测试
        /// </summary>
        public async Task StartTest()
        {
            // Chapter ids already opened on trial are kept as a stored list under this key.
            var vipList = await GetContentInfo<List<int>>("VIPReadTrailCount");
            // Non-VIP users may start only chapters already in that list; a missing list counts as
            // empty.
            if (AppConfigDataInfo.UserIsVIP == false && vipList?.Contains(ChapterId) != true)
            {
                // The prompt gets a total of 5 trials and the remainder, e.g. 2 chapters used
                // leaves 5 - 2 = 3.
                ShowVIPCountPrompt(5, 5 - (vipList?.Count() ?? 0));
                return;
            }
            StartReadTest();
        }
        /// <summary>
        /// 播放进度处理
        /// </summary>
        /// <param name="args"></param>
        public void MediaPositionHandle(SolnoroBaseEventArgs args)
        {
            // Null args or BoolValue true take the reset branch; only BoolValue false carries a
            // position to check.
            if (!(args?.BoolValue ?? true))
            {
                var position = args.DoubleValue;
                // Once the position passes the current sentence's end while playing, the highlight
                // moves to the next sentence; it never moves past the last one.
                if (position >= CurrentPlaySentence?.SentenceEnd && IsPlay && CurrentSentenceSelectedIndex < SentenceList.Count - 1)
                {
                    // The old sentence's colors are cleared before CurrentPlaySentence is dropped,
                    // because SentenceWordClear acts on the current sentence.
                    SentenceWordClear();
                    CurrentPlaySentence = null;
                    SentenceOperate(SentenceList[CurrentSentenceSelectedIndex + 1]);
                }
            }
            else
            {
                ResetVoice();
            }
        }
        /// <summary>
        /// VIP试听
        /// </summary>
        public override async void TrialVIP()
        {
            base.TrialVIP();
            // Adds this chapter to the stored trial list, creating the list when absent, so later
            // StartTest calls let it through.
            var vipList = await GetContentInfo<List<int>>("VIPReadTrailCount");
            if (vipList is null)
            {
                vipList = new List<int>();
            }
            vipList.Add(ChapterId);
            await SaveContentInfo(vipList, "VIPReadTrailCount");
            // Playback is stopped before the read test takes over the page.
            IsClose = true;
            IsPlay = false;
            StartReadTest();
        }
        /// <summary>
        /// 返回上一级操作
        /// </summary>
        protected override Task BackPageOperate()
        {
            // During a read test, going back leaves the test instead of the page.
            if (IsStartRead)
            {
                RecordKeepTimer(true);
                IsShowCountTimer = false;
                // Cleared before FinishedRecord so that it stops the recording without scoring or
                // saving anything.
                IsStartRead = false;
                FinishedRecord();
                ResetVoice();
                // Returns without calling the base operation, so the page stays open.
                return Task.Run(() => { });
            }
            // Marks the player closed before the base back operation runs.
            IsClose = true;
            return base.BackPageOperate();
        }
        /// <summary>
        /// 用户VIP继续使用
        /// </summary>
        /// <param name="isTrial">是否为试用</param>
        public override void VIPCountOperate(bool isTrial)
        {
            // Playback stops in both cases; only an accepted trial starts the read test.
            IsClose = true;
            IsPlay = false;
            if (isTrial)
            {
                //考虑当用户VIP次数已使用完毕 且 同意试用进行的操作
                StartReadTest();
            }
        }

        protected override void OnReLoaded()
        {
            // Coming back to this page restarts playback from the first real sentence.
            ResetVoice();
        }

        protected override Task OnInitialize()
        {
            // Runs LoadSentenceList under the loading indicator.
            return LoadingDataOperateInfo(LoadSentenceList(), "加载中");
        }
        #endregion

        #region Function
        /// <summary>
        /// 重置声音进度
        /// </summary>
        private void ResetVoice()
        {
            // Needs CurrentPlaySentence set and at least four sentences, as LoadSentenceList
            // leaves them.
            SentenceWordClear();
            CurrentPlaySentence = null;
            SentenceOperate(SentenceList[3]);
            // Blanking the URL before restoring it makes the bound value change twice even though
            // the address is the same.
            var url = MediaPlayUrl;
            MediaPlayUrl = "";
            MediaPlayUrl = url;
            IsClose = false;
            IsPlay = true;
        }
        /// <summary>
        /// 开始朗读测试
        /// </summary>
        private void StartReadTest()
        {
            // Stops playback and points at placeholder index 0 so no real sentence is highlighted
            // during the countdown; CountTimeFinished later moves to index 3.
            IsClose = true;
            IsPlay = false;
            SentenceWordClear();
            CurrentPlaySentence = SentenceList[0];
            CurrentSentenceSelectedIndex = 0;
            IsStartRead = true;
            IsShowCountTimer = true;
        }
        /// <summary>
        /// 完成录制
        /// </summary>
        private async void FinishedRecord()
        {
            // The loading label switches from processing to scoring further down and is set to an
            // empty label at the end.
            LoadingOperate("处理中");
            if (MediaOperate.OperateInstance.IsStartRecord)
            {
                // Stops the recorder on a worker thread and waits there until it reports the
                // recording finished, so the UI thread is not held.
                await Task.Run(() =>
                {
                    MediaOperate.OperateInstance.StopRecordAudio();
                    while (MediaOperate.OperateInstance.IsFinishRecord == false)
                    {
                    }
                });
            }
            // False when called from BackPageOperate, so leaving the test skips scoring.
            if (IsStartRead)
            {
                LoadingOperate("评测中");
                // Reference text: all non-empty sentence contents joined without separators, with
                // the pinyin grouping braces removed; the placeholders have no content and drop
                // out.
                var source = string.Join("", SentenceList.Where(p => !string.IsNullOrEmpty(p.SentenceContent)).Select(p => p.SentenceContent.Replace("{", "").Replace("}", "")));
                // Sends the reference text, the decrypted configured key, the user id and the file
                // path; the path is the one StartRecord records to with .mp3 added, so the two
                // must stay in step.
                var reviewInfo = await RaldaVel.CourseService.ServiceInstance.GetAudioScoreInfo(source, QuaroDor.Common.DecryptString(0, AppConfigDataInfo.UnisoundKey, true), AppConfigDataInfo.UserId.ToString(), $"{Path.Combine(AppConfigDataInfo.GetSpokenTestRecordPath(), "ChineseCourseRead")}\\Spoken{AppConfigDataInfo.ChineseCourseId}{UnitId}{ChapterId}.mp3", 1);
                // A missing result counts as a failed scoring and nothing is saved.
                if (reviewInfo?.ResultInfo != null)
                {
                    SentenceWordClear();
                    // Stores the attempt with the sentences, music list and full score serialized
                    // as JSON and the finish time as Unix time.
                    await RaldaVel.UserDBContext.Instance.AddEntity(new UserChineseCourseReadTable()
                    {
                        BookId = AppConfigDataInfo.ChineseCourseId,
                        BookName = AppConfigDataInfo.ChineseCourseName,
                        CourseId = ChapterId,
                        CourseTitle = PrepareTitle,
                        UnitId = UnitId,
                        UnitTitle = unitName,
                        CourseContent = JsonConvert.SerializeObject(SentenceList),
                        CourseBgImage = bgImage,
                        CourseMusicContent = JsonConvert.SerializeObject(musicList),
                        ScoreContent = JsonConvert.SerializeObject(reviewInfo),
                        FinishTime = DateTime.Now.DateTimeToUnixTime(),
                        PublishType = 1,
                    });
                    // Opens the publish view with the score, maximized when the current window is
                    // wider than 920.
                    await NavigationToWindow(new OtherContentViewModel
                    {
                        ShowViewModel = new ChineseCourseReadPrePublishViewModel
                        {
                            ChapterId = ChapterId,
                            UnitId = UnitId,
                            BookId = AppConfigDataInfo.ChineseCourseId,
                            ChapterName = PrepareTitle,
                            SentenceList = SentenceList,
                            ResultInfo = reviewInfo.ResultInfo,
                            CourseMusicList = musicList,
                            ResultBackgroundImage = bgImage,
                            IsNewWindow = true
                        },
                        IsMaximize = Window.GetWindow(CurrentView).ActualWidth > 920d,
                    });
                }
                else
                {
                    NotifyInfo("评测失败,请稍后重新评测");
                }
                // Read mode ends whether scoring succeeded or failed.
                IsStartRead = false;
            }
            LoadingOperate("");
        }
        /// <summary>
        ///开始录制
        /// </summary>
        private void StartRecord()
        {
            try
            {
                // Starts only when no recording is running, so a repeated call does not restart
                // it.
                if (MediaOperate.OperateInstance.IsStartRecord == false)
                {
                    // Any failure to set up or start the recorder is swallowed, and the timer
                    // started just before keeps running regardless.
                    MediaOperate.OperateInstance.InitializeRecordAudio($"{Path.Combine(AppConfigDataInfo.GetSpokenTestRecordPath(), "ChineseCourseRead")}\\Spoken{AppConfigDataInfo.ChineseCourseId}{UnitId}{ChapterId}", true);
                    MediaOperate.OperateInstance.StartRecordAudio();
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// 句子颜色清除
        /// </summary>
        private void SentenceWordClear()
        {
            // Resets every word of the current sentence to the initial text color that
            // GetSentenceWordList also uses.
            CurrentPlaySentence.SentenceWordList.ForEach(p => p.TextColor = "#FF26292C");
        }
        /// <summary>
        /// 跟踪计时器
        /// </summary>
        /// <param name="isClose">是否关闭计时器</param>
        private void RecordKeepTimer(bool isClose)
        {
            // Closing stops and drops the timer and zeroes the count, so a later start builds a
            // fresh timer.
            if (isClose)
            {
                recTimer?.Stop();
                recTimer = null;
                CurrentRecordTime = 0;
            }
            else
            {
                // Creates the timer only once; a start call while one exists does nothing.
                if (recTimer is null)
                {
                    recTimer = CommonHelper.CreateTimeKeeping(() =>
                    {
                        CurrentRecordTime++;
                        // Reaching the total stops the timer first and then finishes the recording
                        // with IsStartRead still set, so scoring runs.
                        if (CurrentRecordTime >= TotalRecordTime)
                        {
                            RecordKeepTimer(true);
                            FinishedRecord();
                        }
                        else if (CurrentRecordTime >= CurrentPlaySentence.SentenceEnd / 1000 + 1 && CurrentSentenceSelectedIndex < SentenceList.Count - 1)
                        {
                            // Advances once the count reaches the current sentence's end rounded
                            // up by one: an end of 4500 ms gives 4500 / 1000 + 1 = 5, so the next
                            // sentence lights at tick 5; the last sentence is never passed.
                            SentenceWordClear();
                            CurrentPlaySentence = null;
                            SentenceOperate(SentenceList[CurrentSentenceSelectedIndex + 1]);
                        }
                    }, 1d, false);
                }
            }
        }
        /// <summary>
        /// 句子操作
        /// </summary>
        /// <param name="info"></param>
        private void SentenceOperate(ChineseReadSentenceInfo info)
        {
            // Null info is ignored.
            if (info != null)
            {
                // Paints the sentence in the highlight color; its index is then looked up by
                // SentenceId, so it is the first sentence carrying that id.
                info.SentenceWordList.ForEach(p => p.TextColor = "#FF0BA95C");
                CurrentSentenceSelectedIndex = SentenceList.FindIndex(p => p.SentenceId == info.SentenceId);
                CurrentPlaySentence = info;
            }
        }

        /// <summary>
        /// 获取句子的单词列表
        /// </summary>
        /// <param name="cnStr">中文</param>
        /// <param name="pyStr">拼音</param>
        /// <param name="type">拼音类型</param>
        /// <returns></returns>
        private BindableCollection<ChineseReadSentenceWordInfo> GetSentenceWordList(string cnStr, string pyStr, int type)
        {
            // Default split: one word per character.
            var wordStrList = cnStr.Select(p => p.ToString()).ToList();
            List<string> pyList= null;
            switch (type)
            {
                case 1:
                    if (!string.IsNullOrEmpty(pyStr))
                    {
                        // Type 1 pinyin may use '|' or spaces as separators and each part becomes
                        // one entry, e.g. "ni|hao ma" gives ni, hao, ma.
                        pyList = pyStr.Replace("|", " ").Split(" ").ToList();
                    }
                    string regexStr = @"(\{.*?\})";
                    // Content is split around brace-delimited groups.
                    wordStrList = cnStr.SplitString(regexStr).ToList();
                    var newWordList = new BindableCollection<ChineseReadSentenceWordInfo>();
                    var pyIndex = 0;
                    foreach (var word in wordStrList)
                    {
                        // Each braced token becomes one word with the next pinyin entry in order,
                        // so the pinyin list needs one entry per braced token; other text becomes
                        // one word per character without pinyin.
                        if (word.IsMatchString(regexStr))
                        {
                            newWordList.Add(new ChineseReadSentenceWordInfo
                            {
                                Word = word.TrimStart('{').Trim('}'),
                                PinYin = (pyList?.Count > 0) ? pyList[pyIndex++] : null,
                                IsShowPinYin = pyList?.Count > 0,
                                TextColor = "#FF26292C"
                            });

                        }
                        else
                        {
                            newWordList.AddRange(word.ToArray().Select(p => new ChineseReadSentenceWordInfo
                            {
                                Word = p.ToString(),
                                TextColor = "#FF26292C",
                            }));
                        }
                    }
                    return newWordList;
                case 2:
                    // Type 2 pairs pinyin by character position, entry i to character i, so
                    // characters where IsMarkSign holds still take a slot even though they get
                    // empty pinyin.
                    pyList = pyStr.Split(" ").ToList();
                    return wordStrList?.Select((c, i) => new ChineseReadSentenceWordInfo
                    {
                        Word = c,
                        PinYin = c.IsMarkSign() ? "" : pyList[i],
                        IsShowPinYin = true,
                        TextColor = "#FF26292C"
                    }).ToBindableCollection();
                default:
                    // Any other type gives plain characters with no pinyin.
                    return wordStrList?.Select(c => new ChineseReadSentenceWordInfo
                    {
                        Word = c,
                        TextColor = "#FF26292C",
                    }).ToBindableCollection();
            }
        }
        #endregion

        #region Handle
        /// <summary>
        /// 加载句子列表
        /// </summary>
        private async Task LoadSentenceList()
        {
            // Fetches the chapter's reading content through DataHandle.
            var res = await DataHandle(() => RaldaVel.CourseService.ServiceInstance.GetChineseCourseReadContentDataInfo(ChapterId), true);

            // Nothing is set up unless at least one sentence comes back.
            if (res?.Data?.SentenceList?.Count > 0)
            {
                unitName = res.Data.UnitName;
                bgImage = res.Data.BackImage;
                musicList = res.Data.MusicList?.ToList();
                // Each sentence keeps its start and end times and gets a word list built for the
                // chapter's pinyin type.
                SentenceList = res.Data.SentenceList?.Select(p => new ChineseReadSentenceInfo
                {
                    SentenceId = p.SentenceId,
                    SentenceContent = p.Content,
                    SentenceStart = p.Start,
                    SentenceEnd = p.End,
                    SentenceWordList = GetSentenceWordList(p.Content, p.PinYin,res.Data.PinYinType)
                }).ToBindableCollection();
                // Three empty placeholders go to the front, so real sentences start at index 3,
                // which CountTimeFinished and ResetVoice rely on.
                for (int i = 0; i < 3; i++)
                {
                    SentenceList.Insert(0, new ChineseReadSentenceInfo { SentenceWordList = new List<ChineseReadSentenceWordInfo>(3).ToBindableCollection() });
                }
                if (SentenceList?.Count > 0)
                {
                    // Reading is allowed when the last end time is under 400 seconds, e.g. 399000
                    // ms is 399 s and allows it.
                    IsCanRead = TimeSpan.FromMilliseconds(SentenceList.LastOrDefault().SentenceEnd).TotalSeconds < 400;
                    // Highlights the first sentence with a positive id, falling back to index 3.
                    var sentenceMode = SentenceList.FirstOrDefault(p => p.SentenceId > 0) ?? SentenceList[3];
                    SentenceOperate(sentenceMode);
                    MediaPlayUrl = res.Data.Mp3Url;
                    // Set to -1 first so that assigning the start position is always a change,
                    // even when it equals the previous value.
                    MediaPosition = -1;
                    MediaPosition = sentenceMode.SentenceStart;
                    IsPlay = true;
                }
                else
                {
                    NotifyInfo("没有内容");
                }
            }
        }
        #endregion
    }
}
