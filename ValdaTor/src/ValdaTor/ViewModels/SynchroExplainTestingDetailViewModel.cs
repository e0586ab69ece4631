/*
 * Runs a chapter test screen. It fetches the chapter's questions from the course service and loads
 * every cached exam log whose cache name starts with the course-type prefix, then picks or creates
 * the log for the current program and chapter. Questions become bindable TestingTopicInfo items
 * whose details are filled lazily, a step or two ahead of the current one. Each answered question
 * appends one entry to the current log's TestResultList, and the number of entries decides where a
 * resumed test starts. Finishing computes a weighted score and uploads finished logs not yet
 * flagged as uploaded; quitting saves the partial log.
 */
using Caliburn.Micro;
using QuaroDor;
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
using System.Windows.Controls;

namespace ValdaTor.ViewModels
{
    public class SynchroExplainTestingDetailViewModel : ViewModelBase
    {
        /// <summary>
        /// Question data returned by the service; only element 0's ExamList is used, and its order
        /// matches TopicList, so an index into one is used directly on the other.
        /// </summary>
        List<SynchroExplainTestingTopicDataInfo> unitTopicList;

        /// <summary>
        /// Cached logs for all chapters of this course type, not just the current one;
        /// TestingFinished scans it for finished logs that still need uploading.
        /// </summary>
        List<SynchroExplainTestingExamLogItemInfo> testingExamLogList;
        /// <summary>
        /// Log for the current ProgramId and ChapterId; it is the same object held in
        /// testingExamLogList, so flags set here are seen by the upload scan.
        /// </summary>
        SynchroExplainTestingExamLogItemInfo testingExamCurrent;
        /// <summary>
        /// Start of timing for the current question; it is reset after each recorded answer, so
        /// each UsedTime counts seconds since the previous record, or since construction for the
        /// first.
        /// </summary>
        DateTime dtStart = DateTime.Now;

        /// <summary>
        /// 章节Id
        /// </summary>
        public int ChapterId { get; set; }
        /// <summary>
        /// 项目Id
        /// </summary>
        public int ProgramId { get; set; }
        /// <summary>
        /// 章节名称
        /// </summary>
        public string ChapterTitle { get; set; }
        /// <summary>
        /// 课程类型：1基础课程，2强化课程
        /// </summary>
        public int CourseType { get; set; }

        bool isShowQuitPrompt;
        /// <summary>
        /// 是否显示退出提示
        /// </summary>
        public bool IsShowQuitPrompt
        {
            get { return isShowQuitPrompt; }
             set {
                ((PropertyChangedBase)this).Set<bool>(ref isShowQuitPrompt, value, "IsShowQuitPrompt");
            }
        }

        string nextTitle;
        /// <summary>
        /// 下一步
        /// </summary>
        public string NextTitle
        {
            get { return nextTitle; }
             set {
                ((PropertyChangedBase)this).Set<string>(ref nextTitle, value, "NextTitle");
            }
        }

        string rePraceTitle;
        /// <summary>
        /// 重新练习
        /// </summary>
        public string RePraceTitle
        {
            get { return rePraceTitle; }
             set {
                ((PropertyChangedBase)this).Set<string>(ref rePraceTitle, value, "RePraceTitle");
            }
        }

        BindableCollection<TestingTopicResultInfo> topicResultList;
        /// <summary>
        /// 测试习题结果
        /// </summary>
        public BindableCollection<TestingTopicResultInfo> TopicResultList
        {
            get { return topicResultList; }
             set {
                ((PropertyChangedBase)this).Set<BindableCollection<TestingTopicResultInfo>>(ref topicResultList, value, "TopicResultList");
            }
        }

        string headerDesc;
        /// <summary>
        /// 头部说明
        /// </summary>
        public string HeaderDesc
        {
            get { return headerDesc; }
             set {
                ((PropertyChangedBase)this).Set<string>(ref headerDesc, value, "HeaderDesc");
            }
        }

