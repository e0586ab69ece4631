/*
 * Runs one maths practice session for a chapter and level. It loads the questions from the course
 * service, restores or creates the matching locally cached progress log, builds bindable question
 * items, and records answers as the user moves through them. Loading (from OnInitialize or
 * RePracite) flows through LoadSynchroPracticeTopicInfo, then SetTestingExamLog, then
 * SetTestingTopicList, which resumes at the first unrecorded question. SetTopicLogInfo appends
 * each answer to testingExamCurrent and prepares the next questions. TestingFinished scores the
 * log, uploads finished logs not yet sent and publishes a completion message. QuitSave, RePracite
 * and the upload loop all build the same key from course id, UnitId, ChapterId and Level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using QuaroDor;
using RenraVex;
using RenraVex.Tables;
using RaldaVel;
using ShaneControl.Common;

namespace ValdaTor.ViewModels
{
    /// <summary>
    /// 小学数学探究实操练习题目视图模型
    /// </summary>
    public class MathsSynchroPracticeDetailViewModel : ViewModelBase
    {
        #region 字段
        /// <summary>
        /// Set when the view model is constructed, so the first recorded answer's interval also
        /// covers the time spent loading the questions.
        /// </summary>
        private DateTime dtStart = DateTime.Now;
        /// <summary>
        /// 数学单元题目列表
        /// </summary>
        private List<MathsTestingTopicInfo> unitTopicList;
        /// <summary>
        /// 习题训练记录列表
        /// </summary>
        private List<MathsSynchroPracticeLogItemInfo> testingExamLogList;
        /// <summary>
        /// 当前习题训练记录
        /// </summary>
        private MathsSynchroPracticeLogItemInfo testingExamCurrent;
        private bool isShowQuitPrompt;
        private bool isPassTest;
        private string nextTestingTitle;
        private BindableCollection<TestingTopicResultInfo> topicResultList;
        private string imgFlower3;
        private string imgFlower2;
        private string imgFlower1;
        private string testingPercent;
        private string useTimeText;
        private int testingScore;
        private bool isShowResult;
        private int useTime;
        private int topicCurrentIndex;
        private BindableCollection<TestingTopicInfo> topicList;
        #endregion
        #region 属性
        /// <summary>
        /// 来源
        /// </summary>
        public int FromId { get; set; }
        /// <summary>
        /// 一级单元Id
        /// </summary>
        public int UnitId { get; set; }
        /// <summary>
        /// 二级单元Id
        /// </summary>
        public int ChapterId { get; set; }
        /// <summary>
        /// 练习级别
        /// </summary>
        public int Level { get; set; }

        ///<summary>
        /// 是否显示退出训练提示性文字
        /// </summary>
        public bool IsShowQuitPrompt
        {
            get => isShowQuitPrompt;
            set => Set(ref isShowQuitPrompt, value);
        }
        /// <summary>
        /// 是否通过测试
        /// </summary>
        public bool IsPassTest
        {
            get => isPassTest;
            set => Set(ref isPassTest, value);
        }
        /// <summary>
        /// 下一测试标题
        /// </summary>
        public string NextTestingTitle
        {
            get => nextTestingTitle;
            set => Set(ref nextTestingTitle, value);
        }
        /// <summary>
        /// 测试结果题目列表
        /// </summary>
        public BindableCollection<TestingTopicResultInfo> TopicResultList
        {
            get => topicResultList;
            set => Set(ref topicResultList, value);
        }

        /// <summary>
        /// 得3个花的图片
        /// </summary>
        public string ImgFlower3
        {
            get => imgFlower3;
            set => Set(ref imgFlower3, value);
        }
        /// <summary>
        /// 得2个花的图片
        /// </summary>
        public string ImgFlower2
        {
            get => imgFlower2;
            set => Set(ref imgFlower2, value);
        }
        /// <summary>
        /// 得1个花的图片
        /// </summary>
        public string ImgFlower1
        {
            get => imgFlower1;
            set => Set(ref imgFlower1, value);
        }
        /// <summary>
        /// 当前内容超越小朋友的学习数百分比
        /// </summary>
        public string TestingPercent
        {
            get => testingPercent;
            set => Set(ref testingPercent, value);
        }
        /// <summary>
        /// 用时文本
        /// </summary>
        public string UseTimeText
        {
            get => useTimeText;
            set => Set(ref useTimeText, value);
        }
        /// <summary>
        /// 测试分数
        /// </summary>
        public int TestingScore
        {
            // Whole number from 0 to 100, computed in TestingFinished and also stored as the log's
            // Point.
            get => testingScore;
            set => Set(ref testingScore, value);
        }
        /// <summary>
        /// 是否显示测试结果
        /// </summary>
        public bool IsShowResult
        {
            get => isShowResult;
            set => Set(ref isShowResult, value);
        }
        /// <summary>
        /// 用时
        /// </summary>
        public int UseTime
        {
            // Set to -1 while SetTestingTopicList builds the list; TestingFinished reads -1 as "no
            // live value" and uses the log's stored UsedTime instead.
            get => useTime;
            set => Set(ref useTime, value);
        }
        /// <summary>
        /// 当前题目索引
        /// </summary>
        public int TopicCurrentIndex
        {
            // -1 means no current question, and SetTopicLogInfo does nothing then. Set only
            // notifies when the value changes, which is why SelectedTopicNo passes through -1
            // first.
            get => topicCurrentIndex;
            set => Set(ref topicCurrentIndex, value);
        }
        ///<summary>
        /// 测试题目列表
        /// </summary>
        public BindableCollection<TestingTopicInfo> TopicList
        {
            get => topicList;
            set => Set(ref topicList, value);
        }
        #endregion

        #region 方法
        /// <summary>
        /// 退出保存
        /// </summary>
        public async Task QuitSave()
        {
            // The live timer value is copied into the log before saving, so a resumed session
            // starts from it.
            testingExamCurrent.UsedTime = UseTime;
            // An answered question is recorded through SetTopicLogInfo, which adds an entry only
            // if none exists yet. If the question on screen is unanswered but the log already has
            // an entry for it, the list's last entry is removed, so the saved log ends before that
            // question.
            if (TopicList[TopicCurrentIndex].IsAnswerTopic)
            {
                SetTopicLogInfo();
            }
            else if (testingExamCurrent.TestResultList.SingleOrDefault(p => p.QuestionId == TopicList[TopicCurrentIndex].TopicId) != null)
            {
                testingExamCurrent.TestResultList.RemoveAt(testingExamCurrent.TestResultList.Count - 1);
            }
            // Parts are joined with no separator; for example course 5, unit 12, chapter 3, level
            // 1 give "LogMathsSynchroPractice_51231".
            var key = $"LogMathsSynchroPractice_{AppConfigDataInfo.MathsCourseId}{UnitId}{ChapterId}{Level}";
            await SaveContentInfo(testingExamCurrent, key);
            // If this is called while the quit prompt is showing, IsShowQuitPrompt is true, so
            // both guarded branches of BackPageOperate are skipped and the base navigation runs.
            await BackPageOperate();
        }
        /// <summary>
        /// 关闭 退出训练提示性文字界面
        /// </summary>
        public void CloseShow()
        {
            IsShowQuitPrompt = false;
        }
        /// <summary>
        /// 继续下一训练
        /// </summary>
        public async Task NextPracite()
        {
            // Once results are showing and the log is finished, BackPageOperate falls through to
            // the base navigation. Only level 1 then asks listeners for the next training; level 2
            // just returns, which matches NextTestingTitle.
            await BackPageOperate();
            if (Level == 1)
            {
                await EventAggregator.PublishOnUIThreadAsync(new TestingPraciteMessageTran
                {
                    TopUnitId = UnitId,
                    TwoUnitId = ChapterId,
                    IsNextTesting = true
                });
            }
        }
        /// <summary>
        /// 再来一套
        /// </summary>
        public async Task RePracite()
        {
            // Removes the cached log for this chapter and level before reloading, so
            // SetTestingExamLog finds no match and starts a fresh, empty log at question 0.
            await DeleteContentData($"LogMathsSynchroPractice_{AppConfigDataInfo.MathsCourseId}{UnitId}{ChapterId}{Level}");
            testingExamLogList?.Clear();
            TopicList?.Clear();
            IsShowResult = false;
            await LoadingDataOperateInfo(LoadSynchroPracticeTopicInfo(), "加载中");
        }
        ///<summary>
        ///查看排行榜
        ///</summary>
        public async Task ViewRankClick()
        {
            // The rank view opens in its own window, maximized when the current window is wider
            // than 920.
            await NavigationToWindow(new OtherContentViewModel
            {
                ShowViewModel = new SynchroTestPracticeRankViewModel
                {
                    ChapterId = ChapterId,
                    Level = Level,
                    IsNewWindow = true
                },
                IsMaximize = Window.GetWindow((DependencyObject)CurrentView).ActualWidth > 920
            }, true);
        }
        /// <summary>
        /// 选择题目序号
        /// </summary>
        /// <param name="args"></param>
        public async void SelectedTopicNo(SolnoroBaseEventArgs args)
        {
            // A null argument is ignored. Results are hidden first, and the 100 ms pause gives the
            // view time to switch before the index changes; IntValue is used directly as a
            // TopicList index.
            if (args != null)
            {
                IsShowResult = false;
                await Task.Delay(100);
                TopicCurrentIndex = -1; //调整视图
                TopicCurrentIndex = args.IntValue;
            }
        }

        /// <summary>
        /// 练习结束
        /// </summary>
        public async Task TestingFinished()
        {
            IsShowResult = true;
            // Every question is put into its finished state so the whole list can be reviewed.
            TopicList?.ForEach(p => p.IsFinishTopic = true);
            LoadingOperate("计算中");
            //计算得分
            var totalScore = testingExamCurrent.TestResultList.Sum(p => p.QuestionPoint * p.QuestionSubCount);
            var total = testingExamCurrent.TestResultList.Sum(p => p.QuestionSubCount * 100);
            TestingScore = (int)((double)totalScore / total * 100).ChinaRound(0);
            // The pass mark is 60. The three flower images light at more than 59, 74 and 89, so a
            // score of 80 lights two flowers.
            IsPassTest = TestingScore >= 60;
            ImgFlower1 = $"/Images/level{(TestingScore > 59 ? "" : "un")}flower.png";
            ImgFlower2 = $"/Images/level{(TestingScore > 74 ? "" : "un")}flower.png";
            ImgFlower3 = $"/Images/level{(TestingScore > 89 ? "" : "un")}flower.png";
            // A question counts as correct only at a full score of 100 or more; TopicScore comes
            // from the log's QuestionPoint, or 0 for questions with no entry.
            TopicResultList = TopicList?.Select((r, i) => new TestingTopicResultInfo
            {
                TopicNo = i + 1,
                TopicId = r.TopicId,
                IsCorrect = r.TopicScore >= 100
            }).ToBindableCollection();
            NextTestingTitle = Level == 2 ? "返回" : "下一训练";

            // Example: 3725 seconds shows as "01:02:05", and 125 seconds as "02:05", because the
            // hours part is left out when it is zero.
            int seconds = UseTime > -1 ? UseTime : testingExamCurrent.UsedTime;
            TimeSpan t = TimeSpan.FromSeconds(seconds);
            UseTimeText = $"{(t.Hours > 0 ? $"{t.Hours:D2}:" : "")}{t.Minutes:D2}:{t.Seconds:D2}";
            // This percent comes from the log; it is replaced by the server's value if the upload
            // below returns data.
            TestingPercent = testingExamCurrent.ExceedPercent + "%";
            testingExamCurrent.UsedTime = seconds;
            testingExamCurrent.Point = TestingScore;
            testingExamCurrent.Level = Level;
            testingExamCurrent.Timestamp = DateTime.Now.DateTimeToUnixTime(true);
            testingExamCurrent.IsFinishExam = true;
            // Logs from other chapters that finished earlier but were never uploaded are sent
            // again here together with the current one.
            var list = testingExamLogList.Where(p => p.IsFinishExam && !p.IsUpScore)?.ToList();
            if (list?.Count > 0)
            {
                var result = await DataHandle(
                        () => CourseService.ServiceInstance.SetMathsSynchroPracticeLogInfo(list), true)
                    ;
                if (result?.Data?.Count > 0)
                {
                    // The last returned percent is shown and also written into every uploaded log.
                    TestingPercent = result.Data.LastOrDefault()?.ResultPercent + "%";
                    foreach (var item in list)
                    {
                        // Each uploaded log gets its cache entry rewritten, with the key built
                        // from that log's own unit and chapter ids.
                        var key = $"LogMathsSynchroPractice_{AppConfigDataInfo.MathsCourseId}{item.UnitId}{item.TwoUnitId}{Level}";
                        // SingleOrDefault throws if more than one cached log has the same book,
                        // unit, chapter and level.
                        var info = testingExamLogList.SingleOrDefault(p =>
                            p.BookId == item.BookId && p.TwoUnitId == item.TwoUnitId && p.UnitId == item.UnitId &&
                            p.Level == Level);
                        if (info != null)
                        {
                            // Setting IsUpScore keeps this log out of later uploads.
                            info.IsUpScore = true;
                            info.ExceedPercent = result.Data.LastOrDefault()?.ResultPercent ?? 0;
                            await SaveContentInfo(info, key);
                        }
                    }
                }
            }

            // Sent whether or not the upload succeeded, with the level as ThreeUnitId and the
            // final score.
            await EventAggregator.PublishOnUIThreadAsync(new TestingPraciteMessageTran
            {
                TopUnitId = UnitId,
                TwoUnitId = ChapterId,
                ThreeUnitId = Level,
                IsFinish = true,
                Score = TestingScore
            });

            // An empty text ends the loading state started with "计算中".
            LoadingOperate(string.Empty);
        }
        /// <summary>
        /// 设置题目结果
        /// </summary>
        public override void SetTopicLogInfo()
        {
            // Runs only when questions exist and one is selected; TopicCurrentIndex is -1 before a
            // resume index is set.
            if (TopicList?.Count > 0 && TopicCurrentIndex > -1)
            {
                // Each question gets at most one entry, so answering a question again does not
                // change what was recorded.
                var orDefault = testingExamCurrent.TestResultList?.SingleOrDefault(p =>
                    p.QuestionId == TopicList[TopicCurrentIndex]?.TopicId);
                if (orDefault == null)
                {
                    TopicList[TopicCurrentIndex].IsFinishTopic = true;
                    // Time is measured from dtStart, which is reset here after each recorded
                    // answer, so each entry holds the seconds since the previous answer.
                    int second = (int)(DateTime.Now - dtStart).TotalSeconds;
                    dtStart = DateTime.Now;
                    // The space-separated answer becomes a list with empty pieces dropped, so "A
                    // C" is stored as ["A","C"] and a null answer as an empty list.
                    testingExamCurrent.TestResultList.Add(new MathsSynchroPracticeLogTestInfo
                    {
                        QuestionId = TopicList[TopicCurrentIndex].TopicId,
                        QuestionType = TopicList[TopicCurrentIndex].TopicType,
                        QuestionPoint = TopicList[TopicCurrentIndex].TopicScore,
                        KnowledgeId = TopicList[TopicCurrentIndex].TopicCategoryId,
                        QuestionSubCount = TopicList[TopicCurrentIndex].TopicSubNum,
                        UsedTime = second,
                        AnswerList = new List<string>((
                            TopicList[TopicCurrentIndex].MyTopicAnswer?.Split(
                            new[] { " " }, StringSplitOptions.RemoveEmptyEntries)
                            ?? new string[0]))
                    });
                    // The session total grows by the same interval, so UsedTime equals the sum of
                    // the per-answer times added here.
                    testingExamCurrent.UsedTime += second;
                }

                // Looks two questions ahead: if that question is neither answered nor finished,
                // its LaTeX images are converted in the background so they are ready when it is
                // reached.
                if (TopicCurrentIndex + 2 <= TopicList.Count - 1 && !TopicList[TopicCurrentIndex + 2].IsAnswerTopic &&
                    !TopicList[TopicCurrentIndex + 2].IsFinishTopic)
                    CrossUIThreadShow(async () =>
                        await Task.WhenAll(SetConvertImageTask(unitTopicList[TopicCurrentIndex + 2])));
                // The next question, if not yet answered or finished, gets its display fields
                // filled now, so it is complete when the user moves on.
                if (TopicCurrentIndex + 1 <= TopicList.Count - 1 && !TopicList[TopicCurrentIndex + 1].IsAnswerTopic &&
                    !TopicList[TopicCurrentIndex + 1].IsFinishTopic)
                    SetTopicInfo(TopicCurrentIndex + 1, TopicList[TopicCurrentIndex + 1]);
            }
        }
        protected override async Task BackPageOperate()
        {
            // Back is handled in stages: an unfinished log first shows the quit prompt, a finished
            // log with results hidden shows the results, and only after that does the base
            // navigation run. With no log, it goes straight to the base navigation.
            if (!IsShowQuitPrompt && testingExamCurrent != null && !testingExamCurrent.IsFinishExam)
            {
                IsShowQuitPrompt = true;
            }
            else if (!IsShowQuitPrompt && testingExamCurrent != null && !IsShowResult)
            {
                IsShowResult = true;
            }
            else
                await base.BackPageOperate();
        }
        protected override Task OnInitialize()
        {
            // Loading runs behind the "加载中" indicator shown by LoadingDataOperateInfo.
            return LoadingDataOperateInfo(LoadSynchroPracticeTopicInfo(), "加载中");
        }
        /// <summary>
        /// 获取题目选项列表
        /// </summary>
        /// <param name="type"></param>
        /// <param name="cList"></param>
        /// <returns></returns>
        private BindableCollection<PraciteOptionInfo> GetTopicOptionList(int type, List<string> cList)
        {
            //1选择题
            if (new[] { 1, 4, 12, 13, 22 }.Contains(type))
            {
                // Empty strings are dropped before letters are given out, so ["x","","y"] becomes
                // A:x, B:y. Any option after the fourth is also labelled D.
                return cList?.Where(p => !string.IsNullOrEmpty(p))?.Select((p, i) => new PraciteOptionInfo
                {
                    Letter = i == 0 ? "A" : i == 1 ? "B" : i == 2 ? "C" : "D",
                    Content = p,
                    SelectedBackground = "Transparent",
                    SelectedBorderThickness = "0"
                })?.ToBindableCollection();
            }
            //0判断
            if (new[] { 17, 18, 43, 55 }.Contains(type))
            {
                // For these types the value "T" shows as 相符 and any other value shows as 不相符,
                // labelled A then B.
                return cList?.Where(p => !string.IsNullOrEmpty(p))?.Select((p, i) => new PraciteOptionInfo
                {
                    Letter = i == 0 ? "A" : "B",
                    Content = new[] { 39 }.Contains(type) ? (p == "T" ? "正确" : "错误") : (p == "T" ? "相符" : "不相符"),
                    SelectedBackground = "Transparent",
                    SelectedBorderThickness = "0"
                })?.ToBindableCollection();
            }
            // Type 7 options are lettered like the choice types but get no selection background or
            // border values.
            if (type == 7)
            {
                return cList?.Where(p => !string.IsNullOrEmpty(p))?.Select((p, i) => new PraciteOptionInfo
                {
                    Letter = i == 0 ? "A" : i == 1 ? "B" : i == 2 ? "C" : "D",
                    Content = p
                })?.ToBindableCollection();
            }
            // Picture options: each option string is used both as the content and as a network
            // image URL, with IsUniform set for types 39 and 53.
            if (new[] { 14, 21, 37, 39, 52, 53 }.Contains(type))
            {
                var list = new List<PraciteOptionInfo>();
                var i = 0;
                foreach (var s in cList?.Where(p => !string.IsNullOrEmpty(p)))
                {
                    list.Add(new PraciteOptionInfo
                    {
                        Letter = i == 0 ? "A" : i == 1 ? "B" : i == 2 ? "C" : "D",
                        Content = s,
                        TopicPictureUrl = string.IsNullOrEmpty(s) ? null : s,
                        IsNetImage = true,
                        IsUniform = new[] { 39, 53 }.Contains(type),
                        SelectedBackground = "Transparent",
                        SelectedBorderThickness = "0"
                    });
                    i++;
                }
                return list.ToBindableCollection();
            }
            // Any other type gets no option list.
            return null;
        }
        /// <summary>
        /// 设置题目信息
        /// </summary>
        /// <param name="index"></param>
        /// <param name="info"></param>
        private void SetTopicInfo(int index, TestingTopicInfo info)
        {
            // index must also be valid for unitTopicList, because it is used there as a position.
            if (index > -1 && info != null)
            {
                if (unitTopicList?.Count > 0)
                {
                    var tTopic = unitTopicList[index];
                    // For these types the question text comes from QuestionRead instead of
                    // Question; SetConvertImageTask(MathsTestingTopicInfo) uses the same rule, so
                    // the converted images match the text shown.
                    var questionString = new[] { 3, 4, 7, 11, 25, 28, 29 }.Contains(tTopic.Type)
                        ? tTopic.QuestionRead
                        : tTopic.Question;
                    // An existing log entry means the question was answered in an earlier or the
                    // current session; the fields below restore that state.
                    var current = testingExamCurrent?.TestResultList?.SingleOrDefault(p => p.QuestionId == tTopic.Id);
                    info.TopicQuestion = questionString?.Replace("\n", "\n\n");
                    info.FillTopicQuestion = questionString?.Replace("\n", "\n\n");
                    info.IsShowTopic = !new[] { 13, 18 }.Contains(tTopic.Type);
                    info.TopicOptionList = GetTopicOptionList(tTopic.Type, tTopic.Option);
                    info.TopicImageList = tTopic.QuestionImgList?.Select(p => new TopicImageInfo
                    {
                        ImgUrl = p.Url,
                        ImgWidth = p.Width,
                        ImgHeight = p.Height
                    }).ToList();

                    // For these types "|" in the answer becomes a space, matching the
                    // space-separated form SetTopicLogInfo splits when it records an answer.
                    info.TopicAnswer = new[] { 2, 8, 9, 20, 40, 54 }.Contains(tTopic.Type) ? tTopic.Answer.Replace("|", " ") : tTopic.Answer;
                    info.TopicTranslate = tTopic.Translate;
                    info.TopicAnalyze = tTopic.Analyze;
                    info.TopicExplain = tTopic.Explain;
                    info.TopicExplainImageList = tTopic.ExplainImageList?.Select(p => new TopicImageInfo
                    {
                        ImgUrl = p.Url,
                        ImgWidth = p.Width,
                        ImgHeight = p.Height
                    }).ToList();
                    info.TopicRemark = tTopic.Remark;
                    info.TopicAnswerInfo = tTopic.Info;
                    info.IsHasAnalyze = !string.IsNullOrEmpty(tTopic.Analyze);
                    info.IsHasTranslate = !String.IsNullOrEmpty(tTopic.Translate);
                    info.IsHasExplain = !string.IsNullOrEmpty(tTopic.Explain);
                    info.IsHasRemark = !string.IsNullOrEmpty(tTopic.Remark);
                    info.IsEnableSelected = true;
                    info.TopicWidth = 700;
                    info.IsShowAnswerInfo = true;
                    info.IsOnlyButton = true;
                    // IsAnswerTopic needs only an entry, but IsFinishTopic also needs a non-empty
                    // recorded answer list.
                    info.IsAnswerTopic = current != null;
                    info.TopicScore = current?.QuestionPoint ?? 0;
                    info.MyTopicAnswer = current?.AnswerList?.Count > 0 ? string.Join(" ", current.AnswerList) : null;
                    info.IsFinishTopic = current != null && current.AnswerList?.Count > 0;
                }
            }
        }
        /// <summary>
        /// 设置转换图片任务集合
        /// </summary>
        /// <param name="strList"></param>
        /// <returns></returns>
        private IEnumerable<Task> SetConvertImageTask(List<string> strList)
        {
            // The query is lazy: a Task.Run starts for each LaTeX string with no local image only
            // when the sequence is enumerated, as AddRange or Task.WhenAll do.
            if (strList?.Count > 0)
                return strList.Where(p => !LaTeXManager.ManagerInstance.IsLocalLaTeXImage(p))
                    .Select(p => Task.Run(() => { LaTeXManager.ManagerInstance.ConvertToImageByWeb(p); }));
            return new List<Task>();
        }
        /// <summary>
        /// 设置LaTeX题目转换图片任务集合
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        private IEnumerable<Task> SetConvertImageTask(MathsTestingTopicInfo info)
        {
            // Gathers the conversion tasks for the question text, analysis, explanation, remark,
            // four options and answer. The tasks start as AddRange enumerates each sequence.
            var taskList = new List<Task>();
            if (info != null)
            {
                var questionString = new[] { 3, 4, 7, 11, 25, 28, 29 }.Contains(info.Type)
                    ? info.QuestionRead
                    : info.Question;
                taskList.AddRange(SetConvertImageTask(LaTeXManager.ManagerInstance.LaTeXStringList(questionString)));
                taskList.AddRange(SetConvertImageTask(LaTeXManager.ManagerInstance.LaTeXStringList(info.Analyze)));
                taskList.AddRange(SetConvertImageTask(LaTeXManager.ManagerInstance.LaTeXStringList(info.Explain)));
                taskList.AddRange(SetConvertImageTask(LaTeXManager.ManagerInstance.LaTeXStringList(info.Remark)));
                taskList.AddRange(SetConvertImageTask(LaTeXManager.ManagerInstance.LaTeXStringList(info.Option1)));
                taskList.AddRange(SetConvertImageTask(LaTeXManager.ManagerInstance.LaTeXStringList(info.Option2)));
                taskList.AddRange(SetConvertImageTask(LaTeXManager.ManagerInstance.LaTeXStringList(info.Option3)));
                taskList.AddRange(SetConvertImageTask(LaTeXManager.ManagerInstance.LaTeXStringList(info.Option4)));
                taskList.AddRange(SetConvertImageTask(LaTeXManager.ManagerInstance.LaTeXStringList(info.Answer)));
            }
            return taskList;
        }
        /// <summary>
        /// 设置测试题目列表
        /// </summary>
        private async Task SetTestingTopicList()
        {
            if (unitTopicList?.Count > 0)
            {
                // The number of recorded answers is the resume position; for example, 3 entries
                // resume at index 3, the fourth question, as long as answers were recorded in
                // order.
                int currentIndex = testingExamCurrent.TestResultList.Count;
                // Each recorded entry's sub count is refreshed from the Grade of the question at
                // the same position, so the log must not be longer than unitTopicList.
                testingExamCurrent.TestResultList?.ForEach((t, i) => { t.QuestionSubCount = unitTopicList[i].Grade; });
                var taskList = new List<Task>();
                unitTopicList.ForEach(p =>
                {
                    taskList.AddRange(SetConvertImageTask(p));
                });
                // The list is not shown until LaTeX conversion has finished for every question.
                await Task.WhenAll(taskList);
                var list = unitTopicList.Select(p => new TestingTopicInfo
                {
                    TopicId = p.Id,
                    TopicParentId = p.ParentQId,
                    TopicCategoryId = p.KnowledgeId,
                    TopicCategoryDesc = p.KnowledgeName,
                    TopicTitle = Level == 1 ? "基础训练" : "拓展提高",
                    TopicTitleDesc = p.QuestionDesc,
                    SubjectType = 3,
                    TopicType = p.Type,
                    TopicSubNum = p.Grade,
                    IsPictureOp = new[] { 14, 21, 39, 53 }.Contains(p.Type),
                    OptioShowType = p.OptionShowType
                }).ToBindableCollection();
                // -1 marks the timer as unset while the list is built; it stays -1 if every
                // question is already answered.
                UseTime = -1;
                // Fills answered questions plus two more, capped at the list length; for example,
                // 3 answered of 10 fills indexes 0 to 4.
                for (int i = 0; i < (currentIndex + 2 >= list.Count ? list.Count : currentIndex + 2); i++)
                {
                    SetTopicInfo(i, list[i]);
                }

                TopicList = list;

                // When every question is already recorded, no current index is set and UseTime
                // stays -1, so TestingFinished uses the stored time.
                if (currentIndex >= TopicList.Count)
                    return;
                TopicCurrentIndex = currentIndex;
                // The timer resumes from the total saved in the log.
                UseTime = testingExamCurrent.UsedTime;
            }
        }
        /// <summary>
        /// 设置训练记录内容
        /// </summary>
        private async Task SetTestingExamLog()
        {
            // Looks for the single cached log for this unit, chapter and level; SingleOrDefault
            // throws if there are two.
            testingExamCurrent = testingExamLogList?.SingleOrDefault(p =>
                p.UnitId == UnitId && p.TwoUnitId ==
                ChapterId && p.Level == Level);
            if (testingExamCurrent == null)
            {
                if (testingExamLogList == null)
                    testingExamLogList = new List<MathsSynchroPracticeLogItemInfo>();
                testingExamCurrent = new MathsSynchroPracticeLogItemInfo
                {
                    BookId = AppConfigDataInfo.MathsCourseId,
                    UnitId = UnitId,
                    TwoUnitId = ChapterId,
                    Level = Level,
                    TestResultList = new List<MathsSynchroPracticeLogTestInfo>()
                };
                // The new log joins the shared list, so TestingFinished can find and upload it
                // once it is finished.
                testingExamLogList.Add(testingExamCurrent);
            }
            else
            {
                // A missing or empty result list is replaced with a new list, so the code below
                // can add to it and count it.
                if (!(testingExamCurrent.TestResultList?.Count > 0))
                    testingExamCurrent.TestResultList = new List<MathsSynchroPracticeLogTestInfo>();
            }
            await SetTestingTopicList();
        }
        /// <summary>
        /// 加载小学数学训练题目
        /// </summary>
        public async Task LoadSynchroPracticeTopicInfo()
        {
            // Questions are requested by FromId, ChapterId and Level; if nothing comes back, the
            // current state stays as it was.
            var result = await DataHandle(() => CourseService.ServiceInstance.GetMathsSynchroPracticeTopicList(FromId,
                ChapterId, Level), true);
            if (result?.Data?.Count > 0)
            {
                unitTopicList = result.Data;
                // All cached practice logs are read by key prefix, not only this chapter's, and
                // SetTestingExamLog picks the matching one.
                var list = await GetContentInfo<MathsSynchroPracticeLogItemInfo>(p => p.CacheName.StartsWith("LogMathsSynchroPractice_"));
                testingExamLogList = list;
                await SetTestingExamLog();
            }
        }
        #endregion
    }
}
