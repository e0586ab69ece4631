/*
 * Shows one saved reading result, identified by LogId, and replays its audio sentence by sentence.
 * OnInitialize loads the work's score, images, play count and sentences, then splits every
 * sentence into one entry per character for highlighting. Three blank entries are added before the
 * first real sentence, so real sentences start at index 3. IsPlay and IsClose together drive
 * playback. MediaPositionHandle moves the highlight forward as the media passes each sentence's
 * end time. Navigating away or going back stops playback first. The chapter and unit ids saved
 * during loading feed the navigation methods. A successful praise stores a local timestamp, which
 * the next load reads to decide whether praise is offered again.
 */
using Caliburn.Micro;
using QuaroDor;
using ValdaTor;
using ValdaTor.ViewModels;
using RenraVex;
using RaldaVel;
using ReviewInfo;
using ShaneControl.Common;
using System;
using System.Linq;
using System.Threading.Tasks;
using ShaneControl.DataBase;

namespace QuaveNex.ViewModels
{
    /// <summary>
    /// 语文课本朗读评测结果
    /// </summary>
    public class ChineseCourseReadWorkResultViewModel : ViewModelBase
    {
        /// <summary>
        /// Chapter and unit ids from the loaded work; EnterWorkPrepare and SearchRankList read
        /// them, so they are 0 until loading succeeds.
        /// </summary>
        int chpId;
        int unitId;
        /// <summary>
        /// Must be set before OnInitialize, because the detail request and WorksPraise both send it
        /// to the service.
        /// </summary>
        public string LogId { get; set; }

        bool isClose;

        /// <summary>
        /// 是否关闭
        /// </summary>
        public bool IsClose
        {
            get => isClose;
            set
            {
                Set(ref isClose, value);
            }
        }

        bool isPlay;

        /// <summary>
        /// 是否播放
        /// </summary>
        public bool IsPlay
        {
            get => isPlay;
            set
            {
                Set(ref isPlay, value);
            }
        }

        bool isPlayAudio;

        /// <summary>
        /// 是否播放音频
        /// </summary>
        public bool IsPlayAudio
        {
            get => isPlayAudio;
            set
            {
                Set(ref isPlayAudio, value);
            }
        }

        /// <summary>
        /// Set twice during loading; the second assignment, which also looks at the stored praise
        /// time, is the one that remains.
        /// </summary>
        bool isCanPraiseRecord;
        /// <summary>
        /// 是否可以点赞
        /// </summary>
        public bool IsCanPraiseRecord
        {
            get => isCanPraiseRecord;
            set => Set(ref isCanPraiseRecord, value);
        }


        bool isShowComment;
        /// <summary>
        /// 显示评论
        /// </summary>
        public bool IsShowComment
        {
            get => isShowComment;
            set => Set(ref isShowComment, value);
        }

        int commentType;
        /// <summary>
        /// 评论类型
        /// </summary>
        public int CommentType
        {
            get => commentType;
            set => Set(ref commentType, value);
        }

        string scoreForeground;

        /// <summary>
        /// 总分文字颜色
        /// </summary>
        public string ScoreForeground
        {
            get => scoreForeground;
            set
            {
                Set(ref scoreForeground, value);
            }
        }

        int totalScore;

        /// <summary>
        /// 总分
        /// </summary>
        public int TotalScore
        {
            get => totalScore;
            set
            {
                Set(ref totalScore, value);
            }
        }

        string soundTrackUrl;
        /// <summary>
        /// 课文音频
        /// </summary>
        public string SoundTrackUrl
        {
            get => soundTrackUrl;
            set => Set(ref soundTrackUrl, value);
        }

        string mediaPlayUrl;
        /// <summary>
        /// 课文mp3音频
        /// </summary>
        public string MediaPlayUrl
        {
            get => mediaPlayUrl;
            set => Set(ref mediaPlayUrl, value);
        }

        string resultBackgroundImage;

        /// <summary>
        /// 评测完成的背景图
        /// </summary>
        public string ResultBackgroundImage
        {
            get => resultBackgroundImage;
            set => Set(ref resultBackgroundImage, value);
        }

        ChineseReadSentenceInfo currentPlaySentence;

        /// <summary>
        /// 当前播放第几句
        /// </summary>
        public ChineseReadSentenceInfo CurrentPlaySentence
        {
            get => currentPlaySentence;
            set => Set(ref currentPlaySentence, value);
        }

        /// <summary>
        /// Index into SentenceList, which includes the three leading blank entries, so the first
        /// real sentence is 3.
        /// </summary>
        int currentSentenceSelectedIndex;

        /// <summary>
        /// 当前句子选中的下标
        /// </summary>
        public int CurrentSentenceSelectedIndex
        {
            get => currentSentenceSelectedIndex;
            set => Set(ref currentSentenceSelectedIndex, value);
        }