        int testingScore;
        /// <summary>
        /// 测试结果的分数
        /// </summary>
        public int TestingScore
        {
            get { return testingScore; }
             set {
                ((PropertyChangedBase)this).Set<int>(ref testingScore, value, "TestingScore");
            }
        }

        bool isShowResult;
        /// <summary>
        /// 测试结果，true显示
        /// </summary>
        public bool IsShowResult
        {
            get { return isShowResult; }
             set {
                ((PropertyChangedBase)this).Set<bool>(ref isShowResult, value, "IsShowResult");
            }
        }

        int useTime;
        /// <summary>
        /// 用时
        /// </summary>
        public int UseTime
        {
            get { return useTime; }
             set {
                ((PropertyChangedBase)this).Set<int>(ref useTime, value, "UseTime");
            }
        }

        int topicCurrentIndex;
        /// <summary>
        /// 当前测试习题索引
        /// </summary>
        public int TopicCurrentIndex
        {
            get { return topicCurrentIndex; }
             set {
                ((PropertyChangedBase)this).Set<int>(ref topicCurrentIndex, value, "TopicCurrentIndex");
            }
        }

        BindableCollection<TestingTopicInfo> topicList;
        /// <summary>
        /// 测试习题列表
        /// </summary>
        public BindableCollection<TestingTopicInfo> TopicList
        {
            get { return topicList; }
             set {
                ((PropertyChangedBase)this).Set<BindableCollection<TestingTopicInfo>>(ref topicList, value, "TopicList");
            }
        }

        string chapterName;
        /// <summary>
        /// 章节名称
        /// </summary>
        public string ChapterName
        {
            get { return chapterName; }
             set {
                ((PropertyChangedBase)this).Set<string>(ref chapterName, value, "ChapterName");
            }
        }

        /// <summary>
        /// Records the current question if it was answered, otherwise drops the last result entry
        /// when one exists for it, then saves the log and leaves. When called while the quit prompt
        /// is showing, BackPageOperate takes its leaving branch rather than showing the prompt
        /// again.
        /// </summary>
        public async Task QuitSave()
        {
            if (TopicList[TopicCurrentIndex].IsAnswerTopic)
            {
                SetTopicLogInfo();
            }
            else if (testingExamCurrent.TestResultList.SingleOrDefault(p => p.QuestionId == TopicList[TopicCurrentIndex].TopicId) != null)
            {
                testingExamCurrent.TestResultList.RemoveAt(testingExamCurrent.TestResultList.Count - 1);
            }
            // With CourseType 2, ProgramId 3 and ChapterId 15 the name is
            // "LogSynchroExplainTestingRaiseExam_315"; any other CourseType omits "Raise". The
            // same pattern is used by RePracite, TestingFinished and the prefix in
            // LoadTestTopicDetailInfo, so the formats must stay in step.
            string logStr = $"LogSynchroExplainTesting{(CourseType == 2 ? "Raise" : "")}Exam_{ProgramId}{ChapterId}";
            await SaveContentInfo(testingExamCurrent, logStr);
            await BackPageOperate();
        }

        /// <summary>
        /// 关闭提示
        /// </summary>
        public void CloseShow()
        {
            IsShowQuitPrompt = false;
        }

        /// <summary>
        /// 下一步
        /// </summary>
        public async Task NextTesting()
        {
            // NextTitle is only set by TestingFinished: a score of 70 or more gives "课程报告", which
            // opens the report window, and a lower score gives "回顾视频", which goes back. The exam
            // is finished by then, so BackPageOperate leaves without prompting.
            if (NextTitle == "回顾视频")
            {
                await BackPageOperate();
            }
            else if (NextTitle == "课程报告")
            {
                // The report window opens maximized only when the current window is wider than
                // 920.
                await NavigationToWindow(new OtherContentViewModel()
                {
                    ShowViewModel = new SynchroExplainTestingReportViewModel() { ChapterId = this.ChapterId, ProgramId = this.ProgramId, ChapterName = ChapterName, IsNewWindow = true },
                    IsMaximize = Window.GetWindow((DependencyObject)this.CurrentView).ActualWidth > 920
                }, true);
            }
        }

