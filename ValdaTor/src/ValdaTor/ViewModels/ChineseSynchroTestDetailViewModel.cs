/*
 * Runs one chapter's Chinese synchronized self-test. OnInitialize fetches the chapter's topics
 * from the course service, loads all cached logs whose cache name starts with
 * LogChineseSynchroTest_, picks or creates the log for this unit and chapter, and turns each topic
 * into a bindable TestingTopicInfo with earlier answers restored. As topics are answered,
 * SetTopicLogInfo appends results and elapsed seconds to that shared log object. QuitSave caches a
 * partial log, while TestingFinished scores the log, fills the result page, and uploads and
 * re-caches every finished log not yet uploaded. BackPageOperate steps from the quit prompt to the
 * result page to real navigation, and the isFinished flag decides whether TestingFinished first
 * rebuilds the topic list or shows results at once.
 */
using Caliburn.Micro;
using QuaroDor;
using RenraVex;
using ShaneControl;
using ShaneControl.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace ValdaTor.ViewModels
{
    /// <summary>
    /// 语文同步自测详细视图模型
    /// </summary>
    public class ChineseSynchroTestDetailViewModel : ViewModelBase
    {
        /// <summary>
        /// 单元自测试题列表
        /// </summary>
        private List<ChineseTestingTopicInfo> unitTopicList;

        /// <summary>
        /// 单元自测提升记录列表
        /// </summary>
        private List<ChineseSynchroTestLogItemInfo> testingExamLogList;

        /// <summary>
        /// 当前单元自测记录
        /// </summary>
        private ChineseSynchroTestLogItemInfo testingExamCurrent;

        #region 自测相关属性

        /// <summary>
        /// 单元ID
        /// </summary>
        public int UnitId { get; set; }

        /// <summary>
        /// Chapter under test: it selects the topics fetched from the service, is stored as the
        /// log's TwoUnitId, and is part of the cache key and of the messages published to other
        /// view models.
        /// </summary>
        public int ChapterId { get; set; }

        /// <summary>
        /// Used as the title of every topic built in SetTestingTopicList.
        /// </summary>
        public string ChapterTitle { get; set; }

        /// <summary>
        /// 是否为最后一个训练项
        /// </summary>
        public bool IsLast { get; set; }

        /// <summary>
        /// While this is true, BackPageOperate skips its own checks and falls through to the base
        /// navigation, so a back action taken with the prompt open really leaves the page.
        /// </summary>
        private bool isShowQuitPrompt;
        /// <summary>
        /// 是否显示退出提示提示
        /// </summary>
        public bool IsShowQuitPrompt
        {
            get { return isShowQuitPrompt; }
            set { Set(ref isShowQuitPrompt, value); }
        }

        private bool isPassTest;
        /// <summary>
        /// 自测是否通过
        /// </summary>
        public bool IsPassTest
        {
            get { return isPassTest; }
            set { Set(ref isPassTest, value); }
        }

        private string nextTestingTitle;
        /// <summary>
        /// 下一项标题
        /// </summary>
        public string NextTestingTitle
        {
            get { return nextTestingTitle; }
            set { Set(ref nextTestingTitle, value); }
        }

        private BindableCollection<TestingTopicResultInfo> topicResultList;
        /// <summary>
        /// 自测结果题目列表
        /// </summary>
        public BindableCollection<TestingTopicResultInfo> TopicResultList
        {
            get { return topicResultList; }
            set { Set(ref topicResultList, value); }
        }

        private string testingPercent;
        /// <summary>
        /// 自测超越人数百分比
        /// </summary>
        public string TestingPercent
        {
            get { return testingPercent; }
            set { Set(ref testingPercent, value); }
        }

        private string useTimeText;
        /// <summary>
        /// 自测用时
        /// </summary>
        public string UseTimeText
        {
            get { return useTimeText; }
            set { Set(ref useTimeText, value); }
        }

        private string imgFlower3;
        /// <summary>
        /// 三朵花是否开的图片
        /// </summary>
        public string ImgFlower3
        {
            get { return imgFlower3; }
            set { Set(ref imgFlower3, value); }
        }

        private string imgFlower2;
        /// <summary>
        /// 两朵花是否开的图片
        /// </summary>
        public string ImgFlower2
        {
            get { return imgFlower2; }
            set { Set(ref imgFlower2, value); }
        }

        private string imgFlower1;
        /// <summary>
        /// 一朵花是否开的图片
        /// </summary>
        public string ImgFlower1
        {
            get { return imgFlower1; }
            set { Set(ref imgFlower1, value); }
        }

        private int testingScore;
        /// <summary>
        /// 自测分数
        /// </summary>
        public int TestingScore
        {
            get { return testingScore; }
            set { Set(ref testingScore, value); }
        }

        private bool isShowResult;
        /// <summary>
        /// 是否显示自测结果
        /// </summary>
        public bool IsShowResult
        {
            get { return isShowResult; }
            set { Set(ref isShowResult, value); }
        }

        /// <summary>
        /// SetTestingTopicList sets this to -1 while it rebuilds the list, and TestingFinished
        /// treats -1 as "use the time stored in the log instead".
        /// </summary>
        private int useTime;
        /// <summary>
        /// 自测用时
        /// </summary>
        public int UseTime
        {
            get { return useTime; }
            set { Set(ref useTime, value); }
        }

        /// <summary>
        /// -1 means no current topic; SetTopicLogInfo records nothing at -1, and SelectedTopicNo
        /// passes through -1 before setting the chosen index.
        /// </summary>
        private int topicCurrentIndex;
        /// <summary>
        /// 当前自测题目序号
        /// </summary>
        public int TopicCurrentIndex
        {
            get { return topicCurrentIndex; }
            set { Set(ref topicCurrentIndex, value); }
        }

        private BindableCollection<TestingTopicInfo> topicList;
        /// <summary>
        /// 题目列表
        /// </summary>
        public BindableCollection<TestingTopicInfo> TopicList
        {
            get { return topicList; }
            set { Set(ref topicList, value); }
        }

        /// <summary>
        /// 保存自测内容
        /// </summary>
        /// <returns></returns>
        public async Task QuitSave()
        {
            // The on-screen elapsed time overwrites the time that SetTopicLogInfo has been adding
            // up in the log.
            testingExamCurrent.UsedTime = UseTime;

            await Task.Delay(100);

            //如果已经做完最后一题并未显示结果未发现中断直接保存记录
            if (this.TopicList[TopicCurrentIndex].IsAnswerTopic)
            {
                // An answered current topic is recorded now, and SetTopicLogInfo skips it if its
                // id is already logged. Otherwise, if the unanswered current topic already has a
                // result, the last result in the list is removed, on the assumption that the last
                // result belongs to that topic.
                SetTopicLogInfo();
            }
            else if (testingExamCurrent.TestResultList.SingleOrDefault(p => p.QuestionId == this.TopicList[TopicCurrentIndex].TopicId) != null)
            {
                //如果进入了最后一题但未提交答案，直接删掉最后一题的记录
                testingExamCurrent.TestResultList.RemoveAt(testingExamCurrent.TestResultList.Count - 1);
            }

            // The key joins course id, unit id and chapter id with no separator. For example,
            // course 3, unit 12 and chapter 4 give LogChineseSynchroTest_3124. RePracite builds
            // the same key, and TestingFinished builds it from each log's BookId, UnitId and
            // TwoUnitId.
            string cacheName = string.Format("LogChineseSynchroTest_{0}{1}{2}", AppConfigDataInfo.ChineseCourseId, UnitId, ChapterId);

            await SaveContentInfo(testingExamCurrent, cacheName);

            // With the prompt still shown this goes straight to base navigation; otherwise
            // BackPageOperate may open the prompt or the result page instead of leaving.
            await BackPageOperate();
        }

        /// <summary>
        /// 退出提示取消
        /// </summary>
        public void CloseShow()
        {
            // Hiding the prompt means the next back action on an unfinished test opens it again,
            // because BackPageOperate checks this flag first.
            IsShowQuitPrompt = false;
        }

        /// <summary>
        /// 下一训练
        /// </summary>
        public async Task NextPracite()
        {
            // With the log finished and results shown, this leaves the page. The next-training
            // message follows only when this is not the last training item.
            await BackPageOperate();

            if (!IsLast)
            {
                //显示下一训练
                await EventAggregator.PublishOnUIThreadAsync(new TestingPraciteMessageTran
                {
                    TopUnitId = UnitId,
                    TwoUnitId = ChapterId,
                    IsNextTesting = true
                });
            }
        }

        /// <summary>
        /// 重做
        /// </summary>
        public async Task RePracite()
        {
            //删除作答日志信息
            await DeleteContentData(string.Format("LogChineseSynchroTest_{0}{1}{2}", AppConfigDataInfo.ChineseCourseId, UnitId, ChapterId));

            // This clears the in-memory logs of every chapter, not only this one. The reload below
            // reads the other chapters back from cache, and this chapter, whose cache entry was
            // just deleted, starts with a new empty log.
            testingExamLogList?.Clear();

            this.TopicList?.Clear();

            IsShowResult = false;

            // This is the same loading path as OnInitialize. isFinished is left as it is, so a
            // fully answered reload would go straight to results.
            await LoadingDataOperateInfo(LoadSynchroTestTopicInfo(), "加载中");
        }

        /// <summary>
        /// 查看排名
        /// </summary>
        /// <returns></returns>
        public async Task SearchRankList()
        {
            // Opens this chapter's rank list in a new window, maximized when the window hosting
            // the current view is wider than 920.
            await NavigationToWindow(new OtherContentViewModel
            {
                ShowViewModel = new SynchroTestPracticeRankViewModel
                {
                    ChapterId = ChapterId,
                    IsNewWindow = true
                },
                IsMaximize = System.Windows.Window.GetWindow((System.Windows.DependencyObject)CurrentView).ActualWidth > 920
            }, true);
        }

        /// <summary>
        /// 选择题目
        /// </summary>
        /// <param name="args"></param>
        public async void SelectedTopicNo(SolnoroBaseEventArgs args)
        {
            // A null argument leaves the current topic and the result page unchanged.
            if (args != null)
            {
                // The result page is hidden so the chosen topic becomes visible.
                this.IsShowResult = false;

                await Task.Delay(100);

                // Setting -1 first moves the index twice, so it does not stay unchanged when the
                // chosen topic is already current.
                this.TopicCurrentIndex = -1;

                this.TopicCurrentIndex = args.IntValue;
            }
        }
        #endregion

        /// <summary>
        /// 自测完成
        /// </summary>
        public async Task TestingFinished()
        {
            //题目尚未全部加载时重新加载题目列表
            if (!this.isFinished)
            {
                // On the first call after a resumed session, the flag is set before rebuilding. If
                // SetTestingTopicList then finds every topic answered, it calls back into this
                // method, which now shows results. If topics remain, it clears the flag again and
                // returns to the topic at the index equal to the number of logged results.
                this.isFinished = true;

                // The current items are cleared before SetTestingTopicList assigns a freshly built
                // collection.
                this.TopicList.Clear();

                await SetTestingTopicList();

                // No scoring happens on this call; the nested call does it once all topics are
                // answered.
                return;
            }

            //显示结果
            IsShowResult = true;

            //全部题目标识为已完成
            TopicList?.ForEach(p => p.IsFinishTopic = true);

            // Shows the loading text while scoring and uploading; it is cleared at the end of the
            // method.
            LoadingOperate("计算中");

            //自测得分及测试结果
            var score = this.testingExamCurrent.TestResultList.Sum(p => p.QuestionPoint * p.QuestionSubCount);

            // Each result is weighted by its sub-count. For example, points 100 and 50 with
            // sub-counts 2 and 1 give a score of 250 out of a full 300, which is 83.33 percent.
            var full = this.testingExamCurrent.TestResultList.Sum(p => p.QuestionSubCount * 100);

            // This is the truncated percentage, 83 in the example above.
            var _testingScore = (int)(((double)score / (double)full) * 100);

            // A truncated 99 is kept as 99, so a result between 99 and 100 is never passed to
            // ChinaRound. Any other value comes from passing the exact percentage, such as 83.33,
            // to ChinaRound with zero digits.
            this.TestingScore = _testingScore == 99 ? 99 : (int)((double)score / (double)full * 100).ChinaRound(0);

            // The pass mark is 60, which matches the first flower's threshold below.
            this.IsPassTest = this.TestingScore >= 60;

            // The flowers open above 59, 74 and 89. A score of 83 opens the first two and leaves
            // the third unopened.
            this.ImgFlower1 = "/Images/level" + (this.TestingScore > 59 ? "" : "un") + "flower.png";

            this.ImgFlower2 = "/Images/level" + (this.TestingScore > 74 ? "" : "un") + "flower.png";

            this.ImgFlower3 = "/Images/level" + (this.TestingScore > 89 ? "" : "un") + "flower.png";

            //显示结果统计
            this.TopicResultList = this.TopicList?.Select((r, i) => new TestingTopicResultInfo
            {
                TopicNo = i + 1,
                TopicId = r.TopicId,
                IsCorrect = r.TopicScore >= 100
            }).ToBindableCollection();

            // The last training item offers a plain return instead of moving on.
            this.NextTestingTitle = this.IsLast ? "返回" : "下一训练";

            //记录实际用时
            var actualUseTime = this.UseTime > -1 ? this.UseTime : this.testingExamCurrent.UsedTime;

            // UseTime is -1 when results were reached directly from SetTestingTopicList, and then
            // the time saved in the log is used.
            var uTime = TimeSpan.FromSeconds(actualUseTime);
            // Hours appear only when nonzero. For example, 3725 seconds shows as 01:02:05 and 125
            // seconds as 02:05.
            this.UseTimeText = string.Format("{0}{1:D2}:{2:D2}", uTime.Hours > 0 ? string.Format("{0:D2}:", uTime.Hours) : "", uTime.Minutes,
                uTime.Seconds);

            // This is the exceed percentage already stored in the log; it is replaced when the
            // upload below returns data.
            this.TestingPercent = this.testingExamCurrent.ExceedPercent + "%";

            //保存记录答题记录并进行本地缓存
            this.testingExamCurrent.UsedTime = actualUseTime;
            // Score, Unix timestamp and finished flag go onto the shared log object, which is also
            // in testingExamLogList. upList therefore includes it unless its IsUpScore is already
            // set.
            this.testingExamCurrent.Point = this.TestingScore;
            this.testingExamCurrent.Timestamp = DateTime.Now.DateTimeToUnixTime(true);
            this.testingExamCurrent.IsFinishExam = true;

            // upList covers the logs of all cached chapters, so earlier finished logs whose upload
            // did not succeed are sent again along with this one.
            var upList = this.testingExamLogList.Where(p => p.IsFinishExam && !p.IsUpScore).ToList();

            // With nothing pending, neither the upload nor the re-caching runs. The copies sent
            // leave out results of question types 1, 16 and 17, while the cached logs keep them.
            if (upList?.Count > 0)
            {
                //上传答题记录
                var result = await this.DataHandle(() => RaldaVel.CourseService.ServiceInstance.SetChineseSynchroTestLogInfo(
                    upList.Select(p => new ChineseSynchroTestLogItemInfo
                    {
                        BookId = p.BookId,
                        UnitId = p.UnitId,
                        TwoUnitId = p.TwoUnitId,
                        ExceedPercent = p.ExceedPercent,
                        IsFinishExam = p.IsFinishExam,
                        IsUpScore = p.IsUpScore,
                        Point = p.Point,
                        Timestamp = p.Timestamp,
                        UsedTime = p.UsedTime,
                        WordId = p.WordId,
                        TestResultList = p.TestResultList.Where(r => !new[] { 1, 16, 17 }.Contains(r.QuestionType)).ToList()
                    })), true);

                if (result?.Data?.Count > 0)
                {
                    // Only the last returned item's ResultPercent is used, both for display and
                    // for every uploaded log.
                    this.TestingPercent = result.Data.LastOrDefault()?.ResultPercent + "%";

                    //更新排名信息
                    foreach (var item in upList)
                    {
                        // Logs are matched on book, unit and chapter, and each match gets the same
                        // last ResultPercent, or 0 when that is missing.
                        var info1 = this.testingExamLogList.SingleOrDefault(p => p.BookId == item.BookId
                                                                              && p.TwoUnitId == item.TwoUnitId
                                                                              && p.UnitId == item.UnitId);
                        if (info1 != null)
                        {
                            info1.ExceedPercent = result.Data.LastOrDefault()?.ResultPercent ?? 0;
                        }
                    }

                    // The finish message carries unit, chapter and score, and it is published only
                    // when the service returned data.
                    await EventAggregator.PublishOnUIThreadAsync(new TestingPraciteMessageTran
                    {
                        TopUnitId = this.UnitId,
                        TwoUnitId = this.ChapterId,
                        IsFinish = true,
                        Score = this.TestingScore
                    });
                }

                // Logs are marked as uploaded only when the service returned data, and each log
                // is re-cached under its own chapter's cache name.
                foreach (var item in upList)
                {
                    //批量修改上传状态
                    var info1 = this.testingExamLogList.SingleOrDefault(p => p.BookId == item.BookId
                                                                          && p.TwoUnitId == item.TwoUnitId
                                                                          && p.UnitId == item.UnitId);

                    // A call with no data writes IsUpScore as false, so the log stays in the next
                    // upList.
                    if (info1 != null)
                    {
                        //修改上传状态
                        info1.IsUpScore = result?.Data?.Count > 0;

                        //保存提升记录日志数据
                        var cacheName = string.Format("LogChineseSynchroTest_{0}{1}{2}", info1.BookId, info1.UnitId, info1.TwoUnitId);

                        // The whole log, including the results of question types 1, 16 and 17, is
                        // what gets cached.
                        await SaveContentInfo(info1, cacheName);
                    }
                }
            }

            // Clears the loading text set before scoring.
            LoadingOperate("");
        }
        #region 重写基类方法

        /// <summary>
        /// 设置当前题目提升日志
        /// </summary>
        public override void SetTopicLogInfo()
        {
            // Nothing is recorded when there are no topics or when the index is -1.
            if (this.TopicList?.Count > 0 && TopicCurrentIndex > -1)
            {
                // The topic is marked finished even when its result is already logged.
                TopicList[TopicCurrentIndex].IsFinishTopic = true;

                //查找是否已经存在，存在则跳过
                if (this.testingExamCurrent.TestResultList?.SingleOrDefault(p => p.QuestionId == this.TopicList[TopicCurrentIndex]?.TopicId) == null)
                {
                    // These are the seconds since dtStart, which is reset only when a result is
                    // added. For example, a topic answered 42 seconds after the previous one logs
                    // 42 and adds 42 to the log's UsedTime.
                    var usedTime = (int)((DateTime.Now - dtStart).TotalSeconds);
                    // The answer is split on "|" for type 14 and on spaces otherwise, which is the
                    // separator SetTestingTopicList uses to join it back. Empty pieces are
                    // dropped, and a null answer yields an empty list.
                    this.testingExamCurrent.TestResultList.Add(new ChineseSynchroTestLogTestInfo
                    {
                        QuestionId = this.TopicList[TopicCurrentIndex].TopicId,
                        QuestionType = this.TopicList[TopicCurrentIndex].TopicType,
                        QuestionPoint = this.TopicList[TopicCurrentIndex].TopicScore,
                        KnowledgeId = this.TopicList[TopicCurrentIndex].TopicCategoryId,
                        QuestionSubCount = this.TopicList[TopicCurrentIndex].TopicSubNum,
                        UsedTime = usedTime,
                        AnswerList = new List<string>((this.TopicList[TopicCurrentIndex].MyTopicAnswer?.Split(this.TopicList[TopicCurrentIndex].TopicType == 14 ? "|" : " ",
                            StringSplitOptions.RemoveEmptyEntries)) ?? new string[] { })
                    });

                    //累计用时
                    this.testingExamCurrent.UsedTime += usedTime;

                    //重置计时起始
                    dtStart = DateTime.Now;
                }
            }
        }

        /// <summary>
        /// 页面后退操作
        /// </summary>
        /// <returns></returns>
        protected override async Task BackPageOperate()
        {
            // An unfinished test opens the quit prompt instead of leaving.
            if (!this.IsShowQuitPrompt && this.testingExamCurrent != null && !this.testingExamCurrent.IsFinishExam)
            {
                this.IsShowQuitPrompt = true;
            }
            else if (!this.IsShowQuitPrompt && this.testingExamCurrent != null && !this.IsShowResult)
            {
                // A finished test whose results are hidden shows the result page first.
                this.IsShowResult = true;
            }
            else
            {
                // When the prompt or the results are showing, or no log exists, the page really
                // navigates back.
                await base.BackPageOperate();
            }
        }

        /// <summary>
        /// 初始化操作
        /// </summary>
        /// <returns></returns>
        protected override Task OnInitialize()
        {
            // Topics and logs load behind the loading text, and SetTestingTopicList may go
            // straight on to TestingFinished.
            return LoadingDataOperateInfo(this.LoadSynchroTestTopicInfo(), "加载中");
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// When true, TestingFinished shows results directly. It starts true so that a fully
        /// answered log shows results on load. SetTestingTopicList clears it when resuming a partly
        /// answered test, and TestingFinished sets it again before rebuilding.
        /// </summary>
        private bool isFinished = true;

        /// <summary>
        /// 计算文本框选项答案
        /// </summary>
        /// <param name="topicText"></param>
        /// <param name="ans"></param>
        /// <returns></returns>
        private string GetSpellFillAnswer(string topicText, string ans)
        {
            // Matches runs of the letters a to z and of the range à to ǜ, ignoring case, which
            // picks out the pinyin syllables written in the text.
            var values = Regex.Matches(topicText, "(?is)[a-zà-ǜ]+", RegexOptions.IgnorePatternWhitespace);

            string[] answers = ans.Split('|', StringSplitOptions.RemoveEmptyEntries);

            string val = "";

            for (int i = 0; i < answers.Length; i++)
            {
                // Pairs answer i with syllable i. For example, text with the syllables ma and hao
                // and the answer "妈|好" gives "妈ma 好hao".
                val += answers[i] + values[i]?.ToString() + " ";
            }

            return val.Trim();
        }

        /// <summary>
        /// 获取题目答案显示值
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        private string GetTopicAnswer(ChineseTestingTopicInfo info)
        {
            // A null topic gives a null answer.
            if (info != null)
            {
                switch (info.Type)
                {

                    case 1:
                        {
                            // For type 1, each detail's answer is built from its own title and
                            // result, and the details are joined with spaces.
                            return string.Join(' ', info.DetailList.Select(p =>
                            {
                                return GetSpellFillAnswer(p.Title, p.Result);
                            }));
                        }
                    case 2:
                        {
                            return string.Join(' ', info.DetailList.Select(p =>
                             {
                                 // For type 2, the detail's Result picks the first or second
                                 // pinyin option. For example, Title 长, PinYin cháng|zhǎng and
                                 // Result B give 长(zhǎng), and a result other than A or B leaves
                                 // the parentheses empty.
                                 var pinYin = p.PinYin?.Split('|', StringSplitOptions.RemoveEmptyEntries);

                                 if (pinYin.Length > 0)
                                 {
                                     return p.Title + "(" + (p.Result == "A" ? pinYin[0] : p.Result == "B" ? pinYin[1] : "") + ")";
                                 }

                                 return "";
                             }));
                        }
                    case 16:
                        {
                            // For type 16, the answer is built from the whole question and answer
                            // instead of from the details.
                            return GetSpellFillAnswer(info.Question, info.Answer);
                        }
                    case 17:
                        {
                            return string.Join(' ', info.DetailList.Select(p =>
                            {
                                // For type 17, the "(_____)" placeholder in each pinyin piece is
                                // replaced by the answer at the same position.
                                var pinYin = p.PinYin?.Split('|', StringSplitOptions.RemoveEmptyEntries);

                                var ans = p.Result?.Split('|', StringSplitOptions.RemoveEmptyEntries);

                                return string.Join(' ', pinYin.Select((py, i) =>
                                        {
                                            return py.Replace("(_____)", ans[i]);
                                        }));
                            }));
                        }
                    default:
                        {
                            // Every other type shows the stored answer unchanged.
                            return info.Answer;
                        }
                }
            }

            return null;
        }

        /// <summary>
        /// 获取题目选项列表
        /// </summary>
        private BindableCollection<PraciteOptionInfo> GetTopicOptionList(int type, List<string> cList)
        {
            //文字选项
            if (new[] { 5, 6, 8 }.Contains(type))
            {
                // Types 5, 6 and 8 get text options. Empty entries are dropped before lettering so
                // the letters stay consecutive, and any option after the third is lettered D.
                return cList?.Where(p => !string.IsNullOrEmpty(p)).Select((p, i) => new PraciteOptionInfo
                {
                    Letter = i == 0 ? "A" : i == 1 ? "B" : i == 2 ? "C" : "D",
                    Content = p,
                    SelectedBackground = "Transparent",
                    SelectedBorderThickness = "0"
                })
                    .ToBindableCollection();
            }

            //图片选项
            if (new[] { 15 }.Contains(type))
            {
                // Type 15 options are images, and the same lettering is applied to non-empty
                // entries.
                List<PraciteOptionInfo> picSelect = new List<PraciteOptionInfo>();

                var index = 0;
                foreach (var pic in cList?.Where(p => !string.IsNullOrEmpty(p)))
                {
                    picSelect.Add(new PraciteOptionInfo
                    {
                        Letter = index == 0 ? "A" : index == 1 ? "B" : index == 2 ? "C" : "D",
                        Content = pic,
                        TopicPictureUrl = string.IsNullOrEmpty(pic) ? null : pic,
                        IsNetImage = true,
                        SelectedBackground = "Transparent",
                        SelectedBorderThickness = "0"
                    });
                    index++;
                }

                return picSelect.ToBindableCollection();
            }

            // Every other type gets no option list.
            return null;
        }

        /// <summary>
        /// 获取题目连线题目数据
        /// </summary>
        private BindableCollection<AttachmentProblemItemInfo> GetTopicAttachmentProblemList(int type, string text)
        {
            // Entries are split on "|" with empty pieces dropped, and Ids are 1-based positions.
            // Kind 1 builds image items and kind 2 builds text items.
            switch (type)
            {
                case 1:
                    return text?.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries)?
                        .Select((p, i) =>
                        {
                            return new AttachmentProblemItemInfo
                            {
                                Id = i + 1,
                                ImageUrl = p,
                                IsImage = true
                            };
                        })
                        .ToBindableCollection();
                case 2:
                    return text?.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries)?
                        .Select((p, i) =>
                         {
                             return new AttachmentProblemItemInfo
                             {
                                 Id = i + 1,
                                 Text = p
                             };
                         })
                        .ToBindableCollection();

                default:
                    return null;
            }
        }

        /// <summary>
        /// 获取子题目列表
        /// </summary>
        /// <param name="list"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        private BindableCollection<TopicDetailDataInfo> GetDetailList(List<ChineseTestingTopicDetailInfo> list, int type)
        {
            // Each case shapes the sub-items for one question type; types without a case get null.
            switch (type)
            {
                case 1:
                    // Type 1 sub-items keep their title and expected result.
                    return list?.Select(p => new TopicDetailDataInfo
                    {
                        TitleInfo = new TopicTitleInfo { Title = p.Title },
                        Answer = p.Result
                    }).ToBindableCollection();

                case 2:
                    return list?.Select((p, index) =>
                    {
                        // The title is split on bracketed segments. A piece is flagged IsTopic
                        // when the title's first bracketed segment equals that piece wrapped in
                        // brackets, so only the first bracketed segment is marked. The two pinyin
                        // options are lettered A and B with different margins and carry the
                        // detail's index.
                        return new TopicDetailDataInfo
                        {
                            TitleList = p.Title.SplitString(@"\[(.*?)\]")?.Select(c =>
                               new TopicTitleInfo
                               {
                                   Title = c,
                                   IsTopic = Regex.Match(p.Title, @"\[(.*?)\]").Value == "[" + c + "]"
                               }).ToBindableCollection(),
                            PinYinList = p.PinYin?.Split('|', StringSplitOptions.RemoveEmptyEntries)?.Select((c, i) => new TopicPinYinInfo
                            {
                                Letter = i == 0 ? "A" : i == 1 ? "B" : "",
                                PinYin = c,
                                PinYinMargin = i == 0 ? "6,3,8,5.5" : "6,5.5,8,3",
                                DetailIndex = index
                            }).ToBindableCollection(),
                            Answer = p.Result,
                            ErrorBorderLineColor = "White"
                        };
                    }).ToBindableCollection();

                case 3:
                    // Type 3 sub-items carry only their title.
                    return list?.Select(p => new TopicDetailDataInfo
                    {
                        TitleInfo = new TopicTitleInfo { Title = p.Title }
                    }).ToBindableCollection();

                case 17:
                    {
                        return list?.Select(p =>
                        {
                            // Type 17 swaps the fields: the detail's PinYin is shown as the title
                            // and its Title as the pinyin.
                            return new TopicDetailDataInfo
                            {
                                TitleInfo = new TopicTitleInfo { Title = p.PinYin },
                                PinYinInfo = new TopicPinYinInfo { PinYin = p.Title },
                                Answer = p.Result,
                                KindType = 1
                            };
                        }).ToBindableCollection();
                    }

                default:
                    return null;
            }
        }

        /// <summary>
        /// 设置自测题目列表
        /// </summary>
        /// <returns></returns>
        private async Task SetTestingTopicList()
        {
            if (this.unitTopicList?.Count > 0)
            {
                // This is the number of results logged before the list is built, and it decides
                // below whether to finish or resume.
                var count = testingExamCurrent.TestResultList.Count;

                //设置日志题目分数
                this.testingExamCurrent.TestResultList?.ForEach((t, i) =>
                {
                    // Results are paired with topics by position, so the result at index i gets
                    // topic i's Grade as its sub-count. The results must therefore be stored in
                    // topic order.
                    t.QuestionSubCount = this.unitTopicList[i].Grade;
                });

                var topicList = new List<TestingTopicInfo>();

                //加载题目信息及判断已做题目
                foreach (var p in this.unitTopicList)
                {
                    //查找是否已经作答过
                    var info = this.testingExamCurrent.TestResultList.SingleOrDefault(t => t.QuestionId == p.Id);

                    // State is restored from the logged result: the score, the answer joined with
                    // the logging separator, and the finished flag. A logged type 4 topic counts
                    // as finished even without answers. Type 3 questions join the detail titles
                    // with '/'. Type 4 left and right lists use images or text by LigatureType (1
                    // left images, 2 right images, 3 both), and its answer is read from cache key
                    // CNAttachmentTopic plus the topic id.
                    var item = new TestingTopicInfo
                    {
                        TopicId = p.Id,
                        TopicParentId = p.ParentQId,
                        TopicCategoryId = p.KnowledgeId,
                        TopicCategoryDesc = p.KnowledgeName,
                        TopicTitle = this.ChapterTitle,
                        TopicTitleDesc = p.QuestionDesc,
                        IsShowTitleDesc = true,
                        IsShowTopic = true,
                        TopicQuestion = p.Type == 3 ? string.Join('/', p.DetailList.Select(d => d.Title)) : p.Question,
                        FillTopicQuestion = p.Question,
                        TopicDetailList = this.GetDetailList(p.DetailList, p.Type),
                        ReadText = p.QuestionRead,
                        SubjectType = 2,
                        TopicType = p.Type,
                        TopicSubNum = p.Grade,
                        OptionWordList = p.Option?.ToBindableCollection(),
                        TopicOptionList = GetTopicOptionList(p.Type, p.Option),
                        AttchmentProblemType = p.LigatureType,
                        LeftList = new int[] { 4 }.Contains(p.Type) ? GetTopicAttachmentProblemList(new int[] { 1, 3 }.Contains(p.LigatureType) ? 1 : 2, p.Question) : null,
                        RightList = new int[] { 4 }.Contains(p.Type) ? GetTopicAttachmentProblemList(new int[] { 2, 3 }.Contains(p.LigatureType) ? 1 : 2, p.Answer) : null,
                        IsUpsetAttachment = true,
                        IsPictureOp = new int[] { 15 }.Contains(p.Type),
                        TopicPictureUrl = string.IsNullOrEmpty(p.Picture) ? null : p.Picture,
                        IsExistsPicture = !string.IsNullOrEmpty(p.Picture),
                        TopicAnswer = GetTopicAnswer(p),
                        AttachmentAnswer = new int[] { 4 }.Contains(p.Type) ? ((await GetContentInfo<string>($"CNAttachmentTopic{p.Id}"))?.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries)?.Select(n => Convert.ToInt32(n))?.ToList()) : null,
                        TopicAnalyze = p.Analyze,
                        IsHasAnalyze = !string.IsNullOrEmpty(p.Analyze),
                        TopicAnswerInfo = p.Info,
                        TopicWidth = 720,
                        IsThreeCountNext = true,
                        IsOnlyButton = true,
                        IsAnswerTopic = info != null,
                        TopicScore = info?.QuestionPoint ?? 0,
                        MyTopicAnswer = info?.AnswerList?.Count > 0 ? string.Join(p.Type == 14 ? "|" : " ", info.AnswerList) : null,
                        IsFinishTopic = info != null && (info.AnswerList?.Count > 0 || new int[] { 4 }.Contains(p.Type))
                    };

                    topicList.Add(item);
                }

                // This marks the time as unknown until the resume branch restores it;
                // TestingFinished falls back to the log's time while it stays -1.
                this.UseTime = -1;

                this.TopicList = topicList.ToBindableCollection();

                // Every topic has a logged result.
                if (count >= this.TopicList.Count)
                {
                    //已全部作答完毕，但未显示结果界面（再测试情况）,设置自测结果
                    if (this.isFinished && !testingExamCurrent.IsFinishExam)
                    {
                        // Results are computed only when results are allowed and the log is not
                        // yet finished. An already finished log just shows its restored topics.
                        await TestingFinished();
                    }
                }
                else
                {
                    //滚动到上次作答的题目序号
                    await Task.Delay(50);

                    //必须在加载题目之后设置
                    this.isFinished = false;

                    // Resumes after the last logged result. For example, 3 results out of 10
                    // topics resume at index 3, the fourth topic.
                    this.TopicCurrentIndex = count;

                    // The displayed time continues from the time saved in the log.
                    this.UseTime = testingExamCurrent.UsedTime;
                }
            }
        }

        /// <summary>
        /// 设置自测记录
        /// </summary>
        /// <returns></returns>
        private async Task SetTestingExamLog()
        {
            // The log is matched on unit and chapter only, not on book.
            testingExamCurrent = testingExamLogList?.SingleOrDefault(p => p.UnitId == UnitId && p.TwoUnitId == ChapterId);

            if (testingExamCurrent == null)
            {
                if (testingExamLogList == null)
                {
                    testingExamLogList = new List<ChineseSynchroTestLogItemInfo>();
                }

                // A new log starts empty under the current course id.
                testingExamCurrent = new ChineseSynchroTestLogItemInfo
                {
                    BookId = AppConfigDataInfo.ChineseCourseId,
                    UnitId = UnitId,
                    TwoUnitId = ChapterId,
                    TestResultList = new List<ChineseSynchroTestLogTestInfo>()
                };

                // Adding the new log to the list lets TestingFinished find it in upList once it is
                // finished.
                testingExamLogList.Add(testingExamCurrent);
            }
            else
            {
                if (!(testingExamCurrent.TestResultList?.Count > 0))
                {
                    // A null or empty result list is replaced by a new list, so later Add calls
                    // have a list to work on.
                    testingExamCurrent.TestResultList = new List<ChineseSynchroTestLogTestInfo>();
                }
            }

            await SetTestingTopicList();
        }

        /// <summary>
        /// 加载自测试题信息
        /// </summary>
        /// <returns></returns>
        private async Task LoadSynchroTestTopicInfo()
        {
            // Topics come from the service for this chapter, and the loading text is shown while
            // they load.
            var df = await this.DataHandle(() => RaldaVel.CourseService.ServiceInstance.GetChineseSynchroTestTopicList(this.ChapterId), true);

            // When the service returns no topics, nothing is loaded and the logs are left
            // untouched.
            if (df?.Data?.Count > 0)
            {
                this.unitTopicList = df.Data;

                //缓存日志
                var logList = await this.GetContentInfo<ChineseSynchroTestLogItemInfo>(p => p.CacheName.StartsWith("LogChineseSynchroTest_"));

                // This replaces the in-memory log list with the logs read from cache.
                this.testingExamLogList = logList;

                await SetTestingExamLog();
            }
        }

        #endregion

        /// <summary>
        /// Set at construction, so the first logged topic measures from the moment the view model
        /// was created.
        /// </summary>
        DateTime dtStart = DateTime.Now;
    }
}
