/*
 * Runs a speaking test over a list of sentences. Sentences the user need not read are played from
 * their start to their end position, and the others are recorded; each finished playback or
 * recording moves the selected index forward. SelectedSentence acts on that index to choose
 * between playback and recording, while MediaPositionHandle and RecordFinished advance it. For
 * ReadType 2 the test runs as three passes (role B, role A, then full reading): SessionControl
 * switches sessionType, and SetTitleShow rebuilds the list after a short overlay. After the final
 * pass every recording is scored, uploaded if the average beats 50, and saved, and then the result
 * window opens; failures show as re-upload or re-record prompts.
 */
using QuaroDor;
using QuaroDor.ReviewInfo;
using ValdaTor.ViewModels;
using RenraVex;
using RaldaVel;
using ReviewInfo;
using ShaneControl.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows; 

namespace QuaveNex.ViewModels
{
    public class SpeakingTestDetailViewModel : ValdaTor.ViewModelBase
    {
        #region Property

        /// <summary>
        /// Set only after a save returns a record id, so BackPageOperate then leaves without the
        /// quit prompt.
        /// </summary>
        private bool isFinish;
        private bool isShowReRecord = false;
        private bool isShowReUpload = false;
        private bool isShowQuitPrompt = false;
        private bool isClose = false;
        private bool isShowFullRead = false;
        private bool isShowRoleSwap = false;
        private bool isPause;
        private bool isPlay = false;
        private double mediaPosition = 0;
        private byte[] mediaPlayBytes;
        private string mediaPlayUrl;
        private bool isLoadRecord = false;
        private bool isTest = false;
        private double recordTime = 0;
        private bool isAutoRecord = false;
        private string recordPath;
        private int testCount = 0;
        private int testTotalCount = 0;
        private SpeakingTestSentenceInfo currentPlaySentence;
        /// <summary>
        /// A value of -1 means no sentence is selected; SelectedSentence, RecordFinished and
        /// CountTimeFinished all treat it that way.
        /// </summary>
        private int currentSentenceSelectedIndex;
        private Caliburn.Micro.BindableCollection<SpeakingTestSentenceInfo> sentenceList;
        private string showCloseTranslateText;
        private int sessionType = 1;//0：课文朗读 1：角色B朗读 2：角色A朗读
        private string title;
        private bool isShowCountTimer;
        /// <summary>
        /// Set when the view model is created and never reset, so UsedTime covers every pass, every
        /// reset and every retry.
        /// </summary>
        private DateTime sTime = DateTime.Now;
        public int ChapterId { get; set; }
        public int UnitId { get; set; }
        public int BookId { get; set; }
        public int ReadType { get; set; }
        public List<SentenceInfo> TestSentenceList { get; set; }

        public bool IsShowReRecord { get => isShowReRecord; set => Set(ref isShowReRecord, value); }

        public bool IsShowReUpload { get => isShowReUpload; set => Set(ref isShowReUpload, value); }

        public bool IsShowQuitPrompt { get => isShowQuitPrompt; set => Set(ref isShowQuitPrompt, value); }

        public bool IsClose { get => isClose; set => Set(ref isClose, value); }

        public bool IsShowFullRead { get => isShowFullRead; set => Set(ref isShowFullRead, value); }

        public bool IsShowRoleSwap { get => isShowRoleSwap; set => Set(ref isShowRoleSwap, value); }

        public bool IsPause { get => isPause; set => Set(ref isPause, value); }

        public bool IsPlay { get => isPlay; set => Set(ref isPlay, value); }

        public double MediaPosition { get => mediaPosition; set => Set(ref mediaPosition, value); }

        public byte[] MediaPlayBytes { get => mediaPlayBytes; set => Set(ref mediaPlayBytes, value); }

        public string MediaPlayUrl { get => mediaPlayUrl; set => Set(ref mediaPlayUrl, value); }

        public bool IsLoadRecord { get => isLoadRecord; set => Set(ref isLoadRecord, value); }

        public bool IsTest { get => isTest; set => Set(ref isTest, value); }

        public double RecordTime { get => recordTime; set => Set(ref recordTime, value); }

        public bool IsAutoRecord { get => isAutoRecord; set => Set(ref isAutoRecord, value); }

        public string RecordPath { get => recordPath; set => Set(ref recordPath, value); }

        public int TestCount { get => testCount; set => Set(ref testCount, value); }

        public int TestTotalCount { get => testTotalCount; set => Set(ref testTotalCount, value); }