        BindableCollection<ChineseReadSentenceInfo> sentenceList;

        /// <summary>
        /// 句子列表
        /// </summary>
        public BindableCollection<ChineseReadSentenceInfo> SentenceList
        {
            get => sentenceList;
            set => Set(ref sentenceList, value);
        }

        int playCount;
        /// <summary>
        /// 播放次数
        /// </summary>
        public int PlayCount
        {
            get => playCount;
            set => Set(ref playCount, value);
        }

        string chapterName;
        /// <summary>
        /// 章节名称
        /// </summary>
        public string ChapterName
        {
            get => chapterName;
            set => Set(ref chapterName, value);
        }

        string headImage;
        /// <summary>
        /// 头部预览图
        /// </summary>
        public string HeadImage
        {
            get => headImage;
            set => Set(ref headImage, value);
        }

        string nickName;

        /// <summary>
        /// 昵称
        /// </summary>
        public string NickName
        {
            get => nickName;
            set
            {
                Set(ref nickName, value);
            }
        }

        #region 函数

        /// <summary>
        /// 去跟读
        /// </summary>
        /// <returns></returns>
        public async Task EnterWorkPrepare()
        {
            // Setting IsClose and clearing IsPlay stops playback before the new window opens, the
            // same pair PlayStopAudio uses to stop.
            IsClose = true;
            IsPlay = false;

            await NavigationToWindow(new OtherContentViewModel()
            {
                ShowViewModel = new ChineseCourseReadPrepareViewModel()
                {
                    ChapterId = chpId,
                    UnitId = unitId,
                    PrepareTitle = ChapterName,
                    IsNewWindow = true
                },
                IsMaximize = ((System.Windows.FrameworkElement)System.Windows.Window.GetWindow(CurrentView)).ActualWidth > 920
            }, true);
        }

