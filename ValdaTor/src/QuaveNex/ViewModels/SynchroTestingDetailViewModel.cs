/*
 * Runs a unit test session: it fetches questions from the course service, turns them into display
 * items, records each answer in an exam log cached on disk, and scores the finished test by
 * overall result and by knowledge point. Loading runs OnInitialize, then LoadTopicList, then
 * SetTestingExamLog, then SetTestingTopicList. SetTestingExamLog and SetTestingTopicList also run
 * again when NextTesting switches between the standard test (TestType 1) and the error
 * consolidation test (TestType 2). Both modes share testingExamLogList, and testingExamCurrent
 * points at the entry for the current book, unit ids and TestType. QuitSave and BackPageOperate
 * save partial progress under a cache name built from the course and unit ids. TestingFinished
 * uploads every finished log that has not yet been sent.
 */
using Caliburn.Micro;
using QuaroDor;
using ValdaTor;
using ValdaTor.ViewModels;
using RenraVex;
using RenraVex.Tables;
using RaldaVel;
using ShaneControl.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace QuaveNex.ViewModels
{
    /// <summary>
    /// 同步测试详情
    /// </summary>
    public class SynchroTestingDetailViewModel : ViewModelBase
    {
        #region 私有字段

        /// <summary>
        /// Questions returned by the service for UnitTypeId; when TestType is 1 it holds only the
        /// recommended ones.
        /// </summary>
        private List<SynchroTestingUnitTopicInfo> unitTopicList;
        /// <summary>
        /// Questions for the error consolidation test, read from a cache key or requested from the
        /// service in NextTesting.
        /// </summary>
        private List<SynchroTestingUnitTopicInfo> hardTopicList;
        /// <summary>
        /// Every cached exam log whose cache name starts with LogSynchroTestingExam_, plus logs
        /// created by SetTestingExamLog; TestingFinished scans it for finished logs that were not
        /// uploaded.
        /// </summary>
        private List<SynchroTestingExamLogItemInfo> testingExamLogList;
        /// <summary>
        /// Log entry for the current book, unit ids and TestType; each answered question appends
        /// one record to its TestResultList.
        /// </summary>
        private SynchroTestingExamLogItemInfo testingExamCurrent;
        /// <summary>
        /// Sum of UsedTime over the existing records, taken just before a new record is appended.
        /// </summary>
        private int tUseTime;
        private bool isShowQuitPrompt;
        private bool isHardTesting;
        private string lastTestingText;
        private bool isLastTesting;
        private BindableCollection<SynchroTestingTopicResultTypeInfo> typeResultList;
        private string testingPercent;
        private string levelImage;
        private BindableCollection<TestingTopicResultInfo> topicResultList;
        private int testingScore;
        private bool isShowResult;
        private BindableCollection<TestingTopicInfo> topicList;
        private string useTimeText;
        /// <summary>
        /// Elapsed seconds; SetTestingTopicList sets it to -1 while loading, and TestingFinished
        /// reads -1 as a signal to use the log's saved time.
        /// </summary>
        private int useTime;
        /// <summary>
        /// Index into TopicList; SelectedTopicNo sets it to -1 briefly before the target index.
        /// </summary>
        private int topicCurrentIndex;
        /// <summary>
        /// Backing field for NextTestingTitle; NextTesting compares this text with 错题巩固 to pick its
        /// branch.
        /// </summary>
        private string nextTestingTitle;
        private string typeTitle;

        #endregion

        #region 公共属性

        /// <summary>
        /// 教材单元ID
        /// </summary>
        public int UnitId { get; set; }

        /// <summary>
        /// 二级单元ID
        /// </summary>
        public int SecUnitId { get; set; }

        /// <summary>
        /// 三级单元ID（知识点ID）
        /// </summary>
        public int UnitTypeId { get; set; }

        /// <summary>
        /// 测试类型ID
        /// </summary>
        public int TestType { get; set; }

        /// <summary>
        /// 测试标题
        /// </summary>
        public string TestTitle { get; set; }

        /// <summary>
        /// 同步专项ID
        /// </summary>
        public int ProgramId { get; set; }

        /// <summary>
        /// 听力音频动画是否为双倍速
        /// </summary>
        public bool VideoIsDouble { get; set; }

        /// <summary>
        /// 是否显示退出提示
        /// </summary>
        public bool IsShowQuitPrompt
        {
            get { return isShowQuitPrompt; }
            set { Set(ref isShowQuitPrompt, value); }
        }

        /// <summary>
        /// 是否错题巩固测
        /// </summary>
        public bool IsHardTesting
        {
            get { return isHardTesting; }
            set { Set(ref isHardTesting, value); }
        }

        /// <summary>
        /// 上次测试文本
        /// </summary>
        public string LastTestingText
        {
            get { return lastTestingText; }
            set { Set(ref lastTestingText, value); }
        }

        /// <summary>
        /// 是否上次测试
        /// </summary>
        public bool IsLastTesting
        {
            get { return isLastTesting; }
            set { Set(ref isLastTesting, value); }
        }

        /// <summary>
        /// 类型测试结果列表
        /// </summary>
        public BindableCollection<SynchroTestingTopicResultTypeInfo> TypeResultList
        {
            get { return typeResultList; }
            set { Set(ref typeResultList, value); }
        }

        /// <summary>
        /// 测试百分比文本
        /// </summary>
        public string TestingPercent
        {
            get { return testingPercent; }
            set { Set(ref testingPercent, value); }
        }

        /// <summary>
        /// 等级图片
        /// </summary>
        public string LevelImage
        {
            get { return levelImage; }
            set { Set(ref levelImage, value); }
        }

        /// <summary>
        /// 测试题目结果列表
        /// </summary>
        public BindableCollection<TestingTopicResultInfo> TopicResultList
        {
            get { return topicResultList; }
            set { Set(ref topicResultList, value); }
        }

        /// <summary>
        /// 测试得分
        /// </summary>
        public int TestingScore
        {
            get { return testingScore; }
            set { Set(ref testingScore, value); }
        }

        /// <summary>
        /// 是否显示测试结果
        /// </summary>
        public bool IsShowResult
        {
            get { return isShowResult; }
            set { Set(ref isShowResult, value); }
        }

        /// <summary>
        /// 题目列表
        /// </summary>
        public BindableCollection<TestingTopicInfo> TopicList
        {
            get { return topicList; }
            set { Set(ref topicList, value); }
        }

        /// <summary>
        /// 用时文本
        /// </summary>
        public string UseTimeText
        {
            get { return useTimeText; }
            set { Set(ref useTimeText, value); }
        }

        /// <summary>
        /// 用时
        /// </summary>
        public int UseTime
        {
            get { return useTime; }
            set { Set(ref useTime, value); }
        }

        /// <summary>
        /// 题目显示索引
        /// </summary>
        public int TopicCurrentIndex
        {
            get { return topicCurrentIndex; }
            set { Set(ref topicCurrentIndex, value); }
        }

        /// <summary>
        /// 下一个测试的名称
        /// </summary>
        public string NextTestingTitle
        {
            get { return nextTestingTitle; }
            set { Set(ref nextTestingTitle, value); }
        }

        /// <summary>
        /// 类型标题
        /// </summary>
        public string TypeTitle
        {
            get { return typeTitle; }
            set { Set(ref typeTitle, value); }
        }

        #endregion

        #region 公共方法

        /// <summary>
        /// 退出前保存
        /// </summary>
        /// <returns></returns>
        public async Task QuitSave()
        {
            // Copies the elapsed time into the log first so that the save below keeps it.
            testingExamCurrent.UsedTime = UseTime;

            // An answered current question gets its record through SetTopicLogInfo, which adds
            // nothing if a record for that id already exists.
            if (TopicList[TopicCurrentIndex].IsAnswerTopic)
            {
                SetTopicLogInfo();
            }
            else
            {
                // When the current question is unanswered but already has a record, the last
                // record in the list is removed.
                if (testingExamCurrent.TestResultList.SingleOrDefault(p => p.QuestionId == TopicList[TopicCurrentIndex].TopicId) != null)
                {
                    testingExamCurrent.TestResultList.RemoveAt(testingExamCurrent.TestResultList.Count - 1);
                }
            }

            // Ids are joined without separators, e.g. hard mode, course 5 and units 1, 2, 3 give
            // LogSynchroTestingExam_Hard5123.
            var fileName = $"LogSynchroTestingExam_{(IsHardTesting ? "Hard" : "")}{AppConfigDataInfo.CourseId}{UnitId}{SecUnitId}{UnitTypeId}";
            await SaveContentInfo(testingExamCurrent, fileName);
            // Runs after the save; with the quit prompt visible, BackPageOperate goes on instead
            // of showing the prompt again.
            await BackPageOperate();
        }

        /// <summary>
        /// 关闭显示
        /// </summary>
        /// <returns></returns>
        public void CloseShow()
        {
            // Hiding the prompt means the next back press shows it again while the exam is
            // unfinished.
            IsShowQuitPrompt = false;
        }

        /// <summary>
        /// 下一个测试
        /// </summary>
        /// <returns></returns>
        public async Task NextTesting()
        {
            // Leaving the consolidation test: this returns to TestType 1, shows the result view
            // and reloads the standard log and questions through SetTestingExamLog.
            if (TestType == 2)
            {
                TestType = 1;
                TypeTitle = "测试结果";
                LastTestingText = null;
                IsShowResult = true;
                IsHardTesting = false;
                IsLastTesting = false;
                TopicCurrentIndex = 0;
                await LoadingDataOperateInfo(SetTestingExamLog(), "加载中");
            }
            else if (TestType == 1 && NextTestingTitle == "错题巩固")
            {
                //检查是否需要取错题巩固题
                var cacheKey = $"SynchroTestingExamHardTopic_{AppConfigDataInfo.CourseId}{UnitId}{SecUnitId}{UnitTypeId}";
                // Cached consolidation questions, if present, are used before any service request.
                hardTopicList = await GetContentInfo<List<SynchroTestingUnitTopicInfo>>(cacheKey);

                //检查是否获取新的数据
                if (!(hardTopicList?.Count > 0))
                {
                    // Knowledge points with at least one wrong answer, taken from the
                    // TypeResultList built by the last TestingFinished.
                    var list = TypeResultList?.Where(p => p.CorrectCount != p.TopicCount);
                    if (list?.Count() > 0)
                    {
                        // Asks the service for consolidation questions covering only those
                        // knowledge point ids.
                        var response = await DataHandle(() => CourseService.ServiceInstance.GetSyncTestingHardTopicList(UnitId, list.Select(p => p.TypeId).ToList()));
                        if (response.Data?.Count > 0)
                        {
                            hardTopicList = response.Data;
                        }
                    }
                }

                // If no questions were found, the view stays on the current result.
                if (!(hardTopicList?.Count > 0))
                {
                    return;
                }
                // TestType 2 makes SetTestingExamLog select or create a log with ExamType 2 and
                // makes SetTestingTopicList build from hardTopicList.
                TestType = 2;
                TypeTitle = "巩固测试结果";
                LastTestingText = "返回";
                IsShowResult = false;
                IsHardTesting = true;
                IsLastTesting = true;
                TopicCurrentIndex = 0;
                await LoadingDataOperateInfo(SetTestingExamLog(), "加载中");
            }
            else
            {
                //跳转到下一个测试
                await BackPage();
                // Sent after this page has gone back; IsNextTesting tells a subscriber to open the
                // test that follows these unit ids.
                var tran = new TestingPraciteMessageTran
                {
                    TopUnitId = UnitId,
                    TwoUnitId = SecUnitId,
                    ThreeUnitId = UnitTypeId,
                    IsNextTesting = true
                };
                await EventAggregator.PublishOnUIThreadAsync(tran);
            }
        }

        /// <summary>
        /// 重新练习
        /// </summary>
        /// <returns></returns>
        public async Task RePracite()
        {
            // The Hard prefix follows the current mode, so the current attempt's cache is cleared.
            var fileName = $"LogSynchroTestingExam_{(IsHardTesting ? "Hard" : "")}{AppConfigDataInfo.CourseId}{UnitId}{SecUnitId}{UnitTypeId}";
            // Removes the cached log for the current mode; LoadTopicList below reloads
            // testingExamLogList from the cache, so SetTestingExamLog then creates a fresh empty
            // log.
            await DeleteContentData(fileName);

            TopicList?.Clear();
            TopicCurrentIndex = 0;
            IsShowResult = false;

            // TestType is left as it is, so in consolidation mode the rebuilt list again comes
            // from hardTopicList.
            await LoadingDataOperateInfo(LoadTopicList(), "加载中");
        }

        /// <summary>
        /// 排行榜点击
        /// </summary>
        /// <returns></returns>
        public async Task RankClick()
        {
            // RankType 3 with UnitTypeId as the search id; the new window opens maximized when the
            // current window is wider than 920.
            var vm = new OtherContentViewModel
            {
                ShowViewModel = new RankViewModel { SearchId = UnitTypeId, Title = "同步测试排行榜", RankType = 3, IsNewWindow = true },
                IsMaximize = Window.GetWindow((DependencyObject)CurrentView).ActualWidth > 920
            };
            await NavigationToWindow(vm);
        }

        /// <summary>
        /// 题目选择题号
        /// </summary>
        /// <param name="args"></param>
        public async void SelectedTopicNo(SolnoroBaseEventArgs args)
        {
            if (args != null)
            {
                // Hides the result view first; the 100 ms delay gives the view time to switch
                // before the index changes.
                IsShowResult = false;
                await Task.Delay(100);
                // Setting -1 first forces the value to change, so selecting the question already
                // shown still updates the view.
                TopicCurrentIndex = -1;
                TopicCurrentIndex = args.IntValue;
            }
        }

        /// <summary>
        /// 测试完成
        /// </summary>
        /// <returns></returns>
        public async Task TestingFinished()
        {
            // Every question is marked finished as well, because the result page binds to that
            // flag.
            IsShowResult = true;

            //将题目全部标记完成（靠测试成绩页绑定展示用）
            TopicList?.ForEach(p => p.IsFinishTopic = true);

            //计算
            LoadingOperate("计算中");
            // Score = Σ(point × subCount) / Σ(subCount × 100) × 100, e.g. points 100 and 50 with
            // sub counts 1 and 2 give 200 / 300 × 100 = 66.67, which is then passed through
            // ChinaRound(0) and cast to int.
            var total = testingExamCurrent.TestResultList.Sum(p => p.QuestionPoint * p.QuestionSubCount) / testingExamCurrent.TestResultList.Sum(p => p.QuestionSubCount * 100d) * 100d;
            TestingScore = (int)total.ChinaRound(0);
            // Thresholds: above 89 is excellent, 75 to 89 good, 60 to 74 general, anything lower
            // fail; a score of 67 uses testgeneral.png.
            LevelImage = $"/Images/test{(TestingScore > 89 ? "excellent" : TestingScore > 74 ? "good" : TestingScore > 59 ? "general" : "fail")}.png";
            // A question counts as correct when its point is 100 or more; TopicNo follows the
            // order of the records.
            TopicResultList = testingExamCurrent.TestResultList?.Select((r, i) => new TestingTopicResultInfo { TopicNo = i + 1, TopicId = r.QuestionId, IsCorrect = r.QuestionPoint >= 100 }).ToBindableCollection();

            //按知识点分组
            var tList = new List<SynchroTestingTopicResultTypeInfo>();
            // Groups by the pair of knowledge id and name, so the same id with two different names
            // forms two groups.
            var tQuery = testingExamCurrent.TestResultList.GroupBy(p => new { p.KnowledgeId, p.KnowledgeName });
            foreach (var group in tQuery)
            {
                var correctNum = group.Count(t => t.QuestionPoint >= 100);//答对题数
                var topicNum = group.Count();
                // Ratio rounded to two places, e.g. 3 of 4 correct gives 0.75, labelled 良好 and
                // passing because it is above 0.74.
                var percent = (((double)correctNum) / topicNum).ChinaRound(2);
                tList.Add(new SynchroTestingTopicResultTypeInfo
                {
                    TypeId = group.Key.KnowledgeId,
                    TypeName = group.Key.KnowledgeName,
                    TopicCount = topicNum,
                    CorrectCount = correctNum,
                    TypeDesc = percent > 0.89 ? "优秀" : percent > 0.74 ? "良好" : percent > 0.59 ? "一般" : "待提高",
                    IsPass = percent > 0.74
                });
            }
            TypeResultList = tList.ToBindableCollection();

            // TestType 0 with no title gets 返回; TestType 1 offers consolidation unless the score
            // is 100; TestType 2 leaves the title as it is.
            if (TestType == 0 && string.IsNullOrEmpty(NextTestingTitle))
            {
                NextTestingTitle = "返回";
            }
            else
            {
                if (TestType == 1)
                {
                    NextTestingTitle = TestingScore >= 100 ? "返回" : "错题巩固";
                }
            }

            //计算用时
            var useTime = UseTime > -1 ? UseTime : testingExamCurrent.UsedTime;
            // Formats as mm:ss, with hh: added only when hours are non-zero, e.g. 125 s gives
            // 02:05 and 3725 s gives 01:02:05.
            var uTime = TimeSpan.FromSeconds(useTime);
            UseTimeText = $"{(uTime.Hours > 0 ? $"{uTime.Hours:D2}:" : "")}{uTime.Minutes:D2}:{uTime.Seconds:D2}";

            // Starts from the percent cached with the log; a successful upload in standard mode
            // replaces it.
            TestingPercent = $"{testingExamCurrent.ExceedPercent}%";

            // The log is stamped as finished with the score, the time and a Unix timestamp before
            // upload decides whether to send it.
            testingExamCurrent.UsedTime = useTime;
            testingExamCurrent.Point = TestingScore;
            testingExamCurrent.Timestamp = DateTime.Now.DateTimeToUnixTime(true);
            testingExamCurrent.IsFinishExam = true;

            //当前做的测试题已完成，并满足提交成功的条件，就不在请求了
            if (testingExamCurrent.IsFinishExam && testingExamCurrent.IsUpScore)
            {
                // IsFinishExam was just set, so this path is taken only when the log was already
                // uploaded, and no request is made.
                LoadingOperate("");
                return;
            }

            //将完成了的并且未提交成功的测试数据全部重新提交
            var list = testingExamLogList.Where(p => p.IsFinishExam && !p.IsUpScore)
                .Select(p => new SynchroTestingExamLogItemInfo
                {
                    TopUnitId = p.TopUnitId,
                    TwoUnitId = p.TwoUnitId,
                    ThreeUnitId = p.ThreeUnitId,
                    BookId = p.BookId,
                    ExamType = p.ExamType,
                    Point = p.Point,
                    Timestamp = p.Timestamp,
                    UsedTime = p.UsedTime,
                    TestResultList = p.TestResultList.Select(r => new SynchroTestingExamLogTestInfo
                    {
                        QuestionId = r.QuestionId,
                        QuestionType = r.QuestionType,
                        KnowledgeId = r.KnowledgeId,
                        QuestionPoint = r.QuestionPoint,
                        UsedTime = r.UsedTime,
                        AnswerList = r.AnswerList
                    }).ToList()
                }).ToList();
            // The list holds every finished, unsent log in the cache, including logs for other
            // units, copied with only the fields shown, so KnowledgeName, QuestionSubCount and the
            // status flags are not sent.
            if (list?.Count > 0)
            {
                // One request uploads all of them; nothing is saved when it returns no data, so
                // those logs stay unsent and are sent again at the next finish.
                var tResponse = await DataHandle(() => CourseService.ServiceInstance.SetSynchroTestingDataInfo(list));
                if (tResponse.Data?.Count > 0)
                {
                    if (!IsHardTesting)
                    {
                        // Consolidation mode keeps the cached percent; standard mode uses the
                        // percent from the last response entry.
                        TestingPercent = $"{tResponse.Data.LastOrDefault()?.ResultPercent}%";
                    }

                    foreach (var item in list)
                    {
                        // Each item's own ExamType decides the Hard prefix, so standard and
                        // consolidation logs are saved under separate names.
                        var fileName = $"LogSynchroTestingExam_{(item.ExamType == 2 ? "Hard" : "")}{AppConfigDataInfo.CourseId}{item.TopUnitId}{item.TwoUnitId}{item.ThreeUnitId}";
                        // The match uses each uploaded item's own exam type and Hard prefix, so
                        // every cached log is marked as sent and saved under its own name.
                        var log = testingExamLogList.SingleOrDefault(p => p.BookId == item.BookId && p.TwoUnitId == item.TwoUnitId && p.ThreeUnitId == item.ThreeUnitId && p.ExamType == item.ExamType);
                        if (log != null)
                        {
                            //标记已提交成功并保存超越百分比
                            log.IsUpScore = true;
                            // Every matched log gets the percent from the last response entry,
                            // whichever item it belongs to.
                            log.ExceedPercent = tResponse.Data.LastOrDefault()?.ResultPercent ?? 0;
                            await SaveContentInfo(log, fileName);
                        }
                    }

                    //通知测试完成
                    if (!IsHardTesting)
                    {
                        // Only the standard test sends the finish message with its score;
                        // consolidation results are not reported this way.
                        await EventAggregator.PublishOnUIThreadAsync(new TestingPraciteMessageTran { TopUnitId = UnitId, TwoUnitId = SecUnitId, ThreeUnitId = UnitTypeId, IsFinish = true, Score = TestingScore });
                    }
                }
            }
            // Clears the loading text on every path that reaches the end, whether or not the
            // upload succeeded.
            LoadingOperate("");
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// 设置题目答题记录
        /// </summary>
        public override void SetTopicLogInfo()
        {
            // Guards against an empty list and the -1 index that SelectedTopicNo sets for a
            // moment.
            if (TopicList?.Count > 0 && TopicCurrentIndex > -1)
            {
                // An existing record for the question id stops a second record being added, so
                // repeated calls are harmless.
                var tInfo = testingExamCurrent.TestResultList?.SingleOrDefault(p => p.QuestionId == TopicList[TopicCurrentIndex]?.TopicId);
                if (tInfo == null)
                {
                    // Per-question time is the total elapsed time minus the sum of the times on
                    // the saved records, each of which holds a per-question value.
                    tUseTime = testingExamCurrent.TestResultList?.Sum(p => p.UsedTime) ?? 0;
                    // Answers are split on spaces, e.g. "A C" becomes ["A","C"]; UsedTime is
                    // elapsed time minus recorded time, e.g. 90 − (30 + 25) = 35 s.
                    testingExamCurrent.TestResultList.Add(new SynchroTestingExamLogTestInfo
                    {
                        QuestionId = TopicList[TopicCurrentIndex].TopicId,
                        QuestionType = TopicList[TopicCurrentIndex].TopicType,
                        QuestionPoint = TopicList[TopicCurrentIndex].TopicScore,
                        KnowledgeId = TopicList[TopicCurrentIndex].TopicCategoryId,
                        KnowledgeName = TopicList[TopicCurrentIndex].TopicCategoryDesc,
                        QuestionSubCount = TopicList[TopicCurrentIndex].TopicSubNum,
                        UsedTime = UseTime - tUseTime,
                        AnswerList = new List<string>(TopicList[TopicCurrentIndex].MyTopicAnswer?.Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries) ?? new string[0])
                    });
                }
            }
        }

        /// <summary>
        /// 返回的操作
        /// </summary>
        /// <returns></returns>
        protected override async Task BackPageOperate()
        {
            // The first back press on an unfinished exam only shows the quit prompt; a press while
            // the prompt is visible, or after the exam is finished, goes on.
            if (!IsShowQuitPrompt && !testingExamCurrent.IsFinishExam)
            {
                IsShowQuitPrompt = true;
                return;
            }

            // In consolidation mode, back returns to the standard results through NextTesting
            // instead of leaving the page.
            if (IsHardTesting)
            {
                IsShowQuitPrompt = false;
                await NextTesting();
                return;
            }

            await base.BackPageOperate();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <returns></returns>
        protected override Task OnInitialize()
        {
            TypeTitle = "测试结果";
            // Loading runs inside the loading wrapper, which shows the loading text while
            // questions and logs are fetched.
            return LoadingDataOperateInfo(LoadTopicList(), "加载中");
        }

        /// <summary>
        /// 获取听力看图显示列表
        /// </summary>
        /// <param name="text"></param>
        /// <param name="ansText"></param>
        /// <returns></returns>
        private BindableCollection<ListenPictureSortInfo> GetListenPictureSortList(string text, string ansText)
        {
            // Returns null unless both the image text and the answer text are present.
            if (!string.IsNullOrEmpty(text) && !string.IsNullOrEmpty(ansText))
            {
                var urlList = text.Split(new[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
                var ansList = ansText.Split(new[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
                // Options are the answers sorted, e.g. answers C|A|B give options A, B, C; image 1
                // gets option A and answer C, and ElementAtOrDefault gives null when answers run
                // out.
                var opList = ansList.OrderBy(p => p);
                return urlList.Select((p, i) => new ListenPictureSortInfo
                {
                    ImgNo = i + 1,
                    OptionNo = opList.ElementAtOrDefault(i),
                    AnswerNo = ansList.ElementAtOrDefault(i),
                    TopicPictureUrl = string.IsNullOrEmpty(p) ? null : p,
                    IsPoint = i == 0
                }).ToBindableCollection();
            }
            return null;
        }

        /// <summary>
        /// 获取题目选项列表
        /// </summary>
        /// <param name="type"></param>
        /// <param name="text"></param>
        /// <returns></returns>
        private BindableCollection<AttachmentProblemItemInfo> GetTopicAttachmentProblemList(int type, string text)
        {
            // Type 1 builds image items and type 2 text items, both from "|"-separated text with
            // ids starting at 1; null text or any other type gives null.
            switch (type)
            {
                case 1:
                    return text?.Split(new[] { "|" }, StringSplitOptions.RemoveEmptyEntries)?.Select((p, i) => new AttachmentProblemItemInfo { Id = i + 1, ImageUrl = p, IsImage = true })?.ToBindableCollection();
                case 2:
                    return text?.Split(new[] { "|" }, StringSplitOptions.RemoveEmptyEntries)?.Select((p, i) => new AttachmentProblemItemInfo { Id = i + 1, Text = p })?.ToBindableCollection();
                default: return null;
            }
        }

        /// <summary>
        /// 拆分选项
        /// </summary>
        /// <param name="type"></param>
        /// <param name="cList"></param>
        /// <returns></returns>
        private BindableCollection<PraciteOptionInfo> GetTopicOptionList(int type, List<string> cList)
        {
            //列表列出
            if (new[] { 1, 4, 12, 13, 22 }.Contains(type))
            {
                // Letters follow position among the non-empty entries, so an empty second option
                // makes the third option's text letter B; the fourth entry and any later one get
                // D.
                return cList?.Where(p => !string.IsNullOrEmpty(p))?.Select((p, i) => new PraciteOptionInfo
                {
                    Letter = i == 0 ? "A" : i == 1 ? "B" : i == 2 ? "C" : "D",
                    Content = p,
                    SelectedBackground = "Transparent",
                    SelectedBorderThickness = "0"
                })?.ToBindableCollection();
            }
            //正误选项
            else if (new[] { 17, 18 }.Contains(type))
            {
                // T is shown as 相符 and any other value as 不相符.
                return cList?.Where(p => !string.IsNullOrEmpty(p))?.Select((p, i) => new PraciteOptionInfo
                {
                    Letter = i == 0 ? "A" : "B",
                    Content = p == "T" ? "相符" : "不相符",
                    SelectedBackground = "Transparent",
                    SelectedBorderThickness = "0"
                })?.ToBindableCollection();
            }
            //图片排序
            else if (type == 7)
            {
                // Picture sort options get letters and content but no selection styling.
                return cList?.Where(p => !string.IsNullOrEmpty(p))?.Select((p, i) => new PraciteOptionInfo
                {
                    Letter = i == 0 ? "A" : i == 1 ? "B" : i == 2 ? "C" : "D",
                    Content = p
                })?.ToBindableCollection();
            }
            //图片选图/图片选图过滤
            else if (new[] { 14, 21 }.Contains(type))
            {
                // Picture choice options use each entry both as content and as a network image
                // URL.
                var optionList = new List<PraciteOptionInfo>();
                var i = 0;
                foreach (var item in cList?.Where(p => !string.IsNullOrEmpty(p)))
                {
                    optionList.Add(new PraciteOptionInfo
                    {
                        Letter = i == 0 ? "A" : i == 1 ? "B" : i == 2 ? "C" : "D",
                        Content = item,
                        TopicPictureUrl = string.IsNullOrEmpty(item) ? null : item,
                        IsNetImage = true,
                        SelectedBackground = "Transparent",
                        SelectedBorderThickness = "0"
                    });
                    i += 1;
                }
                return optionList.ToBindableCollection();
            }
            // Any type not listed above gets no option list.
            return null;
        }

        /// <summary>
        /// 设置测试题目列表
        /// </summary>
        /// <returns></returns>
        private async Task SetTestingTopicList()
        {
            //获取测试所需题目信息
            var list = TestType == 2 ? hardTopicList : unitTopicList;
            // TestType 2 builds from the consolidation questions and any other value from unit
            // questions; with no questions, TopicList is left as it was.
            if (list?.Count > 0)
            {
                var topicList = new List<TestingTopicInfo>();
                foreach (var tTopic in list)
                {
                    //听力题需要显示听力对话
                    var text = new[] { 7, 11, 15 }.Contains(tTopic.TopicType) ? tTopic.QuestionReadText : tTopic.QuestionText;

                    //录音地址
                    var recordPath = Path.Combine(AppConfigDataInfo.GetSpokenTestRecordPath(), "SynchroTestingRecord", $"{AppConfigDataInfo.CourseId}");
                    // Makes sure the course's recording folder exists before each question's
                    // RecordPath points into it.
                    if (!Directory.Exists(recordPath))
                    {
                        Directory.CreateDirectory(recordPath);
                    }

                    //判断是否为上次做过的题目
                    var topicLog = testingExamCurrent.TestResultList?.SingleOrDefault(p => p.QuestionId == tTopic.TopicId);

                    //明细项
                    var tTopInfo = new TestingTopicInfo
                    {
                        TopicId = tTopic.TopicId,
                        TopicParentId = tTopic.QuestionPId,
                        TopicCategoryId = tTopic.KnowledgeId,
                        TopicCategoryDesc = tTopic.KnowledgeName,
                        TopicTitle = TestType == 2 ? "错题巩固" : TestTitle,
                        TopicTitleDesc = tTopic.QuestionDesc,
                        IsShowTitleDesc = true,
                        SubjectType = 1,
                        TopicType = tTopic.TopicType,
                        TopicSubNum = tTopic.TopicCount,
                        TopicQuestion = text,
                        FillTopicQuestion = text,
                        IsShowTopic = !new[] { 13, 18 }.Contains(tTopic.TopicType),
                        TopicOptionList = GetTopicOptionList(tTopic.TopicType, new List<string> { tTopic.OptionOneText, tTopic.OptionTwoText, tTopic.OptionThreeText, tTopic.OptionFourText }),//A,B,C,D列表项
                        IsPictureOp = new[] { 14, 21 }.Contains(tTopic.TopicType),//图片选图
                        TopicPictureUrl = tTopic.TopicType == 18 ? text : string.IsNullOrEmpty(tTopic.QuestionPicture) ? null : tTopic.QuestionPicture,
                        IsExistsPicture = tTopic.TopicType == 18 || tTopic.IsPicture == 1,
                        OptionWordList = tTopic.TopicType == 8 ? tTopic.OptionOneText?.Trim()?.Split('|')?.ToBindableCollection<string>() : null,//完形填空
                        IsExistsOpWord = tTopic.TopicType == 8,
                        AttchmentProblemType = tTopic.LigatureType,
                        LeftList = new[] { 6, 19 }.Contains(tTopic.TopicType) ? GetTopicAttachmentProblemList(new[] { 1, 3 }.Contains(tTopic.LigatureType) ? 1 : 2, text) : null,//左侧附件列表
                        RightList = new[] { 6, 19 }.Contains(tTopic.TopicType) ? GetTopicAttachmentProblemList(new[] { 2, 3 }.Contains(tTopic.LigatureType) ? 1 : 2, tTopic.AnswerText) : null,//右侧附件列表
                        PictureList = tTopic.TopicType == 16 ? GetListenPictureSortList(tTopic.QuestionReadText, tTopic.AnswerText) : null,//听力图片排序列表
                        TopicAudioUrl = tTopic.IsListen == 1 ? tTopic.VoiceUrl : (!string.IsNullOrEmpty(tTopic.QuestionVoiceId) ? tTopic.QuestionVoiceId : null),
                        TopicAudioStartTime = tTopic.StartTime > 0 ? tTopic.StartTime : -1,
                        TopicAudioEndTime = tTopic.EndTime > 0 ? tTopic.EndTime : -1,
                        IsShowAudioIcon = tTopic.IsListen == 1 || !string.IsNullOrEmpty(tTopic.QuestionVoiceId),
                        TopicAnswer = new[] { 2, 8, 9, 20 }.Contains(tTopic.TopicType) ? tTopic.AnswerText?.Replace("|", " ") : tTopic.AnswerText,
                        AttachmentAnswer = new[] { 6, 19 }.Contains(tTopic.TopicType) ? (await GetContentInfo<string>($"AttachmentTopic{tTopic.TopicId}"))?.Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries)?.Select(p => Convert.ToInt32(p))?.ToList() : null,//左侧附件选中值
                        IsUpsetAttachment = true,//打乱附件顺序
                        TopicTranslate = tTopic.TranslateText,
                        RecordPath = $"{recordPath}\\{tTopic.TopicId}",
                        TopicAnalyze = tTopic.AnalyzeText,
                        IsHasTranslate = !string.IsNullOrEmpty(tTopic.TranslateText),
                        IsEnableSelected = true,
                        TopicWidth = 700d,
                        IsThreeCountNext = true,
                        IsAnswerTopic = topicLog != null,
                        MyTopicAnswer = topicLog?.AnswerList?.Count > 0 ? string.Join(" ", topicLog.AnswerList) : null
                    };
                    // Questions with a record in the current log start as answered, with saved
                    // answers joined by spaces, the reverse of SetTopicLogInfo's split; connection
                    // types 6 and 19 restore chosen matches from the AttachmentTopic{id} cache.
                    topicList.Add(tTopInfo);
                }
                // The list is replaced as a whole instead of being filled item by item.
                TopicList = topicList.ToBindableCollection();

                //赋值用时并跳转所在页
                await Task.Delay(50);//延迟渲染时间
                // -1 marks loading; the delay above lets the view render before the index and time
                // are set.
                UseTime = -1;
                if (testingExamCurrent.TestResultList.Count > 0)
                {
                    var index = testingExamCurrent.TestResultList.Count;
                    if (index < TopicList.Count)
                    {
                        // Resumes after the last record, e.g. 3 records among 10 questions open
                        // question 4; if every question has a record, the index is left unchanged.
                        TopicCurrentIndex = index;
                    }
                }
                // Restores the elapsed time saved in the log, which is 0 for a new log unless the
                // log class sets another default.
                UseTime = testingExamCurrent.UsedTime;
            }
        }

        /// <summary>
        /// 获取测试数据
        /// </summary>
        /// <returns></returns>
        private async Task SetTestingExamLog()
        {
            // Looks for a log matching the current book, all three unit ids and TestType.
            testingExamCurrent = testingExamLogList?.SingleOrDefault(p => p.BookId == AppConfigDataInfo.CourseId && p.TopUnitId == UnitId && p.TwoUnitId == SecUnitId && p.ThreeUnitId == UnitTypeId && p.ExamType == TestType);
            if (testingExamCurrent == null)
            {
                if (testingExamLogList == null)
                {
                    testingExamLogList = new List<SynchroTestingExamLogItemInfo>();
                }
                testingExamCurrent = new SynchroTestingExamLogItemInfo
                {
                    BookId = AppConfigDataInfo.CourseId,
                    TopUnitId = UnitId,
                    TwoUnitId = SecUnitId,
                    ThreeUnitId = UnitTypeId,
                    ExamType = TestType,
                    TestResultList = new List<SynchroTestingExamLogTestInfo>()
                };
                // The new log joins the shared list, so a later TestingFinished can find it for
                // upload.
                testingExamLogList.Add(testingExamCurrent);
            }
            else
            {
                // A found log with an empty or null record list gets a new list, so Add calls have
                // a list to append to.
                if (!(testingExamCurrent.TestResultList?.Count > 0))
                {
                    testingExamCurrent.TestResultList = new List<SynchroTestingExamLogTestInfo>();
                }
            }

            await SetTestingTopicList();
        }

        /// <summary>
        /// 获取题目信息
        /// </summary>
        /// <returns></returns>
        private async Task LoadTopicList()
        {
            //1为标准测试，2为错题巩固测试
            var response = await DataHandle(() => CourseService.ServiceInstance.GetSyncTestingTopicList(UnitTypeId));
            // When the service returns no questions, loading stops here and no log is selected.
            if (response.Data?.Count > 0)
            {
                unitTopicList = response.Data;
                // Standard mode keeps only recommended questions; other modes use the full
                // response.
                if (TestType == 1)
                {
                    //推荐的题目
                    unitTopicList = response.Data.Where(p => p.TopicIsRecommand == 1)?.ToList();
                }

                // Loads both standard and Hard cached logs, since both names share this prefix.
                var list = await GetContentInfo<SynchroTestingExamLogItemInfo>(p => p.CacheName.StartsWith("LogSynchroTestingExam_"));
                testingExamLogList = list;
                // Selecting the log for the current mode then builds the question list from it.
                await SetTestingExamLog();
            }
        }

        #endregion
    }
}