        public SpeakingTestSentenceInfo CurrentPlaySentence { get => currentPlaySentence; set => Set(ref currentPlaySentence, value); }

        public int CurrentSentenceSelectedIndex { get => currentSentenceSelectedIndex; set => Set(ref currentSentenceSelectedIndex, value); }

        public Caliburn.Micro.BindableCollection<SpeakingTestSentenceInfo> SentenceList { get => sentenceList; set => Set(ref sentenceList, value); }

        public string ShowCloseTranslateText { get => showCloseTranslateText; set => Set(ref showCloseTranslateText, value); }

        public string Title { get => title; set => Set(ref title, value); }

        public bool IsShowCountTimer { get => isShowCountTimer; set => Set(ref isShowCountTimer, value); }
        #endregion
        #region  Events

        /// <summary>
        /// IsShowReUpload stays true here, so the BackPageOperate reached through QuitTest skips
        /// the quit prompt and goes straight to base.
        /// </summary>
        public async Task NoUpload()
        {
            await QuitTest();
        }

        /// <summary>
        /// The selected index is still on the last sentence and the final pass is active, so
        /// RecordFinished goes directly to scoring again and re-reads every recording.
        /// </summary>
        public async Task YesUpload()
        {
            IsShowReUpload = false;
            await RecordFinished();
        }
        /// <summary>
        /// Called from the quit prompt. IsShowQuitPrompt is already true at that point, so
        /// BackPageOperate falls through to the base navigation.
        /// </summary>
        public async Task QuitTest()
        {
            await BackPageOperate();
        }

        /// <summary>
        /// Goes back to the role B pass. SetTitleShow rebuilds the list, which drops earlier
        /// scores, and shows the countdown again; for ReadType 1 it forces sessionType back to 0.
        /// </summary>
        public void ResetTest()
        {
            IsClose = false;
            IsShowReRecord = false;
            IsShowQuitPrompt = false;
            MediaPlayBytes = null;
            MediaPosition = 0;
            CurrentPlaySentence = null;
            sessionType = 1;
            SetTitleShow();
        }

        public void ResumeTest()
        {
            IsClose = false;
            IsShowQuitPrompt = false;
            MediaPlayBytes = null;
            MediaPosition = 0;
            CurrentPlaySentence = null;
            // The index is set to -1 and then restored so that it really changes, and anything
            // reacting to the selection runs the current sentence again from its start.
            int tempIndex = CurrentSentenceSelectedIndex;
            CurrentSentenceSelectedIndex = -1;
            CurrentSentenceSelectedIndex = tempIndex;
        }

        public async Task MediaPositionHandle(SolnoroBaseEventArgs args)
        {
            // If args is null, the ?? true makes the test fail. If there is no current sentence,
            // comparing against a null SentenceEnd is false. Requiring IsPlay, and clearing it
            // right away, makes this fire once per sentence even though position updates keep
            // arriving.
            if (!(args?.BoolValue ?? true) &&
                args.DoubleValue >= CurrentPlaySentence?.SentenceEnd &&
                IsPlay)
            {
                IsPause = true;
                IsPlay = false;
                await Task.Delay(100);
                if (CurrentSentenceSelectedIndex < SentenceList.Count - 1)
                {
                    CurrentSentenceSelectedIndex++;
                }
                else
                {
                    // While closing or showing the quit prompt, the last sentence ends without
                    // switching to the next pass.
                    if (!IsClose && !IsShowQuitPrompt)
                    {
                        SessionControl();
                    }

                }
            }
        }

        /// <summary>
        /// Moves sessionType from 1 to 2 and from 2 to 0; at 0 it does nothing. Each timer callback
        /// hides its overlay and calls SetTitleShow, which rebuilds the list with the new
        /// recorded/played pattern.
        /// </summary>
        private void SessionControl()
        {
            if (sessionType == 1)
            {
                sessionType = 2;
                IsShowRoleSwap = true;
                StartRoleSwapKeepTimer();
            }
            else if (sessionType == 2)
            {
                sessionType = 0;
                IsShowFullRead = true;
                StartFullReadKeepTimer();
            }
        }

