/*
 * Builds a spoken-practice page: it loads a chapter's sentences, plays their audio through bound
 * media properties, scores the user's recordings and opens the test and ranking windows. Sentences
 * come from local course tables when any exist, with the English text decrypted and the audio
 * bytes joined from stored chunks; otherwise they come from the course service as audio URLs. Each
 * sentence's saved review result is reloaded so that earlier scores and per-word colours show
 * again. The view reacts to the flags IsPlay, IsStop and MediaPosition together with
 * MediaPlayBytes or MediaPlayUrl, and CurrentPlaySentence records which sentence owns the player.
 * OnInitialize runs LoadSentenceList, which ends by selecting and playing the first unscored
 * sentence through SentenceOperate.
 */
using Caliburn.Micro;
using QuaveNex.ViewModels;
using QuaroDor;
using QuaroDor.ReviewInfo;
using RenraVex;
using RenraVex.Tables;
using RaldaVel;
using ReviewInfo;
using ShaneControl;
using ShaneControl.Common;
using ShaneControl.DataBase;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace ValdaTor.ViewModels
{
    public class SpeakingTestListenPrepareViewModel : ViewModelBase
    {
        public int ChapterId { get; set; }

        public int UnitId { get; set; }

        public int BookId { get; set; }

        public int SpeakType { get; set; }

        #region 参数

        public bool IsClose {
            get { return isClose; }
            set { Set(ref isClose, value); }
        }
        /// <summary>
        /// isSelectSen is set by SelectedSentence and read by MediaPositionHandle, so the first
        /// end-of-segment report after a selection is ignored instead of stopping playback.
        /// </summary>
        private bool isSelectSen = false, isClose, isStop, isPlay, isShowMask;
        private string slowPlayText, singleSentenceText;
        private double mediaPlaySpeed = 1, mediaPosition;
        private byte[] mediaPlayBytes;
        private string mediaPlayUrl;
        public bool IsStop {
            get { return isStop; }
            set { Set(ref isStop, value); }
        }
        public bool IsPlay {
            get { return isPlay; }
            set { Set(ref isPlay, value); }
        }
        public bool IsShowMask {
            get { return isShowMask; }
            set { Set(ref isShowMask, value); }
        }
        public string SlowPlayText
        {
            get { return slowPlayText; }
            set { Set(ref slowPlayText, value); }
        }
        public string SingleSentenceText
        {
            get { return singleSentenceText; }
            set { Set(ref singleSentenceText, value); }
        }
        SentenceInfo currentPlaySentence;
        public SentenceInfo CurrentPlaySentence
        {
            get { return currentPlaySentence; }
            set { Set(ref currentPlaySentence, value); }
        }
        Int32 currentSentenceSelectedIndex;
        public int CurrentSentenceSelectedIndex
        {
            get { return currentSentenceSelectedIndex; }
            set { Set(ref currentSentenceSelectedIndex, value); }
        }
        private BindableCollection<SentenceInfo> sentenceList;
        /// <summary>
        /// 句子列表
        /// </summary>
        public BindableCollection<SentenceInfo> SentenceList {
            get { return sentenceList; }
            set { Set(ref sentenceList, value); }
        }

        private string listItemDataTemplateStr;

        /// <summary>
        /// 父视图字符串模板
        /// </summary>
        public string ListItemDataTemplateStr {
            get { return listItemDataTemplateStr; }
            set { Set(ref listItemDataTemplateStr, value); }
        }

        public double MediaPlaySpeed {
            get { return mediaPlaySpeed; }
            set { Set(ref mediaPlaySpeed, value); }
        }
        /// <summary>
        /// 媒体播放位置
        /// </summary>
        public double MediaPosition {
            get { return mediaPosition; }
            set { Set(ref mediaPosition, value); }
        }
        public byte[] MediaPlayBytes {
            get { return mediaPlayBytes; }
            set { Set(ref mediaPlayBytes, value); }
        }
        public string MediaPlayUrl {
            get { return mediaPlayUrl; }
            set { Set(ref mediaPlayUrl, value); }
        }

        private bool isShowSlowPlay;
        public bool IsShowSlowPlay {
            get { return isShowSlowPlay; }
            set { Set(ref isShowSlowPlay, value); }
        }
        private bool isShowSingleLoop;
        public bool IsShowSingleLoop {
            get { return isShowSingleLoop; }
            set { Set(ref isShowSingleLoop, value); }
        }

        string prepareTitle;
        /// <summary>
        /// 预习主题
        /// </summary>
        public string PrepareTitle {
            get { return prepareTitle; }
            set { Set(ref prepareTitle, value); }
        }

        string opBlurColor = "White";
        /// <summary>
        /// 遮罩背景色
        /// </summary>
        public string OpBlurColor {
            get { return opBlurColor; }
            set { Set(ref opBlurColor, value); }
        }

        #endregion
        #region 开始测试
        /// <summary>
        /// 开始测试
        /// </summary>
        /// <returns></returns>
        public async Task StartTest()
        {
            // RecordingHandle masks every sentence except the one being recorded, and
            // RecordFinished clears the masks, so any masked sentence means a recording is still
            // in progress.
            if (SentenceList?.Count(p => p.IsMask) > 0)
            {
                NotifyInfo("请先停止录音后在进行测试");
                return;
            }
            CloseAudio();
            OtherContentViewModel vm = new OtherContentViewModel();
            // ReadType swaps the two known speak types: SpeakType 2 gives 1, SpeakType 1 gives 2,
            // and any other value gives 0. The detail view receives a copy of the current
            // sentences as a list.
            vm.ShowViewModel = new SpeakingTestDetailViewModel() { ChapterId = this.ChapterId, UnitId = this.UnitId, BookId = BookId, TestSentenceList = SentenceList?.ToList(), ReadType = this.SpeakType == 2 ? 1 : this.SpeakType == 1 ? 2 : 0, IsNewWindow = true };
            // The new window opens maximized only when the current window is wider than 920 units.
            vm.IsMaximize = Window.GetWindow(CurrentView).ActualWidth > 920;
            await this.NavigationToWindow(vm, true);
        }
        #endregion
        #region 事件

        /// <summary>
        /// 播放录音
        /// </summary>
        /// <param name="info"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public async Task PlayRecordVoice(SentenceInfo info, SolnoroBaseEventArgs args)
        {
            if (info != null)
            {
                // BoolValue true plays the recorded file; false stops all audio. File.ReadAllBytes
                // throws if RecordPath plus ".wav" does not exist yet.
                if (args.BoolValue)
                {
                    // Clearing the bytes first makes the next assignment a change even when the
                    // same array would otherwise be set again.
                    MediaPlayBytes = null;
                    MediaPlayBytes = File.ReadAllBytes(info.RecordPath + ".wav");
                    MediaPosition = 0;
                    // The 250 ms wait separates loading the bytes and resetting the position from
                    // raising IsPlay, which is the same order SentenceOperate uses.
                    await Task.Delay(250);
                    IsPlay = true;
                    IsStop = false;
                }
                else
                    CloseAudio();
            }
        }
        /// <summary>
        /// 录音完成处理
        /// </summary>
        /// <param name="info"></param>
        public async Task RecordFinished(SentenceInfo info)
        {
            if (info != null)
            {
                // Clearing every mask here unblocks StartTest and the other rows once a recording
                // ends.
                SentenceList.ForEach(p => p.IsMask = false);
                LoadingOperate("计算分值中");
                // The English text is reformatted with the false flag before it is scored, while
                // GetTextOperateList splits the same text using the true flag.
                var spRes = await ReviewManager.ReviewDataResult(ReviewType.Speaking, AppConfigDataInfo.ReviewEngine, AppConfigDataInfo.UserId.ToString(), CommonHelper.ReplaceAssignFormatString(info.SentenceEnglish, false), info.RecordPath + ".wav");
                // A missing result or total gives a score of 0, which then takes the below-60
                // colour.
                info.SentenceScore = (int)(spRes?.ResultInfo?.TotalScore ?? 0);
                info.IsShowScore = true;
                info.PromptAudioType = info.SentenceScore >= 60 ? 1 : 2;
                info.PromptAudioType = 0;
                info.OperateList = GetTextOperateList(info.SentenceEnglish, spRes?.ResultInfo?.WordList)?.ToBindableCollection();
                info.ScoreBgColor = info.SentenceScore >= 60 ? "#FF0BA95C" : "#FFFF3300";
                // The key joins BookId, UnitId, ChapterId and SentenceId with no separators, for
                // example 1, 2, 3, 45 gives "Result_SpokenLessonPrepare12345". LoadSentenceList
                // rebuilds the same key to restore the score.
                await SaveContentInfo(spRes, string.Format("Result_SpokenLessonPrepare{0}{1}{2}{3}", BookId, UnitId, ChapterId, info.SentenceId));
                LoadingOperate("");
                // A score of 60 or more moves on to the next sentence. With five sentences,
                // finishing index 2 selects index 3, but finishing index 4, the last one, selects
                // nothing.
                if (info.SentenceScore >= 60)
                {
                    int index = SentenceList.FindIndex(p => p.SentenceId == info.SentenceId);
                    if (index > -1 && index < SentenceList.Count - 1)
                        await SelectedSentence(SentenceList[index + 1]);
                }
            }
        }
        /// <summary>
        /// 录音中
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public void RecordingHandle(SentenceInfo info)
        {
            // Audio is stopped before recording starts, and the other rows are then masked so only
            // the recorded sentence stays active.
            CloseAudio();
            if (info != null)
                SentenceList.ForEach(p => p.IsMask = p.SentenceId != info.SentenceId);
        }
        /// <summary>
        /// 播放句子音频
        /// </summary>
        /// <param name="info">播放信息</param>
        /// <param name="args">操作参数</param>
        public async Task PlayVoice(SentenceInfo info, SolnoroBaseEventArgs args)
        {
            if (info != null)
            {
                // 播放媒体前先关闭前一个媒体
                CloseAudio();
                // CloseAudio has just set IsPlay to false, so SelectedSentence goes through the
                // not-playing branch of SentenceOperate and reloads the source.
                if (args.BoolValue)
                {
                    MediaPlayUrl = null;
                    await SelectedSentence(info);
                    return;
                }
            }
        }
        /// <summary>
        /// 播放位置事件
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public async Task MediaPositionHandle(SolnoroBaseEventArgs args)
        {
            if (args != null)
            {
                // BoolValue true means the player asked to stop; otherwise DoubleValue carries the
                // current position.
                if (args.BoolValue)
                    CloseAudio();
                else
                {
                    double currentPosition = args.DoubleValue;
                    // Playback stops once the position reaches the current sentence's end point.
                    // If CurrentPlaySentence is null, the comparison is false and nothing happens.
                    if (currentPosition >= CurrentPlaySentence?.SentenceEndPoint && IsPlay)
                    {
                        // Right after a selection, the first report past the end point only clears
                        // the flag, which lets the newly seeked segment keep playing.
                        if (isSelectSen)
                        {
                            isSelectSen = false;
                            return;
                        }
                        CloseAudio();
                        await Task.Delay(1);
                    }
                }
            }
        }
        /// <summary>
        /// 选中句子
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public async Task SelectedSentence(SentenceInfo info)
        {
            // The flag is raised before seeking so the next end-of-segment report is skipped. This
            // path always passes isAuto as false.
            isSelectSen = true;
            await this.SentenceOperate(info, false);
        }
        /// <summary>
        /// 慢速播放操作
        /// </summary>
        public void SlowPlayClick()
        {
            // The notice shows the text before the toggle. From "开启" the text becomes "关闭" and the
            // speed becomes 0.6; a second click restores "开启" and speed 1.
            NotifyInfo("0.6倍速播放已" + SlowPlayText);
            SlowPlayText = SlowPlayText == "开启" ? "关闭" : "开启";
            MediaPlaySpeed = SlowPlayText == "开启" ? 1 : 0.6;
        }
        /// <summary>
        /// 单句循环
        /// </summary>
        public void SingleSentenceLoop()
        {
            // Only the label text is toggled here; no shown code reads it to repeat a sentence.
            SingleSentenceText = SingleSentenceText == "开启" ? "关闭" : "开启";
        }
        /// <summary>
        /// 行为跟读排名
        /// </summary>
        /// <returns></returns>
        public async Task SpeaktingTestRank()
        {
            CloseAudio();
            await this.NavigationToWindow(new OtherContentViewModel() { ShowViewModel = new SpeakingTestRankViewModel() { BookId = BookId, ChapterId = ChapterId, IsNewWindow = true }, IsMaximize = Window.GetWindow(CurrentView).ActualWidth > 920 }, true);
        }

        #endregion
        protected override async Task BackPageOperate()
        {
            // IsClose is raised before the base navigation runs so that bound views see the close
            // first.
            IsClose = true;
            await base.BackPageOperate();
        }
        /// <summary>
        /// 初始化
        /// </summary>
        /// <returns></returns>
        protected override Task OnInitialize()
        {
            // The mask shows while loading, and LoadSentenceList clears it near its start.
            IsShowMask = true;
            return this.LoadingDataOperateInfo(this.LoadSentenceList(), "加载中");
        }
        /// <summary>
        /// 关闭音频
        /// </summary>
        public void CloseAudio()
        {
            // Stopping resets both the URL and the byte source, so the next playback must set one
            // of them again, as the not-playing branch of SentenceOperate does.
            IsStop = true;
            IsPlay = false;
            MediaPlayUrl = "";
            MediaPlayBytes = null;
            if (CurrentPlaySentence != null)
            {
                // IsPlayRecordFinished is set to true and then back to false, so it ends false
                // after passing through true.
                CurrentPlaySentence.IsPlay = false;
                CurrentPlaySentence.IsPlayRecordFinished = true;
                CurrentPlaySentence.IsPlayRecordFinished = false;
            }
        }
        /// <summary>
        /// 清除句子选中
        /// </summary>
        void ClearSentenceSelected()
        {
            // This resets every sentence's highlight and play flag; with a null list it does
            // nothing.
            SentenceList?.ForEach(p =>
            {
                p.SelectedBackground = "Transparent";
                p.IsSelectedSentence = false;
                p.IsPlay = false;
            });
        }
        /// <summary>
        /// 加载音频
        /// </summary>
        private async Task<byte[]> LoadAudioInfoList(Int32 uId)
        {
            // The argument is compared with UnitId, and callers pass a sentence's AudioId.
            var list = await CourseDBContext.Instance.GetEntityListByWhere<CourseAudioTable>(p => p.UnitId == uId);
            // The AudioData chunks of all matching rows are appended in the order the query
            // returns them into one array. No rows gives null, and SentenceOperate then assigns
            // null bytes.
            if (list != null && list.Count() > 0)
            {
                List<byte> bytes = new List<byte>();
                foreach (var item in list)
                {
                    bytes.AddRange(item.AudioData);
                }
                return bytes.ToArray();
            }
            return null;
        }
        /// <summary>
        /// 句子操作
        /// </summary>
        /// <param name="info">操作句子</param>
        /// <param name="isAuto">是否自动播放</param>
        private async Task SentenceOperate(SentenceInfo info, bool isAuto)
        {
            if (info != null)
            {
                // Two cases: while audio is already playing, the loaded source is kept and only
                // the position moves; when stopped, the sentence's own source is loaded first.
                if (IsPlay)
                {
                    // Selecting the sentence that is already playing changes nothing.
                    if (info.SentenceId != CurrentPlaySentence?.SentenceId)
                    {
                        this.ClearSentenceSelected();
                        info.SelectedBackground = "#1A0BA95C";
                        info.IsSelectedSentence = true;
                        info.IsPlay = true;
                        // IsPlay drops to false and, when isAuto is false, rises again after 100
                        // ms around the seek, so the player sees a restart at the new position.
                        IsPlay = false;
                        this.CurrentSentenceSelectedIndex = SentenceList.FindIndex(p => p.SentenceId == info.SentenceId);
                        CurrentPlaySentence = info;
                        if (!isAuto)
                        {
                            // Writing -1 first ensures that assigning the start point counts as a
                            // change even if the position already equals it.
                            MediaPosition = -1;
                            MediaPosition = info.SentenceStartPoint;
                            await Task.Delay(100);
                            IsPlay = true;
                        }
                    }
                }
                else
                {
                    this.ClearSentenceSelected();
                    // Database sentences carry bytes and no URL, while service sentences carry a
                    // URL, so exactly one source is set for each.
                    if (string.IsNullOrEmpty(info.SentencePlayUrl))
                        MediaPlayBytes = info.SentencePlayBytes;
                    else
                        MediaPlayUrl = info.SentencePlayUrl;
                    info.SelectedBackground = "#1A0BA95C";
                    info.IsSelectedSentence = true;
                    info.IsPlay = true;
                    MediaPosition = -1;
                    MediaPosition = info.SentenceStartPoint;
                    this.CurrentSentenceSelectedIndex = SentenceList.FindIndex(p => p.SentenceId == info.SentenceId);
                    CurrentPlaySentence = info;

                    // The 250 ms wait lets the source and position be applied before IsPlay and
                    // IsStop switch to playing.
                    await Task.Delay(250);
                    IsPlay = true;
                    IsStop = false;
                }
                // Any selection hides the mask, including the first automatic one.
                IsShowMask = false;
            }
        }
        /// <summary>
        /// 获取文本操作列表
        /// </summary>
        /// <param name="sen"></param>
        /// <param name="wordList"></param>
        /// <returns></returns>
        List<TextOperateInfo> GetTextOperateList(String sen, List<ReviewWordInfo> wordList)
        {
            // Returns null for empty text, which leaves the sentence's OperateList null.
            if (string.IsNullOrEmpty(sen))
                return null;
            // wList counts the occurrences of each lower-cased token that matched a review word so
            // far. Repeated words therefore use successive review entries: in "the cat saw the
            // dog", the first "the" takes the first matching entry and the second "the" takes the
            // second.
            List<string> wList = new List<string>();
            // Splitting on single spaces can produce empty tokens, which the Where drops before
            // tokens are built.
            var tempList = CommonHelper.ReplaceAssignFormatString(sen, true).Split(new string[] { " " }, StringSplitOptions.None);
            return tempList?.Where(p => !string.IsNullOrEmpty(p))?.Select((p, index) =>
            {
                bool isChn = CommonHelper.ValidateEnglishLetter(p);
                var count = wList.Count(w => w == p.Trim().ToLower());
                // Review words are normalised the same way as tokens (reformatted, trimmed,
                // lower-cased) before they are compared.
                var words = wordList?.Where(w => CommonHelper.ReplaceAssignFormatString(w.Word, false).Trim().ToLower() == p.Trim().ToLower());
                if (words != null && words.Count() > 0)
                    wList.Add(p.Trim().ToLower());
                // Without a word list, or when ValidateEnglishLetter is false, the colour is
                // empty. Otherwise an Overall of 60 or more takes the first colour, and a missing
                // entry or lower score takes the second.
                return new TextOperateInfo()
                {
                    Text = p,
                    TextColor = wordList != null && isChn ? words?.ElementAtOrDefault(count)?.ScoreInfo?.Overall >= 60 ? "#FF0BA95C" : "#FFFF3300" : ""
                };
            })?.ToList();
        }
        #region 数据处理
        /// <summary>
        /// 加载句子列表
        /// </summary>
        /// <returns></returns>
        private async Task LoadSentenceList()
        {
            this.OpBlurColor = "#1A0BA95C";
            this.PrepareTitle = "预习跟读";
            this.SlowPlayText = "开启";
            this.IsShowSlowPlay = true;
            this.IsShowMask = false;
            // SpeakType 2 and 1 select their own list templates; any other value gives null.
            this.ListItemDataTemplateStr = this.SpeakType == 2 ? "SpeakLessonPrepareListItemTemplate" : this.SpeakType == 1 ? "SpeakSessionPrepareListItemTemplate" : null;
            string dirPath = Path.Combine(AppConfigDataInfo.GetSpokenTestRecordPath(), "SpokenPrepare");
            // The recording folder is created up front because each RecordPath points into it.
            if (!Directory.Exists(dirPath))
                Directory.CreateDirectory(dirPath);
            List<SentenceInfo> list = new List<SentenceInfo>();
            var i = 0;
            // Only rows flagged IsSpeaking are loaded. If the query finds none, sentences come
            // from the service instead.
            var contents = await CourseDBContext.Instance.GetEntityListByWhere<CourseContentTable>(p => p.UnitId == this.ChapterId && p.IsSpeaking == 1);
            if (contents != null && contents.Count() > 0)
            {
                foreach (var item in contents)
                {
                    // This uses the same key format as RecordFinished, so a saved review result
                    // restores the score, colour and word colours.
                    var res = await GetContentInfo<ReviewResultDataInfo>(string.Format("Result_SpokenLessonPrepare{0}{1}{2}{3}", BookId, UnitId, ChapterId, item.Id));
                    // The English text is stored encrypted and is decrypted with the app's
                    // configured password and IV before it is displayed or scored.
                    var enStr = Common.DecryptString(AppConfigDataInfo.DataDecryptPassword, AppConfigDataInfo.DataDecryptIvSign, item.EnContent, true, true);
                    list.Add(new SentenceInfo()
                    {
                        SentenceId = item.Id,
                        SentenceEnglish = enStr,
                        SentenceChinese = item.CnContent,
                        PlayBytesId = item.AudioId,
                        SentencePlayBytes = await this.LoadAudioInfoList(item.AudioId),
                        RecordPath = string.Format("{0}\\Spoken{1}{2}{3}{4}", dirPath, BookId, UnitId, ChapterId, item.Id),
                        SentenceStartPoint = item.StartTime,
                        SentenceEndPoint = item.EndTime,
                        SentenceFontSize = 20,
                        IsShowEnglishTranslation = true,
                        IsShowChineseTranslation = true,
                        IsEnableTest = i % 2 == 0,
                        IsShowScore = res?.ResultInfo != null,
                        SentenceScore = (int)(res?.ResultInfo?.TotalScore ?? 0),
                        ScoreBgColor = (int)(res?.ResultInfo?.TotalScore ?? 0) >= 60 ? "#FF0BA95C" : "#FFFF3300",
                        OperateList = GetTextOperateList(enStr, res?.ResultInfo?.WordList)?.ToBindableCollection(),
                        SelectedBackground = "Transparent",
                        SelectedForeground = "#FF26292C"
                    });
                    // i counts the sentences added, so IsEnableTest is true for the first, third,
                    // fifth and so on.
                    i++;
                }
            }
            else
            {
                // A null response, null data or an empty list leaves the list empty, which leads
                // to the "没有预习内容" notice.
                var resList = (await CourseService.ServiceInstance.GetCourseSpeakingPrepareInfo(BookId, ChapterId))?.Data?.SentenceList;
                if (resList?.Count > 0)
                    foreach (var item in resList)
                    {
                        var res = await GetContentInfo<ReviewResultDataInfo>(string.Format("Result_SpokenLessonPrepare{0}{1}{2}{3}", BookId, UnitId, ChapterId, item.SentenceId));
                        list.Add(new SentenceInfo()
                        {
                            SentenceId = item.SentenceId,
                            SentenceEnglish = item.SentenceEnglish,
                            SentenceChinese = item.SentenceChinese,
                            PlayBytesId = item.AudioId,
                            SentencePlayUrl = item.VoiceUrl,
                            RecordPath = string.Format("{0}\\Spoken{1}{2}{3}{4}", dirPath, BookId, UnitId, ChapterId, item.SentenceId),
                            SentenceStartPoint = item.StartTime,
                            SentenceEndPoint = item.EndTime,
                            SentenceFontSize = 20,
                            IsShowEnglishTranslation = true,
                            IsShowChineseTranslation = true,
                            IsEnableTest = i % 2 == 0,
                            IsShowScore = res?.ResultInfo != null,
                            SentenceScore = (int)(res?.ResultInfo?.TotalScore ?? 0),
                            ScoreBgColor = (int)(res?.ResultInfo?.TotalScore ?? 0) >= 60 ? "#FF0BA95C" : "#FFFF3300",
                            OperateList = GetTextOperateList(item.SentenceEnglish, res?.ResultInfo?.WordList)?.ToBindableCollection(),
                            SelectedBackground = "Transparent",
                            SelectedForeground = "#FF26292C"
                        });
                        i++;
                    }
            }
            SentenceList = list.ToBindableCollection();
            if (SentenceList?.Count > 0)
            {
                // Playback starts at the first sentence without a saved score. When every sentence
                // is scored, the last one is chosen.
                var firstSen = SentenceList.FirstOrDefault(p => !p.IsShowScore);
                if (firstSen == null) firstSen = SentenceList.LastOrDefault();
                // IsPlay is still false at this point, so SentenceOperate loads the source and
                // starts playing automatically.
                await SentenceOperate(firstSen, false);
            }
            else
                NotifyInfo("没有预习内容");
        }
        #endregion
    }
}
