/*
 * Shows the scores of a recorded chapter reading and replays it sentence by sentence, colouring
 * each word by its recognition score. It also lets the user pick a backing track, publish the
 * reading or record again. On initialize, LoadDataInfo rounds the scores and picks their colours
 * from ResultInfo, builds MusicList from CourseMusicList with a no-music entry first, resets word
 * colours and starts playback of the local recording. During playback MediaPositionHandle receives
 * positions and either moves on to the next sentence through SentenceOperate or stops after the
 * last one. PublishWorks uploads the recording, posts one score record, deletes the stored
 * recognition data and opens the work result window, while ReRecord deletes the same data and
 * opens the preparation view.
 */
using Caliburn.Micro;
using QuaroDor;
using ValdaTor;
using ValdaTor.ViewModels;
using RenraVex;
using RenraVex.Tables;
using RaldaVel;
using ShaneControl.Common;
using ShaneControl.DataBase;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace QuaveNex.ViewModels
{
    /// <summary>
    /// 课文朗读发布界面
    /// </summary>
    public class ChineseCourseReadPrePublishViewModel : ViewModelBase
    {
        #region 属性

        /// <summary>
        /// 关闭
        /// </summary>
        private bool isClose = false;

        /// <summary>
        /// 停止
        /// </summary>
        private bool isStop = false;

        /// <summary>
        /// 是否播放中
        /// </summary>
        private bool isPlay = false;

        /// <summary>
        /// 是否正在播放语音
        /// </summary>
        private bool isPlayAudio = false;


        /// <summary>
        /// 完整度颜色
        /// </summary>
        private string integrityColor;

        /// <summary>
        /// 完整度
        /// </summary>
        private int integrity;

        /// <summary>
        /// 流畅度颜色
        /// </summary>
        private string fluencyColor;

        /// <summary>
        /// 流畅度
        /// </summary>
        private int fluency;

        /// <summary>
        /// 准确度颜色
        /// </summary>
        private string precisionColor;

        /// <summary>
        /// 准确度
        /// </summary>
        private int precision;

        /// <summary>
        /// 综合评分
        /// </summary>
        private int totalScore;

        /// <summary>
        /// 音轨url
        /// </summary>
        private string soundTrackUrl;

        /// <summary>
        /// 音轨列表
        /// </summary>
        private BindableCollection<ChineseCourseMusicInfoEx> musicList;

        /// <summary>
        /// 录音文件地址
        /// </summary>
        private string mediaPlayUrl;

        /// <summary>
        /// 结果背景图片
        /// </summary>
        private string resultBackgroundImage;

        /// <summary>
        /// 当前播放的句子
        /// </summary>
        private ChineseReadSentenceInfo currentPlaySentence;

        /// <summary>
        /// 当前选中的索引
        /// </summary>
        private int currentSentenceSelectedIndex;

        /// <summary>
        /// 句子列表
        /// </summary>
        private BindableCollection<ChineseReadSentenceInfo> sentenceList;

        /// <summary>
        /// 章节名称
        /// </summary>
        private string chapterName;

        /// <summary>
        /// 头像
        /// </summary>
        private string headImage;

        /// <summary>
        /// 章节Id
        /// </summary>
        public int ChapterId { get; set; }

        /// <summary>
        /// 单元Id
        /// </summary>
        public int UnitId { get; set; }

        /// <summary>
        /// 课本Id
        /// </summary>
        public int BookId { get; set; }

        /// <summary>
        /// 比对识别结果
        /// </summary>
        public ReviewInfo.HivoiceReviewResultInfo ResultInfo { get; set; }

        /// <summary>
        /// 课本音轨列表
        /// </summary>
        public List<ChineseCourseMusicInfo> CourseMusicList { get; set; }

        /// <summary>
        /// 是否关闭
        /// </summary>
        public bool IsClose
        {
            // Set to true by PublishWorks and BackPageOperate, and set back to false when
            // PlayStopAudio restarts playback.
            get { return isClose; }
            set { Set(ref isClose, value); }
        }

        /// <summary>
        /// 是否正在停止
        /// </summary>
        public bool IsStop
        {
            // PlayStopAudio treats IsPlay true with IsStop false as playing and every other
            // combination as stopped, so both flags are always changed together.
            get { return isStop; }
            set { Set(ref isStop, value); }
        }

        /// <summary>
        /// 是否播放中
        /// </summary>
        public bool IsPlay
        {
            get { return isPlay; }
            set { Set(ref isPlay, value); }
        }

        /// <summary>
        /// 是否正在播放语音
        /// </summary>
        public bool IsPlayAudio
        {
            get { return isPlayAudio; }
            set { Set(ref isPlayAudio, value); }
        }


        /// <summary>
        /// 完整度颜色
        /// </summary>
        public string IntegrityColor
        {
            get { return integrityColor; }
            set { Set(ref integrityColor, value); }
        }

        /// <summary>
        /// 完整度
        /// </summary>
        public int Integrity
        {
            // Comes from the first result sentence in LoadDataInfo and is sent unchanged as
            // Integrity by PublishWorks.
            get { return integrity; }
            set { Set(ref integrity, value); }
        }

        /// <summary>
        /// 流畅度颜色
        /// </summary>
        public string FluencyColor
        {
            get { return fluencyColor; }
            set { Set(ref fluencyColor, value); }
        }

        /// <summary>
        /// 流畅度
        /// </summary>
        public int Fluency
        {
            get { return fluency; }
            set { Set(ref fluency, value); }
        }

        /// <summary>
        /// 准确度颜色
        /// </summary>
        public string PrecisionColor
        {
            get { return precisionColor; }
            set { Set(ref precisionColor, value); }
        }

        /// <summary>
        /// 准确度
        /// </summary>
        public int Precision
        {
            get { return precision; }
            set { Set(ref precision, value); }
        }

        /// <summary>
        /// 综合评分
        /// </summary>
        public int TotalScore
        {
            get { return totalScore; }
            set { Set(ref totalScore, value); }
        }

        /// <summary>
        /// 音轨url
        /// </summary>
        public string SoundTrackUrl
        {
            // PlayStopAudio sets this to null on restart and sets it again 200 ms later from the
            // selected track; the no-music entry has no MusicUrl, so it then stays null.
            get { return soundTrackUrl; }
            set { Set(ref soundTrackUrl, value); }
        }

        /// <summary>
        /// 音轨列表
        /// </summary>
        public BindableCollection<ChineseCourseMusicInfoEx> MusicList
        {
            // SelectedMusicInfo keeps exactly one item selected, which PublishWorks relies on,
            // because SingleOrDefault throws when more than one item matches.
            get { return musicList; }
            set { Set(ref musicList, value); }
        }

        /// <summary>
        /// 录音文件地址
        /// </summary>
        public string MediaPlayUrl
        {
            // Local path of the recording; PublishWorks reads the file from this path, so it must
            // be set before publishing.
            get { return mediaPlayUrl; }
            set { Set(ref mediaPlayUrl, value); }
        }

        /// <summary>
        /// 结果背景图片
        /// </summary>
        public string ResultBackgroundImage
        {
            get { return resultBackgroundImage; }
            set { Set(ref resultBackgroundImage, value); }
        }


        /// <summary>
        /// 当前播放的句子
        /// </summary>
        public ChineseReadSentenceInfo CurrentPlaySentence
        {
            // SentenceWordClear and SentenceOperate change the word colours of this sentence, so
            // it must be non-null before SentenceWordClear runs.
            get { return currentPlaySentence; }
            set { Set(ref currentPlaySentence, value); }
        }

        /// <summary>
        /// 当前选中的索引
        /// </summary>
        public int CurrentSentenceSelectedIndex
        {
            // Position of CurrentPlaySentence in SentenceList, found by SentenceId in
            // SentenceOperate; MediaPositionHandle adds one to it to pick the next sentence.
            get { return currentSentenceSelectedIndex; }
            set { Set(ref currentSentenceSelectedIndex, value); }
        }

        /// <summary>
        /// 句子列表
        /// </summary>
        public BindableCollection<ChineseReadSentenceInfo> SentenceList
        {
            get { return sentenceList; }
            set { Set(ref sentenceList, value); }
        }

        /// <summary>
        /// 章节名称
        /// </summary>
        public string ChapterName
        {
            get { return chapterName; }
            set { Set(ref chapterName, value); }
        }

        /// <summary>
        /// 头像
        /// </summary>
        public string HeadImage
        {
            get { return headImage; }
            set { Set(ref headImage, value); }
        }

        #endregion


        #region 方法

        /// <summary>
        /// 发布作品
        /// </summary>
        /// <returns></returns>
        public async Task PublishWorks()
        {
            // Playback is flagged closed and not playing before the recording file is read and
            // uploaded.
            LoadingOperate("发布中");
            IsClose = true;
            IsPlay = false;

            //获取文件编码
            var fileCode = (int)CommonExtension.DateTimeToUnixTime(DateTime.Now, false);
            // The whole recording is read into memory and rewound to position 0 before the stream
            // is handed to FileUpload.
            MemoryStream ms = new MemoryStream(File.ReadAllBytes(MediaPlayUrl));
            ms.Seek(0, SeekOrigin.Begin);

            //构造文件名称
            var randNo = CommonHelper.RandomGetCountString(4, false);
            // For user 7, book 3, chapter 12 and a four-character random string R, the name ends
            // in 7_3_12_R.mp3, inside a folder named by the four-digit year and two-digit month.
            var allowName = $"yuwen/readbook/{DateTime.Now.Year:D4}{DateTime.Now.Month:D2}/{AppConfigDataInfo.UserId}_{BookId}_{ChapterId}_{randNo}.mp3";
            var url = await FileService.ServiceInstance.FileUpload(1, allowName, ms);
            // A null or empty url skips scoring and navigation; only the loading message is
            // cleared.
            if (!string.IsNullOrEmpty(url))
            {
                // The selected backing track; with the default no-music entry selected, MusicId 0
                // is sent.
                var musicInfo = MusicList?.SingleOrDefault(p => p.IsSelected);
                var dataResponse = await DataHandle(async () =>
                {
                    // The record carries the rounded scores from LoadDataInfo and two Unix times
                    // from DateTimeToUnixTime, one passing false (FileCode, cast to int) and one
                    // passing true (Time).
                    return await CourseService.ServiceInstance.UploadChineseCourseReadScoreInfo(new List<ChineseReadScoreLogInfo>()
                    {
                        new ChineseReadScoreLogInfo()
                        {
                            BookId = BookId,
                            UnitId = UnitId,
                            ChapterId=ChapterId,
                            Point = TotalScore,
                            Accuracy = Precision,
                            Fluency = Fluency,
                            Integrity = Integrity,
                            FileCode = fileCode,
                            VoiceUrl = url,
                            MusicId = musicInfo.MusicId,
                            Time = CommonExtension.DateTimeToUnixTime(DateTime.Now, true)
                        }
                    });
                }, true);

                // The request counts as successful only when at least one id comes back; the first
                // id is the log id of the new work.
                if (dataResponse?.Data?.Count > 0)
                {
                    //清除识别的数据
                    await UserDBContext.Instance.DeleteEntity<UserChineseCourseReadTable, int>(ChapterId);

                    // Subscribers to ChineseCourseReadWorksTran are told to refresh their data
                    // before the result window opens.
                    await EventAggregator.PublishOnUIThreadAsync(new ChineseCourseReadWorksTran()
                    {
                        IsRefreshData = true
                    });

                    //跳转到查看作品
                    await NavigationToWindow(new OtherContentViewModel()
                    {
                        ShowViewModel = new ChineseCourseReadWorkResultViewModel()
                        {
                            LogId = dataResponse.Data[0],
                            NickName = AppConfigDataInfo.UserName,
                            IsNewWindow = true
                        },
                        IsMaximize = Window.GetWindow((DependencyObject)CurrentView).ActualWidth > 920
                    }, false);
                }
                else
                {
                    // On failure the recognition data is kept, so the user can try publishing
                    // again from this view.
                    NotifyInfo("提交分数失败，请稍后重试");
                }
            }
            // Reached on success and on both failure paths, but not when an awaited call throws.
            LoadingOperate("");
        }

        /// <summary>
        /// 重新录制
        /// </summary>
        public async Task ReRecord()
        {
            //清除识别的数据
            await UserDBContext.Instance.DeleteEntity<UserChineseCourseReadTable, int>(ChapterId);

            // Opens the preparation view for the same chapter with the chapter name as its title;
            // the window is maximized when the current window is wider than 920.
            await NavigationToWindow(new OtherContentViewModel()
            {
                ShowViewModel = new ChineseCourseReadPrepareViewModel()
                {
                    ChapterId = ChapterId,
                    UnitId = UnitId,
                    PrepareTitle = ChapterName,
                    IsNewWindow = true
                },
                IsMaximize = Window.GetWindow((DependencyObject)CurrentView).ActualWidth > 920
            }, false);
        }

        /// <summary>
        /// 媒体播放位置处理
        /// </summary>
        /// <param name="args">参数</param>
        public void MediaPositionHandle(SolnoroBaseEventArgs args)
        {
            // A null args counts as stopped, so no position is read and nothing changes.
            var isStop = args?.BoolValue ?? true;
            if (!isStop)
            {
                var pos = args.DoubleValue;
                var end = CurrentPlaySentence?.SentenceEnd;
                // Example: with SentenceEnd 12.5, a reported position of 12.6 ends the sentence;
                // from index 2 of five sentences index 3 is selected, and at index 4 playback
                // stops.
                if (end != null && pos >= end)
                {
                    if (CurrentSentenceSelectedIndex < SentenceList.Count - 1)
                    {
                        // The finished sentence's colours are cleared before CurrentPlaySentence
                        // is reset and SentenceOperate colours the next sentence.
                        SentenceWordClear();
                        CurrentPlaySentence = null;
                        SentenceOperate(SentenceList[CurrentSentenceSelectedIndex + 1]);
                    }
                    else
                    {
                        IsStop = true;
                        IsPlay = false;
                    }
                }
            }
        }

        /// <summary>
        /// 选中音轨
        /// </summary>
        /// <returns></returns>
        public async Task SelectedMusicInfo(ChineseCourseMusicInfoEx info)
        {
            if (info != null)
            {
                // With IsPlay set and IsStop not set, this call stops playback, so the second call
                // after 300 ms takes the restart branch and plays with the new track.
                if (IsPlay)
                {
                    PlayStopAudio();
                }
                // Every track is deselected first so that only the chosen one stays selected.
                MusicList?.ForEach(p =>
                {
                    p.IsSelected = false;
                });
                info.IsSelected = true;

                await Task.Delay(300);


                PlayStopAudio();
            }
        }

        /// <summary>
        /// 播放//停止语音
        /// </summary>
        /// <returns></returns>
        public async void PlayStopAudio()
        {
            // In the playing state the call only stops; otherwise it restarts playback from the
            // start.
            if (IsPlay && !IsStop)
            {
                IsStop = true;
                IsPlay = false;
            }
            else
            {
                // The restart branch clears the current sentence colours, nulls both media sources
                // and recolours the sentence at index 3, as LoadDataInfo also does.
                SentenceWordClear();

                SoundTrackUrl = null;
                MediaPlayUrl=null;
                CurrentPlaySentence = null;
                CurrentSentenceSelectedIndex = 0;
                SentenceOperate(SentenceList[3]);

                // The sources stay null for 200 ms before new values are assigned.
                await Task.Delay(200);

                SoundTrackUrl = MusicList?.FirstOrDefault(p => p.IsSelected)?.MusicUrl;
                // Example: book 1, unit 2 and chapter 34 give Spoken1234.mp3 in the
                // ChineseCourseRead folder under the spoken record path; the ids are joined
                // without separators.
                MediaPlayUrl = $"{Path.Combine(AppConfigDataInfo.GetSpokenTestRecordPath(), "ChineseCourseRead")}\\Spoken{BookId}{UnitId}{ChapterId}.mp3";
                IsPlay = true;
                IsStop = false;
                IsClose = false;
            }
        }

        /// <summary>
        /// 后退页面操作
        /// </summary>
        protected override Task BackPageOperate()
        {
            // Playback is flagged closed and stopped before the base back navigation runs.
            IsClose = true;
            IsPlay = false;

            return base.BackPageOperate();
        }

        /// <summary>
        ///视图初始化
        /// </summary>
        protected override Task OnInitialize()
        {
            // The head image and all display data are set before the base initialization runs.
            HeadImage = AppConfigDataInfo.UserHeadImage;

            LoadDataInfo();

            return base.OnInitialize();
        }

        /// <summary>
        /// 句子文本颜色清除
        /// </summary>
        void SentenceWordClear()
        {
            // Every word of CurrentPlaySentence is reset to White; CurrentPlaySentence must not be
            // null here.
            CurrentPlaySentence.SentenceWordList.ForEach(p =>
            {
                p.TextColor = "White";
            });
        }

        /// <summary>
        /// 句子文本颜色操作
        /// </summary>
        /// <param name="info"></param>
        void SentenceOperate(ChineseReadSentenceInfo info)
        {
            if (info != null)
            {
                // FindIndex returns -1 when no sentence in SentenceList has the same SentenceId.
                CurrentSentenceSelectedIndex = SentenceList.FindIndex(p => p.SentenceId == info.SentenceId);
                CurrentPlaySentence = info;
                // Recognition results hold the words of the whole text as one flat WordList in the
                // first result sentence, so word i of the current sentence is found at offset v +
                // i.
                if (ResultInfo?.SentenceList?[0]?.WordList?.Count > 0)
                {
                    int i, v = 0;
                    for (i = 0; i < CurrentPlaySentence.SentenceWordList.Count; i++)
                    {
                        v = 0;
                        // v counts the non-blank words of all earlier sentences; example: earlier
                        // sentences with 5 and 7 such words give v = 12, so word i = 2 reads
                        // WordList[14].
                        for (int j = 0; j < CurrentSentenceSelectedIndex; j++)
                        {
                            v += SentenceList[j].SentenceWordList?.Where(p => !string.IsNullOrEmpty(p.Word.Trim())).Count() ?? 0;
                        }
                        // Words for which Common.IsMarkSign returns true keep their colour; other
                        // words get one colour at score 6 or higher and another below 6, so a
                        // score of 5 gets the second colour.
                        if (!Common.IsMarkSign(ResultInfo.SentenceList[0].WordList[v + i].Text))
                        {
                            CurrentPlaySentence.SentenceWordList[i].TextColor = ResultInfo.SentenceList[0].WordList[v + i].Score >= 6 ? "#FF0BA95C" : "#FFFF3300";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        void LoadDataInfo()
        {
            // Scores are set only when the result has at least one sentence; otherwise they keep
            // their default value 0.
            if (ResultInfo?.SentenceList?.Count > 0)
            {
                TotalScore = (int)ResultInfo.Score.ChinaRound(0);
                Precision = (int)ResultInfo.SentenceList[0].Pronunciation.ChinaRound(0);
                // Each colour uses 60 as the threshold: 59 gets the first colour, and 60 or more
                // gets the second.
                PrecisionColor = Precision < 60 ? "#FFFF3300" : "#FF00CC66";
                Fluency = (int)ResultInfo.SentenceList[0].Fluency.ChinaRound(0);
                FluencyColor = Fluency < 60 ? "#FFFF3300" : "#FF00CC66";
                Integrity = (int)ResultInfo.SentenceList[0].Integrity.ChinaRound(0);
                IntegrityColor = Integrity < 60 ? "#FFFF3300" : "#FF00CC66";
            }


            // Each course track becomes a selectable entry, with Title as its MusicName and Voice
            // as its MusicUrl.
            MusicList = CourseMusicList?.Select(p => new ChineseCourseMusicInfoEx()
            {
                MusicId = p.MusicId,
                MusicName = p.Title,
                MusicUrl = p.Voice
            }).ToBindableCollection();
            // The no-music entry with MusicId 0 and no URL is put first and selected, so a track
            // is selected from the start.
            MusicList.Insert(0, new ChineseCourseMusicInfoEx()
            {
                MusicId = 0,
                MusicName = "无配乐",
                IsSelected=true
            });

            // Only sentences with a SentenceId above 0 have their word colours reset to White.
            SentenceList?.Where(p => p.SentenceId > 0).ForEach(p =>
            {
                p.SentenceWordList.ForEach(w =>
                {
                    w.TextColor = "White";
                });
            });

            //根据数据模拟句子操作
            SentenceOperate(SentenceList[3]);
            //音频文件
            MediaPlayUrl = $"{Path.Combine(AppConfigDataInfo.GetSpokenTestRecordPath(), "ChineseCourseRead")}\\Spoken{BookId}{UnitId}{ChapterId}.mp3";
            // Playback is marked as running while IsStop is still false, so the first
            // PlayStopAudio call stops it.
            IsPlay = true;
        }

        #endregion
    }
}