        public async Task RecordFinished()
        {
            // Recording flags are cleared first, whatever path follows, so the recorder is not
            // left armed.
            IsTest = false;
            IsLoadRecord = false;
            // Nothing advances while closing, while the quit prompt is shown, or when no sentence
            // is selected.
            if (!IsClose && !IsShowQuitPrompt && CurrentSentenceSelectedIndex > -1)
            {
                if (CurrentSentenceSelectedIndex < SentenceList.Count - 1)
                {
                    CurrentSentenceSelectedIndex++;
                }
                else
                {
                    // For dialogue reading, only the full-reading pass (sessionType 0) goes on to
                    // scoring; earlier passes switch session instead.
                    if (ReadType == 2 && sessionType != 0)
                    {
                        SessionControl();
                    }
                    else
                    {
                        LoadingOperate("生成作品中");
                        // The outcome is encoded here: empty means failure and leads to the
                        // re-upload prompt, "-1" means the average was too low, and any other
                        // value is the saved record id.
                        string resultRecordId = "";
                        try
                        {
                            var reviewResultList = new List<ReviewResultDataInfo>();
                            for (int i = 0; i < SentenceList.Count; i++)
                            {
                                // Scoring reads each sentence's recording at RecordPath with
                                // ".wav" appended, one sentence after another.
                                var temp = await QuaroDor.ReviewInfo.ReviewManager.ReviewDataResult(
                                    ReviewType.stn,
                                    AppConfigDataInfo.ReviewEngine,
                                    AppConfigDataInfo.UserId.ToString(),
                                    SentenceList[i].SenetenceEn.ReplaceAssignFormatString(),
                                    SentenceList[i].RecordPath + ".wav"
                                    );

                                // A missing result or score counts as 0 in the average.
                                SentenceList[i].SentenceScore = (int)(temp?.ResultInfo?.TotalScore ?? 0);
                                reviewResultList.Add(temp);
                            }

                            // The sum and count are ints, so the division truncates before
                            // ChinaRound: scores 80, 60 and 45 give 185 / 3 = 61.
                            int avgScore = (int)((SentenceList?.Sum(p => p.SentenceScore) ?? 0) / (SentenceList?.Count() ?? 0)).ChinaRound(0);
                            // One timestamp is shared by every file name in this attempt, which
                            // keeps the names of one upload together.
                            int fileCode = (int)DateTime.Now.DateTimeToUnixTime();
                            if (avgScore > 50)
                            {
                                // Each WAV is converted into an in-memory MP3 and keyed by a path
                                // built from year, book, user, sentence id and fileCode.
                                // ToDictionary throws on duplicate sentence ids; the catch then
                                // leaves resultRecordId empty, so the re-upload prompt appears.
                                var urlList = await FileService.ServiceInstance.ListFileUpload(FileServerType.Hlj,
                                    SentenceList.Select(p =>
                                    {
                                        var ms = new MemoryStream();
                                        MediaOperate.OperateInstance.WavToMp3Stream(p.RecordPath + ".wav", ms);
                                        ms.Seek(0, SeekOrigin.Begin);
                                        return new KeyValuePair<string, Stream>(
                                            $"book/baby/{DateTime.Now.Year}/{BookId}/{AppConfigDataInfo.UserId}_{p.SentenceId}_{fileCode}.mp3",
                                            ms);
                                    }).ToDictionary(x => x.Key, x => x.Value));
                                // URLs are matched to sentences by position below, so any result
                                // with a different count is treated as a failure.
                                if (urlList?.Count == SentenceList.Count)
                                {
                                    var tSenList = new List<SpeakScoreResultInfo>();
                                    int i = 0;
                                    foreach (var p in SentenceList)
                                    {
                                        // Missing word details give an empty DetailList rather
                                        // than null.
                                        tSenList.Add(new SpeakScoreResultInfo
                                        {
                                            SentenceId = p.SentenceId,
                                            SentenceEnglish = p.SenetenceEn,
                                            SentenceChinese = p.SentenceCn,
                                            Point = (int)p.SentenceScore,
                                            VoiceUrl = urlList[i],
                                            DetailList = reviewResultList[i]?.ResultInfo?.WordList?.Select(w => new SpeakScoreResultDetailInfo
                                            {
                                                Word = w.Word.ReplaceAssignFormatString().Trim(),
                                                Score = (int)(w.ScoreInfo.Overall).ChinaRound(0)
                                            })?.ToList() ?? new List<SpeakScoreResultDetailInfo>()
                                        });
                                        i++;
                                    }
                                    // One record holds the average, the elapsed seconds since
                                    // sTime and the per-sentence points, URLs and word scores.
                                    var saveResult = await DataHandle(() => CourseService.ServiceInstance.GetSpeakTestScoreUploadResultInfo(new List<SpeakScoreResultDataInfo>()
                                    {
                                        new SpeakScoreResultDataInfo()
                                        {
                                            BookId=BookId,
                                            UnitId=UnitId,
                                            ChapterId=ChapterId,
                                            UsedTime = (int)(DateTime.Now-sTime).TotalSeconds,
                                            Point=avgScore,
                                            SentenceList=tSenList
                                        }
                                    }), true);
                                    if (saveResult?.Data?.Count > 0)
                                    {
                                        isFinish = true;
                                        resultRecordId = saveResult.Data[0];
                                        // The result window opens maximized only when the current
                                        // window is wider than 920.
                                        await NavigationToWindow(new OtherContentViewModel
                                        {
                                            ShowViewModel = new SpeakingWorkResultViewModel()
                                            {
                                                IsWordResult = true,
                                                NickName = AppConfigDataInfo.UserName,
                                                RecordId = resultRecordId,
                                                IsNewWindow=true
                                            },
                                            IsMaximize = Window.GetWindow(CurrentView).ActualWidth > 920
                                        });
                                    }
                                    else
                                    {
                                        NotifyInfo("生成作品失败,请重新生成!");
                                    }
                                }
                                else
                                {
                                    NotifyInfo("生成作品失败,请重新生成!");
                                }
                            }
                            else
                            {
                                // An average of 50 or less uploads nothing and asks for a
                                // re-record; "-1" keeps the re-upload prompt from appearing too.
                                IsShowReRecord = true;
                                resultRecordId = "-1";
                            }
                            reviewResultList = null;
                        }
                        catch (Exception ex)
                        {
                            Logger.Error(ex, $"{this}___{ex.Message}");
                        }
                        finally
                        {
                            LoadingOperate("");
                        }

                        // This is reached when an upload or save fails or an exception is logged.
                        if (string.IsNullOrEmpty(resultRecordId))
                        {
                            IsShowReUpload = true;
                        }
                        resultRecordId = null;
                    }
                }
            }
        }
        /// <summary>
        /// TestCount is 1-based for display: index 0 shows 1.
        /// </summary>
        public async Task SelectedSentence()
        {
            if (CurrentSentenceSelectedIndex > -1)
            {
                CurrentPlaySentence = SentenceList[CurrentSentenceSelectedIndex];
                TestCount = CurrentSentenceSelectedIndex + 1;
                IsTest = CurrentPlaySentence.IsWantTest;

                if (IsTest)
                {
                    RecordPath = CurrentPlaySentence.RecordPath;
                    // The recording window is the sentence length in whole thousands plus 7. For
                    // example, start 2000 and end 6500 give 4500 / 1000 = 4, so RecordTime is 4 +
                    // 7 = 11.
                    RecordTime = (int)(CurrentPlaySentence.SentenceEnd - CurrentPlaySentence.SentenceStart) / 1000 + 7;
                    IsAutoRecord = true;
                    await Task.Delay(200);
                    IsLoadRecord = true;
                }
                else
                {
                    await Task.Delay(300);
                    // Local audio bytes are used only when the sentence has no URL.
                    if (string.IsNullOrEmpty(CurrentPlaySentence.SentenceAudioUrl))
                    {
                        MediaPlayBytes = CurrentPlaySentence.SentenceAudio;
                    }
                    else
                    {
                        MediaPlayUrl = CurrentPlaySentence.SentenceAudioUrl;
                    }
                    // Playback starts at the sentence's start; MediaPositionHandle stops it once
                    // the position reaches SentenceEnd.
                    MediaPosition = CurrentPlaySentence.SentenceStart;
                    IsPlay = true;
                    IsPause = false;
                }
            }
        }