        /// <summary>
        /// Deletes this chapter's cached log and reloads. The reload reads the cache again, finds
        /// no log for this chapter, creates an empty one, and so restarts the test at question 0.
        /// </summary>
        public async Task RePracite()
        {
            await DeleteContentData($"LogSynchroExplainTesting{(CourseType == 2 ? "Raise" : "")}Exam_{ProgramId}{ChapterId}");
            TopicList?.Clear();
            IsShowResult = false;
            LoadingOperate("加载中");
            await Task.Delay(100);
            await LoadTestTopicDetailInfo();
            LoadingOperate();
        }

        /// <summary>
        /// Setting the index to -1 first makes the second assignment a real change, so the view is
        /// notified even when the chosen number equals the current index; Caliburn's Set raises no
        /// notification for an equal value.
        /// </summary>
        public async void SelectedTopicNo(SolnoroBaseEventArgs args)
        {
            if (args != null)
            {
                IsShowResult = false;
                await Task.Delay(100);
                TopicCurrentIndex = -1;
                TopicCurrentIndex = args.IntValue;
            }
        }

        /// <summary>
        /// Marks every question finished, scores the recorded results, sets the result texts, then
        /// uploads pending logs unless the current one is already uploaded.
        /// </summary>
        public async Task TestingFinished()
        {
            IsShowResult = true;
            TopicList?.ForEach(p => p.IsFinishTopic = true);
            LoadingOperate("计算中");
            //根据当前信息，重新生成试卷信息，存储试卷结果信息
            double resultTemp = testingExamCurrent.TestResultList.Sum(p => p.QuestionPoint * p.QuestionSubCount);
            double totalTemp = testingExamCurrent.TestResultList.Sum(p => p.QuestionSubCount * 100);
            TestingScore = (int)(resultTemp / totalTemp * 100).ChinaRound(0);
            // 70 is the pass mark for both the header text and the next step.
            HeaderDesc = TestingScore >= 70 ? "恭喜您完成本次课程的强化习题" : "很遗憾，您没有通过本课程的测试";
            // A question counts as correct only at 100 points or more; TopicNo is 1-based in
            // result order.
            TopicResultList = testingExamCurrent.TestResultList?.Select((r, i) => new TestingTopicResultInfo() { TopicNo = i + 1, TopicId = r.QuestionId, IsCorrect = r.QuestionPoint >= 100 }).ToBindableCollection();
            RePraceTitle = "重新练习";
            NextTitle = TestingScore >= 70 ? "课程报告" : "回顾视频";
            //记录测试记录的分数，避免本地无记录上传失败
            testingExamCurrent.Point = TestingScore;
            testingExamCurrent.Timestamp = ShaneControl.Common.CommonExtension.DateTimeToUnixTime(DateTime.Now);
            testingExamCurrent.IsFinishExam = true;
            // IsFinishExam was just set, so this returns whenever the current log was already
            // uploaded, for example when a completed and uploaded chapter is reopened; nothing is
            // sent then.
            if (testingExamCurrent.IsFinishExam && testingExamCurrent.IsUpScore)
            {
                LoadingOperate();
                return;
            }
            // The current log is included here because it sits in testingExamLogList and was just
            // marked finished. The copies carry points, times and answers, but not
            // QuestionSubCount or the two flags.
            var testExamLogListTemp = testingExamLogList.Where(p => p.IsFinishExam && !p.IsUpScore).Select(p =>//只考虑上传当前科目的考试记录
            new SynchroExplainTestingExamLogItemInfo
            {
                ChapterId = p.ChapterId,
                ProgramId = p.ProgramId,
                Point = p.Point,
                Timestamp = p.Timestamp,
                UsedTime = p.UsedTime,
                TestResultList = p.TestResultList.Select(r => new SynchroExplainTestingExamLogTestInfo()
                {
                    QuestionId = r.QuestionId,
                    QuestionType = r.QuestionType,
                    KnowledgeId = r.KnowledgeId,
                    QuestionPoint = r.QuestionPoint,
                    UsedTime = r.UsedTime,
                    AnswerList = r.AnswerList,
                })?.ToList()
            })?.ToList();
            if (testExamLogListTemp?.Count > 0)
            {
                // The upload counts as successful only when the returned Data has at least one
                // item; otherwise no log is flagged and they stay pending for a later finish.
                var upResultInfo = await DataHandle(() => CourseService.ServiceInstance.SetSynchroExplainTestingDataInfo(testExamLogListTemp));
                if (upResultInfo.Data?.Count > 0)
                {
                    // Each uploaded log's original is flagged IsUpScore and saved under its own
                    // program and chapter cache name. The event is published once per log, always
                    // with the current TestingScore.
                    foreach (var item in testExamLogListTemp)
                    {
                        string logStr = $"LogSynchroExplainTesting{(CourseType == 2 ? "Raise" : "")}Exam_{item.ProgramId}{item.ChapterId}";
                        var localExamInfo = testingExamLogList.SingleOrDefault(p => p.ChapterId == item.ChapterId && p.ProgramId == item.ProgramId);
                        if (localExamInfo != null)
                        {
                            localExamInfo.IsUpScore = true;
                            await SaveContentInfo(localExamInfo, logStr);
                            await EventAggregator.PublishOnUIThreadAsync(new SynchroExplainTestInfoTran() { IsMaths = true, SyncTestingScore = TestingScore });
                        }
                    }

                }
            }
            LoadingOperate();
        }

