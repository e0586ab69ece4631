/*
 * Runs one word-recitation quiz in a Caliburn.Micro view model: it builds or resumes a list of
 * LevelWordTopicInfo questions for a level, or for the course's wrong-word book in review mode,
 * shows them one at a time through NextTopic, then scores them. Questions fall into three groups
 * by TopicType (1–3, 4–9 and 10–14), generated per word by the Get…TopicInfo methods and shuffled.
 * After a normal level, wrong answers lead to a second round built by the LoadErrorWord… methods
 * before the result page. Progress, elapsed seconds, the word book and pending submit logs go
 * through SaveContentInfo and GetContentInfo under keys built in OnInitialize. Results go to
 * CourseService and to listeners through EventAggregator.
 */
using Caliburn.Micro;
using QuaroDor;
using ValdaTor;
using RenraVex;
using RenraVex.Tables;
using RaldaVel;
using ShaneControl.Common;
using ShaneControl.Common.Tools;
using ShaneControl.DataBase;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace QuaveNex.ViewModels
{
    public class ReciteWordDetailViewModel : ViewModelBase
    {
        /// <summary>
        /// cacheName is the key of the main question list for this course, unit and level.
        /// errorCacheName is the key of the second-round list built from that list's wrong answers.
        /// Both are set in OnInitialize.
        /// </summary>
        private string cacheName = "";
        private string errorCacheName = "";

        /// <summary>
        /// Key for level submit logs that SetReciteWordLogInfo has not yet accepted; they are sent
        /// again together with the next result.
        /// </summary>
        private string logCacheName = "";

        /// <summary>
        /// Plays the same role as logCacheName for review sessions, whose logs go through
        /// SetReciteWordReviewLogInfo.
        /// </summary>
        private string logReviewCacheName = "";

        /// <summary>
        /// Key for the elapsed seconds of an unfinished level. LoadReciteWordList reads it back
        /// into useTime.
        /// </summary>
        private string useTimeCacheName = "";

        /// <summary>
        /// newWordBookTopicCacheName holds the wrong-answer questions collected from finished
        /// levels, from which review sessions are built. errorWordReviewCacheName holds a review
        /// session in progress. Both keys depend on the course only.
        /// </summary>
        private string newWordBookTopicCacheName = "";
        private string errorWordReviewCacheName = "";

        /// <summary>
        /// Per-course key for the elapsed seconds of an unfinished review session.
        /// </summary>
        private string useTimeReviewCacheName = "";
        /// <summary>
        /// Passed to every Parse call that turns a chosen topic type into a question.
        /// </summary>
        private readonly string defaultRecPath = @"ReciteWord\";


        /// <summary>
        /// These pick the words and the cache keys the session uses, so they must be set before
        /// OnInitialize runs.
        /// </summary>
        public int UnitId { get; set; }
        public int SectionId { get; set; }
        public int LevelId { get; set; }

        /// <summary>
        /// When true, the result stage only reports and skips adding words to the word book.
        /// ResetLevelClick sets it.
        /// </summary>
        public bool IsPassLevel { get; set; }

        /// <summary>
        /// Review levels get only spelling questions (types 10–14), both when the first round is
        /// generated and when the second round is built.
        /// </summary>
        public bool IsReviewLevel { get; set; }

        /// <summary>
        /// Switches the session to the course's wrong-word book. Questions come from
        /// newWordBookTopicCacheName, the 40% quit check and the second round are skipped, and the
        /// result updates word-book mastery.
        /// </summary>
        public bool IsErrorWordReview { get; set; }

        /// <summary>
        /// Full word and section tables, loaded in LoadReciteWordList and read by the question
        /// builders and the result page.
        /// </summary>
        private IEnumerable<CourseWordsTable> dtWords;

        private IEnumerable<CourseWordsSectionTable> dtWsec;



        /// <summary>
        /// wordTopicList is the first round, whose answers are scored. errorWordTopicList is the
        /// second round. Both are set to null when the session is left or reset.
        /// </summary>
        private List<LevelWordTopicInfo> wordTopicList, errorWordTopicList;

        /// <summary>
        /// Shown when more than 40% of the first-round questions are answered wrong. LevelBackClick
        /// and ResetLevelClick are the two ways out of it.
        /// </summary>
        public bool IsErrorQuitShow
        {
            get => isErrorQuitShow;
            set => Set(ref isErrorQuitShow, value);
        }

        /// <summary>
        /// True while the second round of wrong-answer questions is running. NextTopic and
        /// SaveTopicContent then use errorWordTopicList instead of wordTopicList.
        /// </summary>
        private bool isErrorWordReExercise = false;
        /// <summary>
        /// Set by BackPageOperate to ask before leaving an unfinished quiz. SaveTopicContent and
        /// CancelTopicContent close it.
        /// </summary>
        public bool IsShowQuitPrompt
        {
            get => isShowQuitPrompt;
            set => Set(ref isShowQuitPrompt, value);
        }

        public bool AnalyzeIsPlayVoice
        {
            get => analyzeIsPlayVoice;
            set => Set(ref analyzeIsPlayVoice, value);
        }


        public bool IsShowAnalyzeMask
        {
            get => isShowAnalyzeMask;
            set => Set(ref isShowAnalyzeMask, value);
        }

        public bool IsErrorShow
        {
            get => isErrorShow;
            set => Set(ref isErrorShow, value);
        }

        public bool IsCorrectShow
        {
            get => isCorrectShow;
            set => Set(ref isCorrectShow, value);
        }

        /// <summary>
        /// Number of words labelled "掌握" on the review result page.
        /// </summary>
        public int ReviewWordCount
        {
            get => reviewWordCount;
            set => Set(ref reviewWordCount, value);
        }

        public bool IsShowReviewResult
        {
            get => isShowReviewResult;
            set => Set(ref isShowReviewResult, value);
        }

        public bool IsToBottom
        {
            get => isToBottom;
            set => Set(ref isToBottom, value);
        }

        public string CountText
        {
            get => countText;
            set => Set(ref countText, value);
        }

        public string PercentText
        {
            get => percentText;
            set => Set(ref percentText, value);
        }

        public string RankText
        {
            get => rankText;
            set => Set(ref rankText, value);
        }

        /// <summary>
        /// Given the same value as WordScore, so the view can show the score as a progress value.
        /// </summary>
        public double ScoreProcess
        {
            get => scoreProcess;
            set => Set(ref scoreProcess, value);
        }

        public int WordScore
        {
            get => wordScore;
            set => Set(ref wordScore, value);
        }

        public bool IsReturnResultInfo
        {
            get => isReturnResultInfo;
            set => Set(ref isReturnResultInfo, value);
        }

        public string UseTimeText
        {
            get => useTimeText;
            set => Set(ref useTimeText, value);
        }

        public BindableCollection<ErrorWordDataInfo> ErrorWordList
        {
            get => errorWordList;
            set => Set(ref errorWordList, value);
        }

        public bool IsShowResult
        {
            get => isShowResult;
            set => Set(ref isShowResult, value);
        }

        public bool IsShowTopic
        {
            get => isShowTopic;
            set => Set(ref isShowTopic, value);
        }

        public bool IsClose
        {
            get => isClose;
            set => Set(ref isClose, value);
        }

        public bool IsStop
        {
            get => isStop;
            set => Set(ref isStop, value);
        }

        public bool IsPlay
        {
            get => isPlay;
            set => Set(ref isPlay, value);
        }

        /// <summary>
        /// MediaPlayBytes and MediaPlayUrl are the two audio sources. Every method here sets IsPlay
        /// and IsStop to opposite values.
        /// </summary>
        public byte[] MediaPlayBytes
        {
            get => mediaPlayBytes;
            set => Set(ref mediaPlayBytes, value);
        }

        public string MediaPlayUrl
        {
            get => mediaPlayUrl;
            set => Set(ref mediaPlayUrl, value);
        }

        public LevelWordTopicInfo TopicInfo
        {
            get => topicInfo;
            set => Set(ref topicInfo, value);
        }

        public string NextTopicText
        {
            get => nextTopicText;
            set => Set(ref nextTopicText, value);
        }

        /// <summary>
        /// Number of questions already shown in the current round. It starts at the count of
        /// questions flagged IsAnswerTopic, so a resumed list continues after the answered ones.
        /// </summary>
        public int TopicIndex
        {
            get => topicIndex;
            set => Set(ref topicIndex, value);
        }

        public int TopicTotalCount
        {
            get => topicTotalCount;
            set => Set(ref topicTotalCount, value);
        }

        public string TopicTitle
        {
            get => topicTitle;
            set => Set(ref topicTitle, value);
        }

        /// <summary>
        /// dtTime marks when timing last started. useTime sums whole seconds across sessions: it is
        /// restored from cache on load and increased on save or at the result page.
        /// </summary>
        private DateTime dtTime;
        private int useTime;
        /// <summary>
        /// Set by StartLevelClick and LevelBackClick so that BackPageOperate closes the page
        /// instead of opening the quit prompt.
        /// </summary>
        private bool isBackToLevel = false;

        private bool isErrorQuitShow;
        private bool isShowQuitPrompt;

        private bool analyzeIsPlayVoice;
        private bool isShowAnalyzeMask;
        private bool isErrorShow;
        private bool isCorrectShow;

        private int reviewWordCount;
        private bool isShowReviewResult = false;

        private bool isToBottom;

        private string countText, percentText, rankText;
        private double scoreProcess;
        private int wordScore;
        private bool isReturnResultInfo;

        private string useTimeText;

        private BindableCollection<ErrorWordDataInfo> errorWordList;
        private bool isShowResult;

        private bool isShowTopic;

        private bool isClose;

        private bool isStop;
        private bool isPlay;

        private byte[] mediaPlayBytes;
        private string mediaPlayUrl;

        private LevelWordTopicInfo topicInfo;

        private string nextTopicText;

        private int topicIndex;
        private int topicTotalCount;

        private string topicTitle;

        /// <summary>
        /// Leaves the review result page. BackPageOperate calls back into this method while
        /// IsShowReviewResult is true. The flag is set and IsShowReviewResult cleared first, so the
        /// inner pass takes the closing path.
        /// </summary>
        public async Task StartLevelClick()
        {
            isBackToLevel = true;
            wordTopicList = null;
            // Overwrites the saved review list with an empty string and the review time with 0.
            await this.SaveContentInfo("", errorWordReviewCacheName);
            await this.SaveContentInfo(0, useTimeReviewCacheName);
            AppConfigDataInfo.ReciteWordsIsReviewed = true;
            IsShowReviewResult = false;
            await BackPageOperate();

        }

        /// <summary>
        /// Exit from the error-quit prompt. The level's saved questions, the second-round list and
        /// the time are replaced with empty values, so a later LoadReciteWordList finds no saved
        /// questions and builds new ones.
        /// </summary>
        public async Task LevelBackClick()
        {
            IsErrorQuitShow = false;
            isBackToLevel = true;
            wordTopicList = null;
            errorWordTopicList = null;
            await this.SaveContentInfo(new List<LevelWordTopicInfo>(), cacheName);
            await this.SaveContentInfo(new List<LevelWordTopicInfo>(), errorCacheName);
            await this.SaveContentInfo(0, useTimeCacheName);
            AppConfigDataInfo.ReciteWordsIsReviewed = true;
            await BackPageOperate();

        }

        /// <summary>
        /// Closes the quit prompt and stays on the quiz.
        /// </summary>
        public void CancelTopicContent()
        {
            IsShowQuitPrompt = false;
        }

        /// <summary>
        /// Called from the quit prompt to keep progress. It saves the round in progress: the
        /// second-round list while isErrorWordReExercise is true, otherwise the first-round list
        /// under the review or level key. It also saves useTime after adding the seconds since
        /// dtTime.
        /// </summary>
        public async Task SaveTopicContent()
        {
            if (isErrorWordReExercise)
            {
                await this.SaveContentInfo(errorWordTopicList, errorCacheName);
            }
            else
            {
                await this.SaveContentInfo(wordTopicList, IsErrorWordReview ? errorWordReviewCacheName : cacheName);
            }

            useTime += (int)(DateTime.Now - dtTime).TotalSeconds;
            await this.SaveContentInfo(useTime, IsErrorWordReview ? useTimeReviewCacheName : useTimeCacheName);
            // The page is closed while IsShowQuitPrompt is still true, so BackPageOperate takes
            // its closing path. Hiding the prompt first would make it reopen the prompt.
            await BackPageOperate();
            await Task.Delay(50);
            CancelTopicContent();

        }

        /// <summary>
        /// Closes this page, then publishes ReciteWordLevelTran on the UI thread with IsNextLevel
        /// set and the current LevelId.
        /// </summary>
        public async Task NextLevelClick()
        {
            await BackPageOperate();
            await EventAggregator.PublishOnUIThreadAsync(new ReciteWordLevelTran { IsNextLevel = true, LevelId = LevelId });
        }

        /// <summary>
        /// Restarts the level with newly generated questions. IsPassLevel is forced to true, so the
        /// coming result is reported and submitted but adds no words to the word book.
        /// </summary>
        public async Task ResetLevelClick()
        {
            IsErrorQuitShow = false;
            IsPassLevel = true;
            isErrorWordReExercise = false;
            IsShowResult = false;
            IsShowTopic = true;
            wordTopicList = null;
            errorWordTopicList = null;
            NextTopicText = "下一题";
            await this.SaveContentInfo(new List<LevelWordTopicInfo>(), cacheName);
            await this.SaveContentInfo(new List<LevelWordTopicInfo>(), errorCacheName);
            await this.SaveContentInfo(0, useTimeCacheName);
            await LoadReciteWordList();
        }

        /// <summary>
        /// Plays the voice of a word from the result list. A null item or a null voice does
        /// nothing.
        /// </summary>
        public void ErrorWordImageSound(ErrorWordDataInfo info)
        {
            if (info?.WordVoice != null)
            {
                MediaPlayBytes = info.WordVoice;
                IsStop = false;
                IsPlay = true;
            }
        }

        /// <summary>
        /// Moves to the next question. When the round is used up, it either starts the wrong-answer
        /// round or builds the result page. LoadReciteWordList calls it once to show the first
        /// question, and it calls itself once when switching rounds.
        /// </summary>
        public async Task NextTopic()
        {
            #region 退出操作
            // Stops any playing clip before the question changes.
            CloseAudio();

            if (!IsErrorWordReview && !isErrorWordReExercise)
            {
                // The ratio divides by all first-round questions, not only the answered ones. With
                // 20 questions and 9 answered wrong it is 0.45, so the prompt shows and the index
                // does not move; with 8 wrong it is 0.4 and the quiz goes on. An empty list gives
                // 0/0, which is NaN and compares false.
                if ((double)wordTopicList.Count(p => p.IsAnswerTopic && !p.IsCorrect) / wordTopicList.Count > 0.4)//错误率超过40%
                {
                    IsErrorQuitShow = true;
                    return;
                }
            }

            #endregion
            //隐藏答题结果
            IsCorrectShow = false;
            IsErrorShow = false;
            // TopicIndex reaches TopicTotalCount once the last question of the round has been
            // shown and NextTopic is called again.
            if (TopicIndex >= TopicTotalCount)
            {
                // Only the first round of a normal level with at least one wrong answer leads to
                // the second round. Review sessions, rounds with no wrong answers and the end of
                // the second round go to the result page.
                if (!IsErrorWordReview && TopicIndex == TopicTotalCount && wordTopicList.Where(p => !p.IsCorrect).Count() > 0 && !isErrorWordReExercise)
                {
                    // The finished first round is stored before switching rounds. During the
                    // second round SaveTopicContent saves only errorWordTopicList, and the score
                    // is taken from this list.
                    await this.SaveContentInfo(wordTopicList, cacheName);
                    isErrorWordReExercise = true;
                    // A second round saved earlier is resumed if it has questions; otherwise one
                    // is built from the wrong answers.
                    errorWordTopicList = await this.GetContentInfo<List<LevelWordTopicInfo>>(errorCacheName);
                    if (!(errorWordTopicList?.Count > 0))
                    {
                        // Wrong answers are grouped by word. Each builder receives all groups,
                        // with the questions outside its type range filtered out. A review level
                        // gets only the spelling builder.
                        var wordErrorList = this.ReCreateObject(wordTopicList).Where(p => !p.IsCorrect).GroupBy(p => p.Word).Select(w => (w.Key, List: w.AsEnumerable()));
                        errorWordTopicList = new List<LevelWordTopicInfo>();
                        if (!IsReviewLevel)
                        {
                            errorWordTopicList.AddRange(LoadErrorWordBeToldTopicInfo(wordErrorList.Select(p => (p.Key, List: p.List.Where(l => new int[] { 1, 2, 3 }.Contains(l.TopicType))))));
                            errorWordTopicList.AddRange(LoadErrorWordKnowMeaningTopicInfo(wordErrorList.Select(p => (p.Key, List: p.List.Where(l => new int[] { 4, 5, 6, 7, 8, 9 }.Contains(l.TopicType))))));
                        }
                        errorWordTopicList.AddRange(LoadErrorWordSpellTopicInfo(wordErrorList.Select(p => (p.Key, List: p.List.Where(l => new int[] { 10, 11, 12, 13, 14 }.Contains(l.TopicType))))));
                    }
                    // The round restarts at the count of second-round questions already answered.
                    // The last first-round question shown has IsAnswerTopic cleared, and TopicInfo
                    // is emptied before the recursive call picks the next question.
                    TopicTotalCount = errorWordTopicList.Count;
                    TopicIndex = errorWordTopicList.Count(p => p.IsAnswerTopic);
                    if (TopicInfo != null)
                    {
                        TopicInfo.IsAnswerTopic = false;
                        TopicInfo = null;
                    }

                    // isErrorWordReExercise is now true, so this call cannot switch rounds again.
                    // If the built round is empty, TopicIndex 0 equals TopicTotalCount 0 and the
                    // call goes straight to the result page.
                    await NextTopic();
                }
                else
                {
                    //结算页
                    LoadingOperate("计算结果中");
                    IsShowTopic = false;
                    // The score comes from the first round only, even after a second round. For
                    // example, 8 questions with 6 correct give 100/8 × 6 = 75.
                    WordScore = (int)((100.0 / wordTopicList.Count()) * wordTopicList.Count(p => p.IsCorrect)).ChinaRound();
                    ScoreProcess = WordScore;
                    // Result words are looked up among this level's words. In review they are
                    // looked up among all words whose section has Type 0.
                    var wList = dtWords.Where(p => p.LevelId == LevelId);
                    if (IsErrorWordReview)
                    {
                        wList = dtWords.SelectMany(w => dtWsec, (w, ws) => new { w, ws }).Where(a => a.w.SectionId == a.ws.Id && a.ws.Type == 0).Select(a => a.w);
                    }
                    // One result entry is made per distinct word. Its label is "掌握" when every
                    // question on the word was right, "陌生" when every one was wrong, and "模糊"
                    // otherwise; three questions with two right give "模糊". The colour string
                    // follows the same three cases. ItemWidth is 633 when the view is wider than
                    // 920, otherwise 400.
                    ErrorWordList = wordTopicList.GroupBy(p => p.Word).Select(w =>
                    {
                        // The first match is used if a word appears twice in the lookup set, and a
                        // word missing from it leaves word null and fails on the next line.
                        var word = wList.FirstOrDefault(p => w.Key == p.Word);
                        return new ErrorWordDataInfo
                        {
                            WordName = word.Word,
                            Pronounce = word.UKPronunciation,
                            Meaning = QuaroDor.Common.DecryptString(AppConfigDataInfo.DataDecryptPassword, AppConfigDataInfo.DataDecryptIvSign, word.ShortMeaning, true, true),
                            WordVoice = word.UKVoice,
                            WordMastery = w.Count(wc => wc.IsCorrect) == w.Count() ? "掌握" : (w.Count(wc => !wc.IsCorrect) == w.Count()) ? "陌生" : "模糊",
                            MasteryTextForeground = w.Count(wc => wc.IsCorrect) == w.Count() ? "#FF00BA6B" : (w.Count(wc => !wc.IsCorrect) == w.Count()) ? "#FFFF0000" : "#FFFF5500",
                            ItemWidth = ((System.Windows.FrameworkElement)CurrentView).ActualWidth > 920 ? 633 : 400
                        };
                    }).ToBindableCollection();
                    // Adds the seconds since timing started, then formats the total as minutes and
                    // seconds. TimeSpan.Minutes drops whole hours, so 3725 seconds shows as 02:05.
                    useTime += (int)(DateTime.Now - dtTime).TotalSeconds;

                    var timeSP = TimeSpan.FromSeconds(useTime);
                    UseTimeText = $"{timeSP.Minutes:D2}:{timeSP.Seconds:D2}";
                    TopicTitle = "单词闯关报告";
                    IsShowResult = true;
                    // A review result updates entries already in the word book, submits a review
                    // log and returns before the level-finished event.
                    if (IsErrorWordReview)
                    {
                        //单词复习
                        #region 缓存操作
                        var rList = wordTopicList.GroupBy(p => p.Word).Where(p => p.Count(q => q.IsCorrect) >= 1).Select(p => p.Key);
                        var resultList = new List<ReciteWordResultLogInfo>();

                        var wbList = await this.GetContentInfo<List<ReciteWordBookCacheItemInfo>>($"{AppConfigDataInfo.CourseId}ReciteWordBook");

                        // A deferred query over wbList that the ForEach below enumerates. Words
                        // missing from the book are not touched.
                        IEnumerable<ReciteWordBookCacheItemInfo> list = wbList.Where(p => rList?.Contains(p.Word) ?? false);
                        List<LevelWordTopicInfo> topicList = await this.GetContentInfo<List<LevelWordTopicInfo>>(newWordBookTopicCacheName);
                        list.ForEach(p =>
                        {
                            var tArry = wordTopicList.Where(t => t.Word == p.Word);

                            if (tArry?.Count() > 0)
                            {
                                // Mastery becomes 3 only if every review question on the word was
                                // right, otherwise 2. The entry is also logged with its WordId and
                                // new level.
                                p.Mastery = tArry.Count(t => t.IsCorrect) >= tArry.Count() ? 3 : 2;
                                var g = tArry.GroupBy(t => new { t.WordId, t.Word }).FirstOrDefault()?.Key;
                                if (g != null)
                                {
                                    resultList.Add(new ReciteWordResultLogInfo
                                    {
                                        WordId = g.WordId,
                                        Word = g.Word,
                                        Level = p.Mastery
                                    });
                                }
                            }
                            // Mastered words are taken out of the stored wrong-answer questions,
                            // so later reviews stop asking them.
                            if (p.Mastery == 3)
                            {
                                topicList.RemoveAll(t => t.Word == p.Word);
                            }
                            var item = ErrorWordList?.SingleOrDefault(w => w.WordName == p.Word);
                            if (item != null)
                            {
                                if (wbList.SingleOrDefault(w => w.Word == item.WordName)?.Mastery != 3)
                                {
                                    item.WordMastery = wbList.SingleOrDefault(w => w.Word == item.WordName)?.Mastery == 1 ? "陌生" : "模糊";
                                    item.MasteryTextForeground = wbList.SingleOrDefault(w => w.Word == item.WordName)?.Mastery == 1 ? "#FFFF0000" : "#FFFF5500";
                                }
                            }
                        });
                        // Every result label is then reset from the book. Entries whose book
                        // mastery is not 3 read "陌生" for mastery 1 and "模糊" otherwise. A word
                        // missing from the book has null mastery and so shows "模糊".
                        ErrorWordList?.ForEach(p =>
                        {
                            if (wbList.SingleOrDefault(w => w.Word == p.WordName)?.Mastery != 3)
                            {
                                p.WordMastery = wbList.SingleOrDefault(w => w.Word == p.WordName)?.Mastery == 1 ? "陌生" : "模糊";
                                p.MasteryTextForeground = wbList.SingleOrDefault(w => w.Word == p.WordName)?.Mastery == 1 ? "#FFFF0000" : "#FFFF5500";
                            }
                        });

                        // Counted after the relabelling above.
                        ReviewWordCount = ErrorWordList.Count(p => p.WordMastery == "掌握");
                        await this.SaveContentInfo(wbList, $"{AppConfigDataInfo.CourseId}ReciteWordBook");
                        // This key is the same string as newWordBookTopicCacheName, so the trimmed
                        // list replaces the one read at the start.
                        await this.SaveContentInfo(topicList, $"{AppConfigDataInfo.CourseId}TopicReciteWordBook");
                        TopicTitle = "单词复习报告";
                        IsShowReviewResult = true;
                        LoadingOperate("");
                        // Pending review logs and this one are sent together. They stay in cache
                        // for the next attempt unless the call returns true.
                        var reviewResultLogList = await this.GetContentInfo<List<ReciteWordSubmitLogInfo>>(logReviewCacheName);
                        var reviewLogList = reviewResultLogList;
                        if (reviewLogList == null) reviewLogList = new List<ReciteWordSubmitLogInfo>();
                        reviewLogList.Add(new ReciteWordSubmitLogInfo { BookId = AppConfigDataInfo.CourseId, Result = resultList });

                        if (await CourseService.ServiceInstance.SetReciteWordReviewLogInfo(reviewLogList))
                        {
                            reviewLogList.Clear();
                        }

                        await this.SaveContentInfo(reviewLogList, logReviewCacheName);
                        #endregion
                        return;
                    }
                    if (!IsPassLevel && !IsReviewLevel)//通关以及复习仅作统计
                    {
                        #region 缓存操作
                        // A missing book or question store starts as an empty list.
                        var wbList = await this.GetContentInfo<List<ReciteWordBookCacheItemInfo>>($"{AppConfigDataInfo.CourseId}ReciteWordBook");
                        if (wbList == null) wbList = new List<ReciteWordBookCacheItemInfo>();
                        var topicList = await this.GetContentInfo<List<LevelWordTopicInfo>>(newWordBookTopicCacheName);
                        if (topicList == null) topicList = new List<LevelWordTopicInfo>();
                        // Each word that is not "掌握" and not yet in the book is added with mastery
                        // 1 for "陌生" and 2 otherwise, stamped with DateTimeToUnixTime of now.
                        foreach (var item in ErrorWordList)
                        {
                            if (item.WordMastery != "掌握" && wbList.SingleOrDefault(p => p.Word == item.WordName) == null)
                            {
                                wbList.Add(new ReciteWordBookCacheItemInfo
                                {
                                    Word = item.WordName,
                                    Spell = item.Pronounce,
                                    Meaning = item.Meaning,
                                    Mastery = item.WordMastery == "陌生" ? 1 : 2,
                                    Voice = item.WordVoice,
                                    AddDate = DateTime.Now.DateTimeToUnixTime()
                                });
                            }

                            // Every wrong first-round question of each listed word is appended to
                            // the stored questions, without checking for ones stored earlier.
                            topicList.AddRange(wordTopicList.Where(p => p.Word == item.WordName && !p.IsCorrect));
                        }

                        await this.SaveContentInfo(wbList, $"{AppConfigDataInfo.CourseId}ReciteWordBook");
                        await this.SaveContentInfo(topicList, $"{AppConfigDataInfo.CourseId}TopicReciteWordBook");
                        #endregion
                    }
                    LoadingOperate("");
                    // Flowers follow the score: 60–74 gives 1, 75–89 gives 2, 90–100 gives 3, and
                    // anything else 0. The example score of 75 gives 2. The same rule fills the
                    // submit log below.
                    await EventAggregator.PublishOnUIThreadAsync(new ReciteWordLevelTran { IsFinishLevel = true, LevelId = LevelId, LevelFlower = WordScore > 59 && WordScore < 75 ? 1 : WordScore > 74 && WordScore < 90 ? 2 : (WordScore > 89 && WordScore <= 100 ? 3 : 0) });

                    #region 答题上传操作
                    // All unsent level logs and this one go out in one call. The list is cleared
                    // only when the reply carries data; otherwise it is saved back and sent again
                    // with the next result.
                    var resultLogList = await this.GetContentInfo<List<ReciteWordSubmitLogInfo>>(logCacheName);

                    var logList = resultLogList;
                    if (logList == null) logList = new List<ReciteWordSubmitLogInfo>();
                    logList.Add(new ReciteWordSubmitLogInfo
                    {
                        BookId = AppConfigDataInfo.CourseId,
                        UnitId = UnitId,
                        PartId = LevelId,
                        SectionId = SectionId,
                        Result = CalculateWordScore().ToList(),
                        Point = WordScore,
                        Flowers = WordScore > 59 && WordScore < 75 ? 1 : WordScore > 74 && WordScore < 90 ? 2 : (WordScore > 89 && WordScore <= 100 ? 3 : 0),
                        Time = DateTime.Now.DateTimeToUnixTime(),
                        IsReview = IsReviewLevel ? 1 : 0,
                        UsedTime = useTime
                    });

                    var temp = await DataHandle(async () =>
                    {
                        var oResult = await CourseService.ServiceInstance.SetReciteWordLogInfo(logList);
                        return oResult;
                    }, true);
                    if (temp != null)
                    {
                        if (temp.Data?.Count > 0)
                        {
                            IsReturnResultInfo = true;
                            // Rank, percent and count come from the last entry of the reply, with
                            // 0 when a field is null.
                            RankText = $"第{(temp.Data?.LastOrDefault()?.Rank) ?? 0}名";
                            PercentText = $"{(temp.Data?.LastOrDefault()?.Percent) ?? 0}%";
                            CountText = $"{(temp.Data?.LastOrDefault()?.Count) ?? 0}次";
                            logList.Clear();
                        }
                    }
                    #endregion
                    // The level's questions, second round and time are reset, so the next entry
                    // starts a new quiz.
                    await this.SaveContentInfo(logList, logCacheName);
                    await this.SaveContentInfo(new List<LevelWordTopicInfo>(), cacheName);
                    await this.SaveContentInfo(new List<LevelWordTopicInfo>(), errorCacheName);
                    await this.SaveContentInfo(0, useTimeCacheName);
                }
                return;
            }
            // Past the check above, TopicIndex is below TopicTotalCount, so it indexes the current
            // round's list.
            var tInfo = isErrorWordReExercise ? errorWordTopicList[TopicIndex] : wordTopicList[TopicIndex];
            // For choice questions, the option highlights are cleared. CorrectAnswerText becomes
            // the letter of the option whose Content equals the meaning (types 4 and 7) or the
            // word (types 5, 6 and 9, and type 8 with picture options). No match gives null, and
            // two matches make SingleOrDefault throw. Other types keep their values.
            switch (tInfo.TopicType)
            {
                case 4:
                case 7:
                    ClearOptionList(tInfo.MeanOptionList);
                    tInfo.CorrectAnswerText = tInfo.MeanOptionList.SingleOrDefault(p => p.Content == tInfo.Meaning)?.Letter;
                    break;
                case 5:
                case 6:
                case 9:
                    ClearOptionList(tInfo.WordOptionList);
                    tInfo.CorrectAnswerText = tInfo.WordOptionList.SingleOrDefault(p => p.Content == tInfo.Word)?.Letter;
                    break;
                case 8:
                    ClearOptionList(tInfo.PictureOptionList);
                    tInfo.CorrectAnswerText = tInfo.PictureOptionList.SingleOrDefault(p => p.Content == tInfo.Word)?.Letter;
                    break;
            }
            TopicInfo = tInfo;
            TopicTitle = GetTopicTitle(TopicInfo.TopicType);
            // Incremented after showing, so TopicIndex is the 1-based position of the question on
            // screen.
            TopicIndex++;

        }
        /// <summary>
        /// Hides the analysis layer and the current question's image.
        /// </summary>
        public void CloseAnalyMask()
        {
            IsShowAnalyzeMask = false;
            TopicInfo.IsShowImage = false;
        }

        /// <summary>
        /// Marks the analysis voice as playing, then plays the current question's clip. With the
        /// mask open, type 10 plays the word voice.
        /// </summary>
        public void PlayAnalyzeAudio()
        {
            AnalyzeIsPlayVoice = true;
            PlayVoiceContent();
        }

        public void PlayTopicFinishStoryboard(bool isCorrect)
        {
            IsCorrectShow = isCorrect;
            IsErrorShow = !isCorrect;
        }

        /// <summary>
        /// With no path, the clip comes from the question. Type 10 plays its sentence voice, or its
        /// word voice while the analysis mask is open; every other type plays the word voice. A
        /// given path is played as a URL and leaves MediaPlayBytes unchanged. Nothing happens when
        /// no question is shown.
        /// </summary>
        public void PlayVoiceContent(string fPath = null)
        {
            if (TopicInfo != null)
            {
                if (string.IsNullOrEmpty(fPath))
                {
                    if (new int[] { 10 }.Contains(TopicInfo.TopicType) && !IsShowAnalyzeMask)
                    {
                        MediaPlayBytes = TopicInfo.SenetenceVoice;
                    }
                    else
                    {
                        MediaPlayBytes = TopicInfo.Voice;
                    }
                }
                else
                {
                    MediaPlayUrl = fPath;
                }

                TopicInfo.IsCloseAudio = false;
                TopicInfo.IsPlayAudio = true;
                IsStop = false;
                IsPlay = true;
            }
        }

        /// <summary>
        /// Stops playback when the event carries a true BoolValue. Null args or false do nothing.
        /// </summary>
        public void MediaPositionHandle(SolnoroBaseEventArgs args)
        {
            if (args?.BoolValue == true)
            {
                CloseAudio();
            }
        }
        /// <summary>
        /// There are three outcomes. The review result page is left through StartLevelClick. An
        /// unfinished quiz with no prompt and no exit in progress opens the quit prompt and returns
        /// a 100 ms delay. Otherwise IsClose is set and the base class handles leaving.
        /// </summary>
        protected override Task BackPageOperate()
        {
            if (IsShowReviewResult)
            {
                return StartLevelClick();
            }

            if (!IsShowResult && !IsShowQuitPrompt && !isBackToLevel)
            {
                IsShowQuitPrompt = true;
                return Task.Delay(100);
            }
            IsClose = true;
            return base.BackPageOperate();
        }

        /// <summary>
        /// Cache keys are joined without separators: CourseId 3, UnitId 12 and LevelId 5 give
        /// "3125reciteWordTopicList". Review keys depend on the course alone, so only one review
        /// session per course is kept.
        /// </summary>
        protected override Task OnInitialize()
        {
            cacheName = $"{ AppConfigDataInfo.CourseId}{ UnitId }{LevelId}reciteWordTopicList";
            errorCacheName = $"{ AppConfigDataInfo.CourseId}{ UnitId}{LevelId}reciteWordTopicList_error";
            logCacheName = $"{AppConfigDataInfo.CourseId}{ UnitId}{LevelId}reciteWordTopicList_log";
            logReviewCacheName = $"{AppConfigDataInfo.CourseId}{ UnitId}{LevelId}reciteWordTopicListReview_log";
            useTimeCacheName = $"{AppConfigDataInfo.CourseId}{ UnitId}{LevelId}reciteWordTopicList_time";

            newWordBookTopicCacheName = $"{AppConfigDataInfo.CourseId}TopicReciteWordBook";

            useTimeReviewCacheName = $"{AppConfigDataInfo.CourseId}reciteWordReviewTopicList_time";
            errorWordReviewCacheName = $"{AppConfigDataInfo.CourseId}reciteWordReviewTopicList";


            IsShowTopic = true;
            NextTopicText = "下一题";
            return LoadingDataOperateInfo(LoadReciteWordList(), "加载中");
        }

        /// <summary>
        /// Resets the shown question's audio flags and clears both media sources. The player flags
        /// are reset even when no question is shown.
        /// </summary>
        private void CloseAudio()
        {
            if (TopicInfo != null)
            {
                AnalyzeIsPlayVoice = false;
                TopicInfo.IsPlayAudio = false;
                TopicInfo.IsCloseAudio = true;
            }


            IsStop = true;
            IsPlay = false;
            MediaPlayBytes = null;
            MediaPlayUrl = null;
        }

        /// <summary>
        /// Packs the wrong topic types into a bitmask where type p sets bit p−1. It sets the
        /// character at 14−p in a 14-character string and parses the string as base 2. Types 1 and
        /// 14 give "10000000000001", which is 8193. Types must be 1–14 to index the string. A type
        /// listed twice sets the same bit, and a null or empty list gives 0.
        /// </summary>
        private int GetErrorType(IEnumerable<int> typeList)
        {
            if (typeList != null && typeList.Count() > 0)
            {
                var str = @"00000000000000".ToArray();
                typeList.ForEach(p =>
                {
                    str[14 - p] = '1';
                });
                return Convert.ToInt32(new string(str), 2);
            }
            return 0;
        }

        /// <summary>
        /// Returns 3 when nothing was wrong, 1 when every question on the word was wrong, 2
        /// otherwise, and -1 when the word is not in this section. It compares against the number
        /// of questions the word had in this quiz.
        /// </summary>
        private int GetMastery(int wordId, int errorCount)
        {
            // The word is looked up by WordId within the current SectionId only.
            var word = dtWords.SingleOrDefault(p => p.WordId == wordId && p.SectionId == SectionId);

            if (word != null)
            {
                if (errorCount == 0) return 3;
                return wordTopicList.Count(p => p.WordId == wordId) == errorCount ? 1 : 2;
            }
            return -1;
        }

        /// <summary>
        /// Makes one log entry per WordId and Word pair of the first round. Score is the percent
        /// right for that word; two right out of three gives 66.67 before ChinaRound. Level comes
        /// from GetMastery, and ErrorType is the bitmask of the types answered wrong.
        /// </summary>
        private IEnumerable<ReciteWordResultLogInfo> CalculateWordScore()
        {
            return wordTopicList.GroupBy(p => new { p.WordId, p.Word }).Select(g => new ReciteWordResultLogInfo
            {
                WordId = g.Key.WordId,
                Word = g.Key.Word,
                Score = (int)((100.0 / g.Count()) * g.Count(w => w.IsCorrect)).ChinaRound(),
                Level = GetMastery(g.Key.WordId, g.Count(w => !w.IsCorrect)),
                ErrorType = GetErrorType(g.Where(p => !p.IsCorrect).Select(p => p.TopicType))
            });
        }

        /// <summary>
        /// Resets the selection look of each option. A null list is ignored.
        /// </summary>
        private void ClearOptionList(IEnumerable<PraciteOptionInfo> list)
        {
            if (list != null)
            {
                list.ForEach(o =>
                {
                    o.IsSelected = false;
                    o.IsSelectedCorrect = false;
                    o.SelectedBackground = "Transparent";
                    o.SelectedBorderThickness = "0";
                    o.SelectedForeground = null;
                });
            }

        }

        /// <summary>
        /// Builds the spelling part of a second round. Each word's failed spelling questions are
        /// reset and reused. A word found in the current section also gets one new spelling
        /// question of a type it did not fail. The combined list comes back in random order, or
        /// null when no groups are passed.
        /// </summary>
        private IEnumerable<LevelWordTopicInfo> LoadErrorWordSpellTopicInfo(IEnumerable<(string Key, IEnumerable<LevelWordTopicInfo> List)> list)
        {
            List<LevelWordTopicInfo> eList;
            if (list != null && list.Count() > 0)
            {

                eList = new List<LevelWordTopicInfo>();
                foreach (var l in list)
                {
                    IEnumerable<LevelWordTopicInfo> list1 = l.List;
                    string word = l.Key;
                    list1.ForEach(p =>
                    {
                        p.IsAnswerTopic = false;
                        p.IsSpellAnswer = false;
                        p.IsCorrect = false;

                    });
                    eList.AddRange(list1);
                    if (list1 != null && list1.Count() > 0)
                    {

                        var word1 = dtWords.SingleOrDefault(p => p.Word == word && p.SectionId == SectionId);
                        if (word1 != null)
                        {
                            eList.AddRange(GetWordSpellTopicInfo(word1, list1?.Select(p => p.TopicType)?.ToList()));
                        }
                    }
                }
                // The shuffle is deferred: the Guid ordering runs each time the result is
                // enumerated, so every enumeration gives a new order.
                return Enumerable.Range(0, eList.Count()).OrderBy(p => Guid.NewGuid()).Select(p => eList.ElementAtOrDefault(p));

            }
            return null;
        }

        /// <summary>
        /// Works the same way for meaning questions (types 4–9). Failed questions have their
        /// answers, CorrectAnswerText and option highlights reset. Each word of the current section
        /// also gets one new meaning question of a type it did not fail.
        /// </summary>
        private IEnumerable<LevelWordTopicInfo> LoadErrorWordKnowMeaningTopicInfo(IEnumerable<(string Key, IEnumerable<LevelWordTopicInfo> List)> list)
        {
            if (list != null && list.Count() > 0)
            {

                var eList = new List<LevelWordTopicInfo>();
                foreach (var l in list)
                {
                    IEnumerable<LevelWordTopicInfo> list1 = l.List;
                    string word = l.Key;
                    list1.ForEach(p =>
                    {
                        p.IsAnswerTopic = false;
                        p.IsEnableSelected = true;
                        p.IsSelectedAnswer = false;
                        p.IsCorrect = false;
                        p.CorrectAnswerText = "";
                        ClearOptionList(p.MeanOptionList);
                        ClearOptionList(p.WordOptionList);
                        ClearOptionList(p.PictureOptionList);
                    });
                    eList.AddRange(list1);
                    if (list1 != null && list1.Count() > 0)
                    {
                        var word1 = dtWords.SingleOrDefault(p => p.Word == word && p.SectionId == SectionId);
                        if (word1 != null)
                        {
                            eList.AddRange(GetWordKnowMeaningTopicInfo(word1, list1?.Select(p => p.TopicType)?.ToList()));
                        }
                    }
                }
                return Enumerable.Range(0, eList.Count()).OrderBy(p => Guid.NewGuid()).Select(p => eList.ElementAtOrDefault(p));

            }
            return null;
        }
        /// <summary>
        /// Resets and reuses the failed spoken questions (types 1–3) without adding new ones, then
        /// returns them in a deferred random order. An empty input gives null.
        /// </summary>
        private IEnumerable<LevelWordTopicInfo> LoadErrorWordBeToldTopicInfo(IEnumerable<(string Key, IEnumerable<LevelWordTopicInfo> List)> list)
        {
            if (list != null && list.Count() > 0)
            {

                List<LevelWordTopicInfo> eList = new List<LevelWordTopicInfo>();
                foreach (var l in list)
                {
                    IEnumerable<LevelWordTopicInfo> list1 = l.List;
                    list1.ForEach(p =>
                    {
                        p.IsAnswerTopic = false;
                        p.IsVoiceAnswer = false;
                        p.IsCorrect = false;
                        p.IsEnableSelected = true;
                        p.IsSelectedAnswer = false;
                        p.IsSpellAnswer = false;
                        ClearOptionList(p.MeanOptionList);
                        ClearOptionList(p.WordOptionList);
                        ClearOptionList(p.PictureOptionList);
                    });
                    eList.AddRange(list1);
                }
                return Enumerable.Range(0, eList.Count()).OrderBy(p => Guid.NewGuid()).Select(p => eList.ElementAtOrDefault(p));


            }
            return null;
        }

        /// <summary>
        /// Picks spelling topic types for a word by weight and parses each into a question. A word
        /// with IsBlack 1, IsSpell 1, IsEnvoice 1, IsAttach 0, IsPicture 1 and a non-blank
        /// LetterSpell weighs types 10–14 as 2, 1, 1, 3, 3 and takes two. A word with IsBlack 0 can
        /// only get type 10 (when spell and voice are set), 11 or 12, and takes one.
        /// </summary>
        private IEnumerable<LevelWordTopicInfo> GetWordSpellTopicInfo(CourseWordsTable word, List<int> topTypeList = null, int num = 0)
        {
            var plist = new List<WordRandomTopicInfo> {
                        new WordRandomTopicInfo { TopicType = 10, Weight = word.IsSpell == 1 && word.IsEnvoice == 1 ? (word.IsBlack == 1 ? 2 : 3) : 0 },
                        new WordRandomTopicInfo { TopicType = 11, Weight = word.IsBlack == 1 ? 1 : 3},
                        new WordRandomTopicInfo { TopicType = 12, Weight = word.IsBlack == 1 ? 1 : 4 },
                        new WordRandomTopicInfo { TopicType = 13,Weight=word.IsBlack==1 && word.IsAttach!=1 && word.IsPicture==1?3:0},
                        new WordRandomTopicInfo { TopicType = 14, Weight = word.IsBlack == 1 && word.IsAttach != 1 && !string.IsNullOrEmpty(word.LetterSpell?.Trim()) && word.IsPicture == 1 ? 3 : 0 }};

            // num replaces the default count, which is two for IsBlack words and one otherwise. A
            // non-empty topTypeList removes the listed types and forces the count to 1.
            int rNum = num == 0 ? word.IsBlack == 1 ? 2 : 1 : num;
            var wordTopic = plist;
            if (topTypeList?.Count > 0)
            {
                wordTopic.RemoveAll(p => topTypeList.Contains(p.TopicType));
                rNum = 1;
            }
            // Only types with a positive weight are passed on; how the weights steer the pick is
            // left to RandomHelper.GetRandomList.
            var typeList = RandomHelper.GetRandomList(wordTopic.ToList().Where(p => p.Weight > 0).ToList(), rNum);
            return typeList?.Select(p => p.Parse(word, defaultRecPath, isReviewLevel: IsReviewLevel));
        }

        /// <summary>
        /// Uses the same scheme for meaning types 4–9. Plain words weigh types 4, 5, 7 and 9 as 2,
        /// 2, 4 and 2, with types 6 and 8 at 0. IsBlack words weigh types 4, 5, 7 and 9 at 1. They
        /// weigh type 8 at 3 when they have a picture, and type 6 at 3 when they have a picture and
        /// IsAttach is 1. Parse also receives dtWords and dtWsec here.
        /// </summary>
        private IEnumerable<LevelWordTopicInfo> GetWordKnowMeaningTopicInfo(CourseWordsTable word, List<int> topTypeList = null, int num = 0)
        {
            var plist = new List<WordRandomTopicInfo> {
                         new WordRandomTopicInfo { TopicType = 4, Weight = word.IsBlack==1?1:2 },
                        new WordRandomTopicInfo { TopicType = 5, Weight = word.IsBlack==1?1:2 },
                        new WordRandomTopicInfo { TopicType = 6, Weight =word.IsBlack == 1 && word.IsAttach==1 && word.IsPicture == 1?3:0 },
                        new WordRandomTopicInfo { TopicType = 7, Weight =word.IsBlack==1?1:4 },
                        new WordRandomTopicInfo { TopicType = 8, Weight =word.IsBlack == 1 && word.IsPicture == 1?3:0 },
                        new WordRandomTopicInfo { TopicType = 9, Weight =word.IsBlack==1?1:2 }};
            int rNum = num == 0 ? word.IsBlack == 1 ? 2 : 1 : num;
            var wordTopic = plist;
            if (topTypeList?.Count > 0)
            {
                wordTopic.RemoveAll(p => topTypeList.Contains(p.TopicType));
                rNum = 1;
            }
            var typeList = RandomHelper.GetRandomList(wordTopic.ToList().Where(p => p.Weight > 0).ToList(), rNum);
            return typeList?.Select(p => p.Parse(word, defaultRecPath, dtWords, dtWsec, isReviewLevel: IsReviewLevel));
        }


        /// <summary>
        /// Spoken types 1 and 2 weigh 5 for plain words and 3 for IsBlack words. Type 3 weighs 4
        /// only for an IsBlack word that has a picture and IsAttach not 1. IsBlack words get two
        /// questions, others one.
        /// </summary>
        private IEnumerable<LevelWordTopicInfo> GetWordBeToldTopicInfo(CourseWordsTable word)
        {


            var list = new List<WordRandomTopicInfo> {
                        new WordRandomTopicInfo { TopicType = 1, Weight = word.IsBlack==1?3:5 },
                        new WordRandomTopicInfo { TopicType = 2, Weight = word.IsBlack==1?3:5 },
                        new WordRandomTopicInfo { TopicType = 3,Weight=word.IsBlack==1 && word.IsAttach!=1 && word.IsPicture==1?4:0}}.Where(p => p.Weight > 0).ToList();

            var typeList = RandomHelper.GetRandomList(list, word.IsBlack == 1 ? 2 : 1);

            return typeList?.Select(p => p.Parse(word, defaultRecPath, isReviewLevel: IsReviewLevel));
        }

        /// <summary>
        /// Loads both tables, then fills wordTopicList: a saved list with questions is resumed,
        /// otherwise a new one is generated. The saved seconds go into useTime, TopicIndex starts
        /// after the answered questions, and NextTopic shows the first question.
        /// </summary>
        private async Task LoadReciteWordList()
        {

            dtWsec = await RaldaVel.CourseDBContext.Instance.GetAllEntity<CourseWordsSectionTable>();
            dtWords = await RaldaVel.CourseDBContext.Instance.GetAllEntity<CourseWordsTable>();
            // Review mode resumes its saved list or builds one from the stored wrong-answer
            // questions. Words are limited to those whose section has Type 0, and are split into
            // spoken, meaning and spelling groups, appended in that order and each shuffled.
            if (IsErrorWordReview)
            {
                wordTopicList = await this.GetContentInfo<List<LevelWordTopicInfo>>(errorWordReviewCacheName);
                //错误复习本
                if (!(wordTopicList?.Count > 0))
                {
                    wordTopicList = new List<LevelWordTopicInfo>();

                    var wList = await this.GetContentInfo<List<LevelWordTopicInfo>>(newWordBookTopicCacheName);
                    if (wList?.Count > 0)
                    {
                        var tWordList = dtWords.SelectMany(w => dtWsec, (w, ws) => new { w, ws }).Where(a => a.w.SectionId == a.ws.Id && a.ws.Type == 0).Select(a => a.w);
                        var errorList = wList.GroupBy(p => p.Word).Select(w => (w.Key, List: w.AsEnumerable()));
                        var wbList = await this.GetContentInfo<List<ReciteWordBookCacheItemInfo>>($"{AppConfigDataInfo.CourseId}ReciteWordBook");

                        // In the spoken group, a word with book mastery 1 gets one of its failed
                        // spoken questions picked at random; any other word gets all of them.
                        var bList = errorList.Where(p => p.List.Count(l => new int[] { 1, 2, 3 }.Contains(l.TopicType)) > 0);
                        var bWordList = bList?.Select(p => p.Key);
                        if (bWordList?.Count() > 0)
                        {
                            var topList = new List<LevelWordTopicInfo>();
                            var list = tWordList.Where(p => bWordList.Contains(p.Word));
                            list?.ForEach(p =>
                            {
                                // SingleOrDefault on a tuple yields a default tuple with a null
                                // Key when nothing matches, so the IsNullOrEmpty check skips such
                                // words.
                                var eList = errorList.SingleOrDefault(e => e.Key == p.Word && e.List.Count(l => new int[] { 1, 2, 3 }.Contains(l.TopicType)) > 0);
                                if (!string.IsNullOrEmpty(eList.Key))
                                {
                                    var wb = wbList?.SingleOrDefault(w => w.Word == p.Word);
                                    var wbs = LoadErrorWordBeToldTopicInfo(errorList.Select(t => (t.Key, List: t.List.Where(l => l.Word == p.Word && new int[] { 1, 2, 3 }.Contains(l.TopicType)))));
                                    // wbs is deferred and reshuffled on each enumeration, so the
                                    // index drawn from its count picks a random question from a
                                    // fresh order.
                                    var rIndex = Enumerable.Range(0, wbs.Count()).OrderBy(o => Guid.NewGuid()).Select(t => t).First();
                                    topList.AddRange(wb?.Mastery == 1 ? wbs.Where((w, i) => i == rIndex) : wbs);
                                }
                            });
                            wordTopicList.AddRange(Enumerable.Range(0, topList.Count).OrderBy(o => Guid.NewGuid()).Select(t => topList.ElementAtOrDefault(t)));
                        }
                        // In the meaning group, mastery 1 gets newly generated meaning questions.
                        // Mastery 2 gets its failed questions reset, plus one new question for an
                        // IsBlack word, of a type not yet in topList. Words with other or no
                        // mastery get nothing.
                        var mList = errorList.Where(p => p.List.Count(l => new int[] { 4, 5, 6, 7, 8, 9 }.Contains(l.TopicType)) > 0);
                        var mWordList = mList?.Select(p => p.Key);
                        if (mWordList?.Count() > 0)
                        {
                            var topList = new List<LevelWordTopicInfo>();
                            var list = tWordList.Where(p => mWordList.Contains(p.Word));
                            list?.ForEach(p =>
                            {
                                var eList = errorList.SingleOrDefault(e => e.Key == p.Word && e.List.Count(l => new int[] { 4, 5, 6, 7, 8, 9 }.Contains(l.TopicType)) > 0);
                                List<int> tList = null;
                                if (!string.IsNullOrEmpty(eList.Key))
                                {
                                    var wb = wbList?.SingleOrDefault(w => w.Word == p.Word);
                                    if (wb?.Mastery == 1)
                                    {
                                        topList.AddRange(GetWordKnowMeaningTopicInfo(p, tList));
                                    }
                                    else if (wb?.Mastery == 2)
                                    {

                                        var wbs = LoadErrorWordBeToldTopicInfo(errorList.Select(t => (t.Key, List: t.List.Where(l => l.Word == p.Word && new int[] { 4, 5, 6, 7, 8, 9 }.Contains(l.TopicType)))));
                                                        var rIndex = Enumerable.Range(0, wbs.Count()).OrderBy(o => Guid.NewGuid()).Select(t => t).First();
                                        // Within this branch Mastery is 2, so all of wbs are
                                        // added.
                                        topList.AddRange(wb?.Mastery == 1 ? wbs.Where((w, i) => i == rIndex) : wbs);

                                        if (p.IsBlack == 1)
                                        {
                                            // tList holds the types of everything in topList so
                                            // far, including questions of words handled earlier in
                                            // this loop.
                                            tList = topList.Select(w => w.TopicType)?.ToList();
                                            topList.AddRange(GetWordKnowMeaningTopicInfo(p, tList, 1));
                                        }

                                    }
                                }
                            });
                            wordTopicList.AddRange(Enumerable.Range(0, topList.Count).OrderBy(o => Guid.NewGuid()).Select(t => topList.ElementAtOrDefault(t)));
                        }
                        // The spelling group follows the same rules as the meaning group, using
                        // types 10–14 and GetWordSpellTopicInfo.
                        var sList = errorList.Where(p => p.List.Count(l => new int[] { 10, 11, 12, 13, 14 }.Contains(l.TopicType)) > 0);
                        var sWordList = sList?.Select(p => p.Key);
                        if (sWordList?.Count() > 0)
                        {
                            var topList = new List<LevelWordTopicInfo>();
                            var list = tWordList.Where(p => sWordList.Contains(p.Word));
                            list?.ForEach(p =>
                            {
                                var eList = errorList.SingleOrDefault(e => e.Key == p.Word && e.List.Count(l => new int[] { 10, 11, 12, 13, 14 }.Contains(l.TopicType)) > 0);
                                List<int> tList = null;
                                if (!string.IsNullOrEmpty(eList.Key))
                                {
                                    var wb = wbList?.SingleOrDefault(w => w.Word == p.Word);
                                    if (wb?.Mastery == 1)
                                    {
                                        topList.AddRange(GetWordSpellTopicInfo(p, tList));
                                    }
                                    else if (wb?.Mastery == 2)
                                    {

                                        var wbs = LoadErrorWordBeToldTopicInfo(errorList.Select(t => (t.Key, List: t.List.Where(l => l.Word == p.Word && new int[] { 10, 11, 12, 13, 14 }.Contains(l.TopicType)))));
                                                        var rIndex = Enumerable.Range(0, wbs.Count()).OrderBy(o => Guid.NewGuid()).Select(t => t).First();
                                        topList.AddRange(wb?.Mastery == 1 ? wbs.Where((w, i) => i == rIndex) : wbs);

                                        if (p.IsBlack == 1)
                                        {
                                            tList = topList.Select(w => w.TopicType)?.ToList();
                                            topList.AddRange(GetWordSpellTopicInfo(p, tList, 1));
                                        }

                                    }
                                }
                            });
                            wordTopicList.AddRange(Enumerable.Range(0, topList.Count).OrderBy(o => Guid.NewGuid()).Select(t => topList.ElementAtOrDefault(t)));
                        }

                    }
                }
                useTime = await this.GetContentInfo<int>(useTimeReviewCacheName);
            }
            else
            {
                // A normal level resumes a saved list that has questions, or generates one from
                // this level's words.
                wordTopicList = await this.GetContentInfo<List<LevelWordTopicInfo>>(cacheName);

                if (!(wordTopicList?.Count > 0))
                {
                    wordTopicList = new List<LevelWordTopicInfo>();
                    var list = dtWords.Where(p => p.LevelId == LevelId);

                    //通关操作
                    if (list != null && list.Count() > 0)
                    {
                        var tList = new List<LevelWordTopicInfo>();
                        // Each word gets spoken questions, then meaning, then spelling. Each block
                        // is shuffled on its own and appended, so the order of the blocks stays
                        // fixed. Review levels get only the spelling block.
                        if (!IsReviewLevel)
                        {
                            list.ForEach(p =>
                            {
                                tList.AddRange(GetWordBeToldTopicInfo(p));
                            });
                            Enumerable.Range(0, tList.Count).OrderBy(p => Guid.NewGuid()).ForEach(p => wordTopicList.Add(tList[p]));
                            tList.Clear();

                            list.ForEach(p =>
                            {
                                tList.AddRange(GetWordKnowMeaningTopicInfo(p));
                            });
                            Enumerable.Range(0, tList.Count).OrderBy(p => Guid.NewGuid()).ForEach(p => wordTopicList.Add(tList[p]));
                            tList.Clear();
                        }
                        list.ForEach(p =>
                        {
                            tList.AddRange(GetWordSpellTopicInfo(p));
                        });
                        Enumerable.Range(0, tList.Count).OrderBy(p => Guid.NewGuid()).ForEach(p => wordTopicList.Add(tList[p]));
                        tList.Clear();

                    }
                }
                useTime = await this.GetContentInfo<int>(useTimeCacheName);
            }
            TopicTotalCount = wordTopicList.Count;
            TopicIndex = wordTopicList.Count(p => p.IsAnswerTopic);
            // dtTime is set before NextTopic in case that call ends the quiz at once. It is set
            // again afterwards so timing starts once the first question is shown.
            dtTime = DateTime.Now;
            await NextTopic();
            dtTime = DateTime.Now;


        }
        /// <summary>
        /// Maps a topic type to its heading. Types 10 and 11 share one heading, as do 12 and 13,
        /// and unknown types give "".
        /// </summary>
        private string GetTopicTitle(int type)
        {
            switch (type)
            {
                case 1:
                    return "看单词读单词";
                case 2:
                    return "看解释读单词";
                case 3:
                    return "看图片读单词";
                case 4:
                    return "看单词选解释";
                case 5:
                    return "看解释选单词";
                case 6:
                    return "看图片选单词";
                case 7:
                    return "听发音选解释";
                case 8:
                    return "看单词选图片";
                case 9:
                    return "听发音选单词";
                case 10:
                case 11:
                    return "听发音拼写";
                case 12:
                case 13:
                    return "单词拼写";
                case 14:
                    return "抠词填空";
            }
            return "";
        }
    }
}