        /// <summary>
        /// The label names the action offered. While it reads "显示", the sentences switch to showing
        /// Chinese and the label flips; SetSentenceList uses the same test, so rebuilt lists keep
        /// the current choice.
        /// </summary>
        public void ShowHideTranslate()
        {
            SentenceList?.ForEach(p =>
            {
                p.IsShowCn = ShowCloseTranslateText == "显示";
            });
            ShowCloseTranslateText = ShowCloseTranslateText == "显示" ? "关闭" : "显示";
        }

        /// <summary>
        /// With an empty list the selection stays at -1 and nothing starts.
        /// </summary>
        public void CountTimeFinished()
        {
            IsShowCountTimer = false;
            if (TestTotalCount > 0)
            {
                CurrentSentenceSelectedIndex = 0;
            }
        }
        #endregion

        protected override Task BackPageOperate()
        {
            // IsClose is set before any prompt so that MediaPositionHandle and RecordFinished stop
            // advancing while the user decides.
            IsClose = true;
            // The quit prompt appears only for dialogue reading that is still in progress. If a
            // re-record or re-upload prompt is shown, or the work is saved, the page leaves at
            // once.
            if (!IsShowReRecord && !IsShowReUpload && !isFinish &&
                ReadType == 2 && !IsShowQuitPrompt)
            {
                IsPause = true;
                IsPlay = false;
                IsShowQuitPrompt = true;
                // Returning a short delay instead of calling base keeps the page open behind the
                // prompt; ResumeTest or QuitTest decides what happens next.
                return Task.Delay(1);
            }
            else
            {
                return base.BackPageOperate();
            }
        }