        /// <summary>
        /// 设置当前习题日志
        /// </summary>
        public override void SetTopicLogInfo()
        {
            if (TopicList?.Count > 0 && TopicCurrentIndex > -1)
            {
                if (testingExamCurrent.TestResultList?.SingleOrDefault(p => p.QuestionId == TopicList[TopicCurrentIndex]?.TopicId) == null)
                {
                    TopicList[TopicCurrentIndex].IsFinishTopic = true;
                    // Elapsed seconds are truncated, and the same value is added to the log's
                    // total UsedTime.
                    int usedTime = (int)(DateTime.Now - dtStart).TotalSeconds;
                    testingExamCurrent.TestResultList.Add(new SynchroExplainTestingExamLogTestInfo()
                    {
                        QuestionId = TopicList[TopicCurrentIndex].TopicId,
                        QuestionType = TopicList[TopicCurrentIndex].TopicType,
                        QuestionPoint = TopicList[TopicCurrentIndex].TopicScore,
                        KnowledgeId = TopicList[TopicCurrentIndex].TopicCategoryId,
                        QuestionSubCount = TopicList[TopicCurrentIndex].TopicSubNum,
                        UsedTime = usedTime,
                        AnswerList = new List<string>(TopicList[TopicCurrentIndex].MyTopicAnswer?.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries) ?? new string[0])
                    });
                    testingExamCurrent.UsedTime += usedTime;
                    dtStart = DateTime.Now;
                }
                // Starts LaTeX image conversion for the question two ahead if it is neither
                // answered nor finished, then fills the question one ahead. For example, recording
                // index 3 converts images for 5 and fills 4, so the next question is ready when
                // shown.
                if (TopicCurrentIndex + 2 <= TopicList.Count - 1 && !TopicList[TopicCurrentIndex + 2].IsAnswerTopic && !TopicList[TopicCurrentIndex + 2].IsFinishTopic)
                {
                    CrossUIThreadShow(async () =>
                    {
                        // Indexes ExamList with the TopicList index; both lists come from the same
                        // source order.
                        await Task.WhenAll(SetConvertImageTask(unitTopicList[0].ExamList.ToList()[TopicCurrentIndex + 2]));
                    });
                }
                if (TopicCurrentIndex + 1 <= TopicList.Count - 1 && !TopicList[TopicCurrentIndex + 1].IsAnswerTopic && !TopicList[TopicCurrentIndex + 1].IsFinishTopic)
                {
                    SetTopicInfo(TopicCurrentIndex + 1);
                }
            }
        }