        /// <summary>
        /// 成果作品点赞
        /// </summary>
        /// <returns></returns>
        public async Task WorksPraise()
        {
            // On success the button is disabled and the current Unix time is saved under
            // ChineseReadPraiseTime, which LoadCourseReadLogDetailInfo compares against one day.
            bool result = await CourseService.ServiceInstance.SetChineseCourseReadWorksPraise(LogId);
            if (result)
            {
                IsCanPraiseRecord = false;
                await SaveContentInfo<Int64>(DateTime.Now.DateTimeToUnixTime(), "ChineseReadPraiseTime");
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
            // The two assignments raise a change notification for true and then for false, so a
            // bound view sees a true edge while the stored value ends up false.
            IsShowComment = true;
            IsShowComment = false;
        }

        /// <summary>
        /// 查看排行榜
        /// </summary>
        /// <returns></returns>
        public async Task SearchRankList()
        {
            IsClose = true;
            IsPlay = false;

            await NavigationToWindow(new OtherContentViewModel()
            {
                ShowViewModel = new ChineseCourseReadRankViewModel()
                {
                    ChapterId = chpId,
                    IsNewWindow = true
                },
                IsMaximize = ((System.Windows.FrameworkElement)System.Windows.Window.GetWindow(CurrentView)).ActualWidth > 920
            }, true);
        }

        /// <summary>
        /// 所有音频播放和暂停操作
        /// </summary>
        public void PlayStopAudio()
        {
            // Playing and not closed means this call is a pause, so the two flags flip and nothing
            // else changes.
            if (IsPlay && !IsClose)
            {
                IsClose = true;
                IsPlay = false;
                return;
            }

            // Resets the current sentence's characters to the normal colour before the highlight
            // jumps back to the start.
            CurrentPlaySentence.SentenceWordList.ForEach(p => p.TextColor = "#FFFFFFFF");
            var s = SoundTrackUrl;
            var m = MediaPlayUrl;
            // Nulling and restoring both URLs changes each property twice, so anything bound to
            // them sees a new source even though the final value is the same.
            SoundTrackUrl = null;
            MediaPlayUrl = null;
            // Index 3 is the first entry after the three blank entries inserted at load, so
            // playback restarts from the first real sentence.
            SentenceOperate(SentenceList[3]);
            SoundTrackUrl = s;
            MediaPlayUrl = m;

            IsPlay = true;
            IsClose = false;
        }

        /// <summary>
        /// 媒体播放进度
        /// </summary>
        /// <param name="args"></param>
        public void MediaPositionHandle(SolnoroBaseEventArgs args)
        {
            // Progress is handled only when BoolValue is false; a null args or a null BoolValue
            // compares unequal to false and is ignored.
            if (args?.BoolValue == false)
            {
                var position = args.DoubleValue;
                // Advances once the position reaches the current sentence's end. For example, with
                // end 12.5, a position of 12.6 at index 4 moves the highlight to index 5. A null
                // CurrentPlaySentence makes the comparison false.
                if (position >= CurrentPlaySentence?.SentenceEnd)
                {
                    if (CurrentSentenceSelectedIndex < SentenceList.Count - 1)
                    {
                        CurrentPlaySentence.SentenceWordList.ForEach(p => p.TextColor = "#FFFFFFFF");
                        CurrentPlaySentence = null;
                        SentenceOperate(SentenceList[CurrentSentenceSelectedIndex + 1]);
                    }
                    else
                    {
                        // At the last sentence there is nothing to advance to, so playback is
                        // stopped with the same flag pair.
                        IsClose = true;
                        IsPlay = false;
                    }
                }
            }
        }

        /// <summary>
        /// 返回上一页操作
        /// </summary>
        /// <returns></returns>
        protected override Task BackPageOperate()
        {
            // Stops playback before the base back navigation runs.
            IsClose = true;
            IsPlay = false;
            return base.BackPageOperate();
        }

        #endregion

        #region 方法

        protected override Task OnInitialize()
        {
            // Sets CommentType to 21 before the detail load starts.
            CommentType = 21;
            return LoadingDataOperateInfo(LoadCourseReadLogDetailInfo(), "加载中");
        }

        private void SentenceOperate(ChineseReadSentenceInfo info)
        {
            if (info != null)
            {
                // Colours every character of the chosen sentence with the highlight colour, which
                // the callers later reset to white.
                info.SentenceWordList.ForEach(p => p.TextColor = "#FF0BA95C");
                // Finds the index by SentenceId; if ids repeat, FindIndex returns the first match.
                CurrentSentenceSelectedIndex = SentenceList.FindIndex(p => p.SentenceId == info.SentenceId);
                CurrentPlaySentence = info;
            }
        }

        private BindableCollection<ChineseReadSentenceWordInfo> GetSentenceWordList(string cnStr)
        {
            if (cnStr == null)
            {
                return null;
            }

            // Creates one entry per UTF-16 char, each starting white; for example "春天" gives two
            // entries. A null string returns null rather than an empty collection.
            return cnStr.Select(c => new ChineseReadSentenceWordInfo()
            {
                Word = c.ToString(),
                TextColor = "#FFFFFFFF"
            })?.ToBindableCollection();
        }

        /// <summary>
        /// 加载课本详情
        /// </summary>
        /// <returns></returns>
        async Task LoadCourseReadLogDetailInfo()
        {
            var res = await DataHandle(async () => await CourseService.ServiceInstance.GetChineseCourseReadWorkDetailInfo(LogId));
            if (res?.Data != null)
            {
                chpId = res.Data.TwoUnitId;
                unitId = res.Data.UnitId;
                ResultBackgroundImage = res.Data.BackImage;
                HeadImage = res.Data.Icon;
                ChapterName = res.Data.TwoUnitName;
                PlayCount = res.Data.PlayNum;
                TotalScore = res.Data.Point;
                // Scores of 60 and above get one colour and lower scores another, for example 59
                // gets #FFFF3300.
                ScoreForeground = TotalScore >= 60 ? "#FF00CC66" : "#FFFF3300";
                IsCanPraiseRecord = res.Data.IsPraised == 0;
                SentenceList = res.Data.SentenceList?.Select(p => new ChineseReadSentenceInfo()
                {
                    SentenceId = p.SentenceId,
                    SentenceContent = p.Content,
                    SentenceStart = p.Start,
                    SentenceEnd = p.End,
                    SentenceWordList = GetSentenceWordList(p.Content),
                })?.ToBindableCollection();

                var date= await GetContentInfo<Int64>("ChineseReadPraiseTime");
                // Praise is offered when the server reports IsPraised 0, when no praise time is
                // stored (0), or when the last local praise is more than a day old. For example,
                // 30 hours ago is 1.25 days, which gives true.
                IsCanPraiseRecord = res.Data.IsPraised == 0||date==0|| (DateTime.Now - date.UnixTimeToDataTime()).TotalDays>1;
                for (int i = 0; i < 3; i++)
                {
                    // Adds three entries with empty word lists at the front, so real sentences
                    // move to index 3 and later.
                    SentenceList.Insert(0, new ChineseReadSentenceInfo()
                    {
                        SentenceWordList = new System.Collections.Generic.List<ChineseReadSentenceWordInfo>(3).ToBindableCollection()
                    });
                }

                // The blank entries leave SentenceId unset, so this picks the first sentence with
                // a positive id. If there is none, it falls back to index 3, the first entry after
                // the blanks.
                var selectSent = SentenceList.FirstOrDefault(p => p.SentenceId > 0);
                if (selectSent == null)
                {
                    selectSent = SentenceList[3];
                }
                SentenceOperate(selectSent);
                // The URLs are assigned after the starting sentence is highlighted, and IsPlay
                // then starts playback from it.
                SoundTrackUrl = res.Data.Voice;
                MediaPlayUrl = res.Data.Mp3;
                IsPlay = true;
            }
        }

        #endregion
    }
}