        protected override Task OnInitialize()
        {
            // The label must be set before SetTitleShow builds the list, because each item's
            // IsShowCn is derived from it.
            ShowCloseTranslateText = "显示";
            SetTitleShow();
            return base.OnInitialize();
        }

        /// <summary>
        /// The callback runs SetTitleShow, which builds the full-reading list and restarts the
        /// countdown for the last pass.
        /// </summary>
        private void StartFullReadKeepTimer()
        {
            ShaneControl.Common.CommonHelper.CreateTimeKeeping(() =>
            {
                IsShowFullRead = false;
                SetTitleShow();
            }, 1, true);
        }

        /// <summary>
        /// The callback runs SetTitleShow, which builds the role A list with the opposite sentences
        /// recorded.
        /// </summary>
        private void StartRoleSwapKeepTimer()
        {
            ShaneControl.Common.CommonHelper.CreateTimeKeeping(() =>
            {
                IsShowRoleSwap = false;
                SetTitleShow();
            }, 1, true);
        }

        /// <summary>
        /// RecordPath depends only on the sentence id, so a later pass records over the file an
        /// earlier pass wrote for the same sentence, and scoring reads the latest recordings.
        /// </summary>
        private void SetSentenceList()
        {
            string dirPath = Path.Combine(AppConfigDataInfo.GetSpokenTestRecordPath(), "SpokenTest");
            if (!Directory.Exists(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }

            // The list is rebuilt on every session change. Scores and other per-sentence state
            // from earlier passes do not carry over.
            // The list starts unselected until the countdown finishes (cleared first, so a bound
            // list never selects its first sentence on arrival).
            CurrentSentenceSelectedIndex = -1;
            // IsWantTest marks the sentences the user records. With five sentences, session 1
            // records indexes 1 and 3, session 2 records 0, 2 and 4, and session 0 records all
            // five; the rest are played.
            SentenceList = TestSentenceList?.Select((p, i) => new SpeakingTestSentenceInfo
            {
                UserIcon = AppConfigDataInfo.UserHeadImage,
                SentenceId = p.SentenceId,
                SenetenceEn = p.SentenceEnglish,
                SentenceCn = p.SentenceChinese,
                SentenceStart = p.SentenceStartPoint,
                SentenceEnd = p.SentenceEndPoint,
                SentenceAudio = p.SentencePlayBytes,
                SentenceAudioUrl = p.SentencePlayUrl,
                RecordPath = Path.Combine(dirPath, $"SpokenTestF_{p.SentenceId}"),
                IsWantTest = sessionType == 1 ? i % 2 != 0 : sessionType == 2 ? (i % 2 == 0) : true,
                IsShowCn = ShowCloseTranslateText != "显示"
            })?.ToBindableCollection();
            // CountTimeFinished reads this count to decide whether to select the first sentence.
            TestTotalCount = SentenceList?.Count() ?? 0;
        }

        /// <summary>
        /// ReadType 1 forces sessionType 0, so it always runs a single full pass. ReadType values
        /// other than 1 and 2 neither set a title nor build a list, but still show the countdown.
        /// </summary>
        private void SetTitleShow()
        {
            switch (ReadType)
            {
                case 1:
                    Title = "课文朗读";
                    sessionType = 0;
                    SetSentenceList();
                    break;
                case 2:
                    Title = sessionType == 1 ? "角色B朗读" : sessionType == 2 ? "角色A朗读" : "对话朗读";
                    SetSentenceList();
                    break;
            }
            // The countdown always follows a rebuild; CountTimeFinished then starts the pass at
            // index 0.
            IsShowCountTimer = true;
        }


    }
}