        /// <summary>
        /// 返回页操作
        /// </summary>
        protected override async Task BackPageOperate()
        {
            // With an unfinished log, the first back request only shows the quit prompt. A second
            // request while it is showing, a finished exam or no log at all closes the prompt and
            // navigates back.
            if (!IsShowQuitPrompt && testingExamCurrent != null && !testingExamCurrent.IsFinishExam)
            {
                IsShowQuitPrompt = true;
            }
            else
            {
                CloseShow();
                await base.BackPageOperate();
            }
        }

        protected override Task OnInitialize()
        {
            // Loads questions and logs behind a loading indicator labelled "加载中".
            return LoadingDataOperateInfo(LoadTestTopicDetailInfo(), "加载中");
        }

        /// <summary>
        /// 获取习题选项列表
        /// </summary>
        BindableCollection<PraciteOptionInfo> GetTopicOptionList(int type, List<string> cList)
        {
            if (new int[] { 1, 4, 12, 13, 22 }.Contains(type))
            {
                return cList?.Where(p => !string.IsNullOrEmpty(p))?.Select((p, i) => new PraciteOptionInfo() { Letter = i == 0 ? "A" : i == 1 ? "B" : i == 2 ? "C" : "D", Content = p, SelectedBackground = "Transparent", SelectedBorderThickness = "0" })?.ToBindableCollection();
            }
            else if (new int[] { 17, 18, 43, 55 }.Contains(type))
            {
                // Two-choice types: the first option gets A and the others B, and "T" maps to one
                // label while any other value maps to the other.
                return cList?.Where(p => !string.IsNullOrEmpty(p))?.Select((p, i) => new PraciteOptionInfo() { Letter = i == 0 ? "A" : "B", Content = new int[] { 39 }.Contains(type) ? (p == "T" ? "正确" : "错误") : (p == "T" ? "相符" : "不相符"), SelectedBackground = "Transparent", SelectedBorderThickness = "0" })?.ToBindableCollection();
            }
            else if (type == 7)
            {
                // Same lettering as the first branch, without the transparent selection styling.
                return cList?.Where(p => !string.IsNullOrEmpty(p))?.Select((p, i) => new PraciteOptionInfo() { Letter = i == 0 ? "A" : i == 1 ? "B" : i == 2 ? "C" : "D", Content = p })?.ToBindableCollection();
            }
            else if (new int[] { 14, 21, 37, 39, 52, 53 }.Contains(type))
            {
                // Picture options: each option string serves both as content and as a network
                // image URL, and types 39 and 53 are also flagged IsUniform.
                List<PraciteOptionInfo> listTemp = new List<PraciteOptionInfo>();
                int i = 0;
                foreach (var item in cList?.Where(p => !string.IsNullOrEmpty(p)))
                {
                    listTemp.Add(new PraciteOptionInfo() { Letter = i == 0 ? "A" : i == 1 ? "B" : i == 2 ? "C" : "D", Content = item, TopicPictureUrl = string.IsNullOrEmpty(item) ? null : item, IsNetImage = true, IsUniform = new int[] { 39, 53 }.Contains(type), SelectedBackground = "Transparent", SelectedBorderThickness = "0" });
                    i++;
                }
                return listTemp.ToBindableCollection();
            }
            return null;
        }
        /// <summary>
        /// 设置习题信息
        /// </summary>
        void SetTopicInfo(int index)
        {
            if (index > -1)
            {
                var topicList = unitTopicList[0].ExamList.ToList();
                if (topicList?.Count > 0)
                {
                    var tTopic = topicList[index];
                    // For the listed types the QuestionRead text is shown instead of Question.
                    string topicStr = new int[] { 3, 4, 7, 11, 25, 28, 29 }.Contains(tTopic.Type) ? tTopic.QuestionRead : tTopic.Question;
                    // Makes sure the per-course "SynchroTestingRecord" folder exists under the
                    // spoken test record path before the question is shown.
                    string recordPath = Path.Combine(AppConfigDataInfo.GetSpokenTestRecordPath(), "SynchroTestingRecord", $"{AppConfigDataInfo.CourseId}");
                    if (!Directory.Exists(recordPath))
                    {
                        Directory.CreateDirectory(recordPath);
                    }
                    var testTopicInfo = testingExamCurrent.TestResultList.SingleOrDefault(p => p.QuestionId == tTopic.Id);
                    // Doubling each newline puts a blank line between source lines in the
                    // displayed text.
                    TopicList[index].TopicQuestion = topicStr.Replace("\n", "\n\n");
                    TopicList[index].FillTopicQuestion = topicStr.Replace("\n", "\n\n");
                    TopicList[index].IsShowTopic = !new int[] { 13, 18 }.Contains(tTopic.Type);
                    TopicList[index].TopicOptionList = GetTopicOptionList(tTopic.Type, tTopic.Option);
                    TopicList[index].TopicImageList = tTopic.QuestionImgList?.Select(p => new TopicImageInfo() { ImgUrl = p.Url, ImgWidth = p.Width, ImgHeight = p.Height })?.ToList();
                    // For the listed types an answer such as "A|C" becomes "A C", the same
                    // space-separated format as MyTopicAnswer.
                    TopicList[index].TopicAnswer = new int[] { 2, 8, 9, 20, 40, 54 }.Contains(tTopic.Type) ? tTopic.Answer.Replace("|", " ") : tTopic.Answer;
                    TopicList[index].TopicTranslate = tTopic.Translate;
                    TopicList[index].TopicAnalyze = tTopic.Analyze;
                    TopicList[index].TopicExplain = tTopic.Explain;
                    TopicList[index].TopicExplainImageList = tTopic.ExplainImageList?.Select(p => new TopicImageInfo() { ImgUrl = p.Url, ImgWidth = p.Width, ImgHeight = p.Height })?.ToList();
                    TopicList[index].TopicRemark = tTopic.Remark;
                    TopicList[index].TopicAnswerInfo = tTopic.Info;
                    TopicList[index].IsHasAnalyze = !string.IsNullOrEmpty(tTopic.Analyze);
                    TopicList[index].IsHasTranslate = !string.IsNullOrEmpty(tTopic.Translate);
                    TopicList[index].IsHasExplain = !string.IsNullOrEmpty(tTopic.Explain);
                    TopicList[index].IsHasRemark = !string.IsNullOrEmpty(tTopic.Remark);
                    TopicList[index].IsEnableSelected = true;
                    TopicList[index].TopicWidth = 700;
                    TopicList[index].IsShowAnswerInfo = true;
                    TopicList[index].IsOnlyButton = true;
                    // A question with a logged result is marked answered, and it counts as
                    // finished only if that result holds at least one answer; MyTopicAnswer is
                    // rebuilt by joining the answers with spaces.
                    TopicList[index].IsAnswerTopic = testTopicInfo != null;
                    TopicList[index].MyTopicAnswer = testTopicInfo?.AnswerList?.Count > 0 ? string.Join(" ", testTopicInfo.AnswerList) : null;
                    TopicList[index].IsFinishTopic = testTopicInfo?.AnswerList?.Count > 0;
                }
            }
        }

        /// <summary>
        /// Returns one Task.Run per LaTeX string that has no local image yet; a null or empty list
        /// gives no tasks. Because Select is deferred, the tasks start only when the sequence is
        /// enumerated, here by AddRange.
        /// </summary>
        IEnumerable<Task> SetConvertImageTask(List<string> strList)
        {
            return strList?.Count > 0 ? strList.Where(p => !LaTeXManager.ManagerInstance.IsLocalLaTeXImage(p)).Select(p => Task.Run(() => { LaTeXManager.ManagerInstance.ConvertToImageByWeb(p); })) : new List<Task>();
        }

        /// <summary>
        /// Gathers conversion tasks for the LaTeX found in the question text, analysis,
        /// explanation, remark, four options and answer; a null question gives an empty list.
        /// </summary>
        IEnumerable<Task> SetConvertImageTask(MathsTestingTopicInfo info)
        {
            List<Task> taskList = new List<Task>();
            if (info != null)
            {
                string topicStr = new int[] { 3, 4, 7, 11, 25, 28, 29 }.Contains(info.Type) ? info.QuestionRead : info.Question;
                taskList.AddRange(SetConvertImageTask(LaTeXManager.ManagerInstance.LaTeXStringList(topicStr)));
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
        /// 设置测试习题列表数据
        /// </summary>
        async Task SetTestingTopicList()
        {
            if (unitTopicList?.Count > 0)
            {
                var topicList = unitTopicList[0].ExamList.ToList();
                if (topicList?.Count > 0)
                {
                    int currentIndex = testingExamCurrent.TestResultList.Count;
                    List<Task> taskList = new List<Task>();
                    topicList.ForEach(p => taskList.AddRange(SetConvertImageTask(p)));
                    await Task.WhenAll(taskList);
                    TopicList = topicList.Select(p => new TestingTopicInfo()
                    {
                        TopicId = p.Id,
                        TopicParentId = p.ParentQId,
                        TopicCategoryId = p.KnowledgeId,
                        TopicCategoryDesc = p.KnowledgeName,
                        TopicTitle = ChapterTitle,
                        TopicTitleDesc = p.QuestionDesc,
                        SubjectType = 3,
                        TopicType = p.Type,
                        TopicSubNum = p.Grade,
                        IsPictureOp = new int[] { 14, 21, 39, 53 }.Contains(p.Type),
                        OptioShowType = p.OptionShowType
                    })?.ToBindableCollection();
                    // Fills indexes below min(currentIndex + 2, Count). For example, 3 results out
                    // of 10 questions fill indexes 0 to 4 and start at 3; 10 results out of 10
                    // fill all and go straight to TestingFinished.
                    for (int i = 0; i < (currentIndex + 2 >= TopicList.Count ? TopicList.Count : currentIndex + 2); i++)
                    {
                        SetTopicInfo(i);
                    }
                    if (currentIndex >= TopicList.Count)
                    {
                        await TestingFinished();
                    }
                    else
                    {
                        TopicCurrentIndex = currentIndex;
                    }
                }
            }
        }

        /// <summary>
        /// Finds the log for this program and chapter or creates one, adding it to
        /// testingExamLogList so the upload scan in TestingFinished sees it.
        /// </summary>
        async Task SetTestingExamLog()
        {
            testingExamCurrent = testingExamLogList?.SingleOrDefault(p => p.ProgramId == ProgramId && p.ChapterId == ChapterId);
            if (testingExamCurrent == null)
            {
                if (testingExamLogList == null)
                {
                    testingExamLogList = new List<SynchroExplainTestingExamLogItemInfo>();
                }
                testingExamCurrent = new SynchroExplainTestingExamLogItemInfo()
                {
                    ChapterId = ChapterId,
                    ProgramId = ProgramId,
                    TestResultList = new List<SynchroExplainTestingExamLogTestInfo>()
                };
                testingExamLogList.Add(testingExamCurrent);
            }
            else if (testingExamCurrent.TestResultList?.Count > 0 == false)
            {
                testingExamCurrent.TestResultList = new List<SynchroExplainTestingExamLogTestInfo>();
            }
            await SetTestingTopicList();
        }

        /// <summary>
        /// 加载测试习题详细信息
        /// </summary>
        async Task LoadTestTopicDetailInfo()
        {
            var result = await DataHandle(() => CourseService.ServiceInstance.GetCourseTestTopicDataInfo(ChapterId));
            if (result.Data?.Count > 0)
            {
                unitTopicList = result.Data;
                string logStr = $"LogSynchroExplainTesting{(CourseType == 2 ? "Raise" : "")}Exam_";
                testingExamLogList = await GetContentInfo<SynchroExplainTestingExamLogItemInfo>(p => p.CacheName.StartsWith(logStr));
                await SetTestingExamLog();
            }
        }
    }
}
