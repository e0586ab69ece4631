/*
 * View model for one chapter's reading test. It loads an English and Chinese passage with its
 * questions, then steps through the questions one at a time. When the test is finished it scores
 * the answers, submits a log once and saves progress. Time used builds up in uTime across
 * sessions: each session starts at dtCurrent, and BackPageOperate or TopicFinished adds the
 * seconds since then. Progress is stored as a (finished, seconds, question list) tuple under
 * saveTopicName. OnInitialize must build that key before LoadReadTestingDetailInfo reads the saved
 * tuple. The isFinish flag gates timing, resubmission and the translation view.
 */
using QuaroDor;
using RenraVex;
using RaldaVel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using ShaneControl.Common;
using System.Windows.Input;
using System.Windows;

namespace ValdaTor.ViewModels
{
    public class ReadTestingDetailViewModel : ViewModelBase
    {
        #region 字段

        /// <summary>
        /// Seconds used on this test so far, carried across sessions through the saved tuple.
        /// </summary>
        private int uTime;

        /// <summary>
        /// Storage key for saved progress, built in OnInitialize by joining the ids with no
        /// separator, e.g. TermId 1, UnitId 23, ChapterId 4 gives "ReadTestingTopic_1234".
        /// </summary>
        private string saveTopicName;

        /// <summary>
        /// True once the log has been submitted, or when the restored progress says so. While
        /// false, time keeps counting, back navigation saves progress and the translation stays
        /// locked.
        /// </summary>
        private bool isFinish;

        private bool isShowMask;

        private int selectedHeaderIndex;

        /// <summary>
        /// -1 means no question is shown yet; NextTopic moves from -1 to the first question.
        /// </summary>
        private int viewIndex = -1;

        private BindableCollection<TestingTopicResultInfo> topicResultList;

        private bool isFinshTest;

        private bool isPassTest;

        private string useTimeText;

        private int testingScore;

        private bool isShowResult;

        private bool isNext;

        private bool isErrorShow;

        private bool isCorrectShow;

        private string answerDescText;

        private string topicDescText;

        private BindableCollection<TestingTopicInfo> topicList;

        private string contentCn;

        private string contentEn;

        private bool isAnswerTopic;

        private string bottomBorderHeight = "53";

        private bool isShowDownArrow;

        /// <summary>
        /// Start of the current timing session; RePracite resets it.
        /// </summary>
        private DateTime dtCurrent = DateTime.Now;
        #endregion

        #region 属性

        /// <summary>
        /// 学期编号
        /// </summary>
        public int TermId { get; set; }

        /// <summary>
        /// 单元编号
        /// </summary>
        public int UnitId { get; set; }

        /// <summary>
        /// 章节编号
        /// </summary>
        public int ChapterId { get; set; }

        /// <summary>
        /// 是否附加遮罩层
        /// </summary>
        public bool IsShowMask
        {
            get => isShowMask;
            set
            {
                Set(ref isShowMask, value);
            }
        }

        /// <summary>
        /// 选中索引
        /// </summary>
        public int SelectedHeaderIndex
        {
            get => selectedHeaderIndex;
            set
            {
                Set(ref selectedHeaderIndex, value);
            }
        }

        /// <summary>
        /// 当前视图索引
        /// </summary>
        public int ViewIndex
        {
            get => viewIndex;
            set
            {
                Set(ref viewIndex, value);
            }
        }

        /// <summary>
        /// 题目完成结果列表
        /// </summary>
        public BindableCollection<TestingTopicResultInfo> TopicResultList
        {
            get => topicResultList;
            set
            {
                Set(ref topicResultList, value);
            }
        }

        /// <summary>
        /// 是否完成测试
        /// </summary>
        public bool IsFinshTest
        {
            get => isFinshTest;
            set
            {
                Set(ref isFinshTest, value);
            }
        }

        /// <summary>
        /// 是否通过测试
        /// </summary>
        public bool IsPassTest
        {
            get => isPassTest;
            set
            {
                Set(ref isPassTest, value);
            }
        }

        /// <summary>
        /// 测试使用时间
        /// </summary>
        public string UseTimeText
        {
            get => useTimeText;
            set
            {
                Set(ref useTimeText, value);
            }
        }

        /// <summary>
        /// 测试分数
        /// </summary>
        public int TestingScore
        {
            get => testingScore;
            set
            {
                Set(ref testingScore, value);
            }
        }
        /// <summary>
        /// 显示测试结果
        /// </summary>
        public bool IsShowResult
        {
            get => isShowResult;
            set
            {
                Set(ref isShowResult, value);
            }
        }

        /// <summary>
        /// 是否下一题
        /// </summary>
        public bool IsNext
        {
            get => isNext;
            set
            {
                Set(ref isNext, value);
            }
        }
        /// <summary>
        /// 是否显示错误标记
        /// </summary>
        public bool IsErrorShow
        {
            get => isErrorShow;
            set
            {
                Set(ref isErrorShow, value);
            }
        }

        /// <summary>
        /// 是否显示正确标记
        /// </summary>
        public bool IsCorrectShow
        {
            get => isCorrectShow;
            set
            {
                Set(ref isCorrectShow, value);
            }
        }

        /// <summary>
        /// 答案说明文本
        /// </summary>
        public string AnswerDescText
        {
            get => answerDescText;
            set
            {
                Set(ref answerDescText, value);
            }
        }

        /// <summary>
        /// 题目说明文本
        /// </summary>
        public string TopicDescText
        {
            get => topicDescText;
            set
            {
                Set(ref topicDescText, value);
            }
        }

        /// <summary>
        /// 题目列表
        /// </summary>
        public BindableCollection<TestingTopicInfo> TopicList
        {
            get => topicList;
            set
            {
                Set(ref topicList, value);
            }
        }

        /// <summary>
        /// 小文章中文内容
        /// </summary>
        public string ContentCn
        {
            get => contentCn;
            set
            {
                Set(ref contentCn, value);
            }
        }

        /// <summary>
        /// 小文章英文内容
        /// </summary>
        public string ContentEn
        {
            get => contentEn;
            set
            {
                Set(ref contentEn, value);
            }
        }

        /// <summary>
        /// 是小节测试题库
        /// </summary>
        public bool IsAnswerTopic
        {
            get => isAnswerTopic;
            set
            {
                Set(ref isAnswerTopic, value);
            }
        }

        /// <summary>
        /// 底部边框高度
        /// </summary>
        public string BottomBorderHeight
        {
            get => bottomBorderHeight;
            set
            {
                Set(ref bottomBorderHeight, value);
            }
        }

        /// <summary>
        /// 是否折叠测试阅读题标题
        /// </summary>
        public bool IsShowDownArrow
        {
            get => isShowDownArrow;
            set
            {
                Set(ref isShowDownArrow, value);
            }
        }
        #endregion

        /// <summary>
        /// 查询排行榜
        /// </summary>
        /// <returns></returns>
        public async Task SearchRankList()
        {
            // The rank view opens maximized when the host window is wider than 920, the same width
            // that picks the large layout elsewhere in this class.
            OtherContentViewModel otherContentViewModel = new OtherContentViewModel
            {
                ShowViewModel = new RankViewModel
                {
                    SearchId = ChapterId,
                    Title = "阅读训练排行榜",
                    RankType = 4,
                    IsNewWindow = true
                },
                IsMaximize = Window.GetWindow(CurrentView).ActualWidth > 920
            };
            await NavigationToWindow(otherContentViewModel, true);
        }

        /// <summary>
        /// 进入下一个测试
        /// </summary>
        /// <returns></returns>
        public async Task NextTesting()
        {
            //进入下一级菜单
            await BackPageOperate();
            // BackPageOperate runs first so unfinished progress is saved before the message asks
            // for the next level. The message is published even when BackPageOperate only shows
            // the result and stays on the page.
            await EventAggregator.PublishOnUIThreadAsync(new ReadTestingInfoTran
            {
                UnitId = UnitId,
                ChapterId = ChapterId,
                IsNextLevel = true
            });
        }

        /// <summary>
        /// 重新练习
        /// </summary>
        /// <returns></returns>
        public async Task RePracite()
        {
            // Deleting the saved tuple makes the reload below build the question list fresh from
            // the service; uTime and isFinish are then reassigned from whatever is read back under
            // this key.
            await DeleteContentData(saveTopicName);
            TopicList?.Clear();
            IsShowResult = false;
            IsAnswerTopic = false;
            SelectedHeaderIndex = 0;
            // Restart the session clock so time spent before the retry is not counted again in
            // this session.
            dtCurrent = DateTime.Now;
            await LoadingDataOperateInfo(LoadReadTestingDetailInfo(), "加载中");
        }

        #region 事件

        /// <summary>
        /// 选中题目序号
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public async Task SelectedTopicNo(SolnoroBaseEventArgs args)
        {
            if (args != null)
            {
                IsShowResult = false;
                IsAnswerTopic = true;
                // Dropping to -1 and back after a short delay makes ViewIndex change even when the
                // same question is picked again, so the bound view refreshes.
                ViewIndex = -1;
                await Task.Delay(100);
                ViewIndex = args.IntValue;
                TopicDescText = $"{ViewIndex + 1}/{TopicList.Count}. {TopicList[ViewIndex].TopicTitleDesc}";
                // Opens the bottom panel tall enough for the question: 636 in the wide layout
                // (over 920), 436 otherwise.
                BottomBorderHeight = ((FrameworkElement)CurrentView).ActualWidth > 920 ? "636" : "436";
            }
        }

        /// <summary>
        /// 完成题目事件
        /// </summary>
        /// <returns></returns>
        public async Task TopicFinished()
        {
            IsShowResult = true;
            // Marks every question finished, including unanswered ones, before scoring.
            TopicList?.ForEach(p => p.IsFinishTopic = true);
            LoadingOperate("计算中");
            // Weighted percentage over all questions. For example, scores 100 and 50 with
            // TopicSubNum 2 and 1 give (200 + 50) / 300 * 100 = 83.33, which ChinaRound(0) turns
            // into 83.
            TestingScore = (int)(TopicList.Sum(p => p.TopicScore * p.TopicSubNum) / TopicList.Sum(p => p.TopicSubNum * 100.0) * 100).ChinaRound(0);
            // A score of 60 or more counts as a pass.
            IsPassTest = TestingScore >= 60;
            // Only a full score of 100 marks a question correct in the result list. TopicNo counts
            // from 1.
            TopicResultList = TopicList?.Select((r, i) => new TestingTopicResultInfo
            {
                TopicNo = i + 1,
                TopicId = r.TopicId,
                IsCorrect = r.TopicScore >= 100
            }).ToBindableCollection();
            // Elapsed time is added only while unfinished, so reopening the result of a finished
            // test does not inflate the time.
            uTime += isFinish == false ? (int)(DateTime.Now - dtCurrent).TotalSeconds : 0;
            TimeSpan ts = TimeSpan.FromSeconds(uTime);
            // The hours part appears only when nonzero: 3725 seconds shows as "01时02分05秒" and 125
            // seconds as "02分05秒".
            UseTimeText = $"{(ts.Hours > 0 ? $"{ts.Hours:D2}时" : "")}{ts.Minutes:D2}分{ts.Seconds:D2}秒";
            // The log is built and sent only while the test is not yet finished, so a submitted
            // result is not sent twice.
            if (isFinish == false)
            {
                ReadTestingLogItemInfo logItem = new ReadTestingLogItemInfo
                {
                    TermId = TermId,
                    UnitId = UnitId,
                    ChapterId = ChapterId,
                    Point = TestingScore,
                    UsedTime = uTime,
                    Timestamp = DateTime.Now.DateTimeToUnixTime(true),
                    TestResultList = TopicList.Select(p => new ReadTestingLogTestInfo
                    {
                        QuestionId = p.TopicId,
                        QuestionType = p.TopicType,
                        QuestionPoint = p.TopicScore,
                        AnswerList = new List<string>((p.MyTopicAnswer?.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries)) ?? new string[] { })
                    }).ToList()
                };
                // Only a successful submit publishes the score, sets isFinish and saves the tuple
                // as finished; on failure isFinish stays false.
                if (await CourseService.ServiceInstance.SubmitReadTestingLog(new List<ReadTestingLogItemInfo> { logItem }) == true)
                {
                    //发布过关消息
                    await EventAggregator.PublishOnUIThreadAsync(new ReadTestingInfoTran
                    {
                        UnitId = UnitId,
                        ChapterId = ChapterId,
                        Score = TestingScore
                    });
                    isFinish = true;
                    await SaveContentInfo((true, uTime, TopicList), saveTopicName);
                }
            }
            // Clears the loading overlay opened by LoadingOperate("计算中").
            LoadingOperate("");
        }

        /// <summary>
        /// 下一题
        /// </summary>
        /// <returns></returns>
        public async Task NextTopic()
        {
            // No question is shown on the first call (-1), so there is nothing to reset then.
            if (ViewIndex > -1)
            {
                // Toggling true then false sends two change notifications, which lets the view
                // react to a "next" pulse without IsNext staying set.
                IsNext = true;
                IsNext = false;
                // A finished test keeps the answer area open while moving on; an unfinished one
                // hides it for the new question.
                IsAnswerTopic = isFinish;
                IsCorrectShow = false;
                IsErrorShow = false;
            }
            // Does nothing more at the last question: with 5 questions and ViewIndex 4 there is no
            // advance. The delay lets the reset flags reach the view before the index changes.
            if (ViewIndex < TopicList.Count - 1)
            {
                await Task.Delay(200);
                ViewIndex += 1;
                TopicDescText = $"{ViewIndex + 1}/{TopicList.Count}. {TopicList[ViewIndex].TopicTitleDesc}";
            }
        }

        /// <summary>
        /// 当前题目完成
        /// </summary>
        public void CurrentTopicFinish(TestingTopicInfo info)
        {
            if (info != null)
            {
                // The height trimming runs only the first time a question is completed.
                if (info.IsFinishTopic == false)
                {
                    //切换题目
                    info.IsFinishTopic = true;
                    // Shrinks an expanded panel to the answer height for its layout: "730" becomes
                    // "636" and "530" becomes "436", while "53" is left as is.
                    if (Convert.ToDouble(BottomBorderHeight) > 636)
                    {
                        BottomBorderHeight = "636";
                    }
                    else if (Convert.ToDouble(BottomBorderHeight) > 436)
                    {
                        BottomBorderHeight = "436";
                    }
                }
                // Reveals the answer explanation even for a question already finished, so
                // reopening it shows the answer again.
                info.IsShowAnswerInfo = true;
                AnswerDescText = info.TopicAnswerInfo;
                IsAnswerTopic = true;
            }
        }

        /// <summary>
        /// 播放状态显示动画
        /// </summary>
        /// <param name="isCorrect"></param>
        public void PlayTopicFinishStoryboard(bool isCorrect)
        {
            IsCorrectShow = isCorrect;
            IsErrorShow = !isCorrect;
        }

        /// <summary>
        /// 箭头方向事件
        /// </summary>
        public void ArrowClick()
        {
            // When the panel is expanded the arrow collapses it to the 53 height.
            if (IsShowDownArrow)
            {
                BottomBorderHeight = "53";
                return;
            }
            // Otherwise it expands to half the view height minus 60, e.g. an 800 high view gives
            // "340".
            BottomBorderHeight = $"{((FrameworkElement)CurrentView).ActualHeight / 2 - 60}";
        }

        /// <summary>
        /// 译文事件
        /// </summary>
        public void TranslateClick(MouseButtonEventArgs args)
        {
            if (isFinish == false)
            {
                if (args != null)
                {
                    // Marking the click handled stops the translation from opening until the test
                    // is finished.
                    args.Handled = true;
                }
                NotifyInfo("做完题后才能查看译文");
            }
        }

        /// <summary>
        /// 底部边框大小改变
        /// </summary>
        /// <param name="args"></param>
        public void BottomBorderSizeChanged(SizeChangedEventArgs args)
        {
            if (args != null)
            {
                // The arrow state follows the real height: anything above the collapsed 53 counts
                // as expanded.
                IsShowDownArrow = args.NewSize.Height > 53;
                // Wide layout caps: 636 while an answer is shown, otherwise 730. Narrow layout
                // caps are 436 and 530. For example, wide, answering, height 700 becomes "636";
                // wide, not answering, height 700 is left as is.
                if (((FrameworkElement)CurrentView).ActualWidth > 920)
                {
                    if (IsAnswerTopic)
                    {
                        if (args.NewSize.Height > 636)
                        {
                            BottomBorderHeight = "636";
                            return;
                        }
                    }
                    if (args.NewSize.Height > 730)
                    {
                        BottomBorderHeight = "730";
                        return;
                    }
                    return;
                }
                if (IsAnswerTopic)
                {
                    if (args.NewSize.Height > 436)
                    {
                        BottomBorderHeight = "436";
                        return;
                    }
                }
                if (args.NewSize.Height > 530)
                {
                    BottomBorderHeight = "530";
                }
            }
        }
        #endregion


        /// <summary>
        /// 后置弹出操作
        /// </summary>
        /// <returns></returns>
        protected override async Task BackPageOperate()
        {
            // Leaving an unfinished test adds this session's seconds and saves progress as
            // unfinished, so a later visit resumes it.
            if (isFinish == false)
            {
                uTime += (int)(DateTime.Now - dtCurrent).TotalSeconds;
                //保存内容数据
                await SaveContentInfo((false, uTime, TopicList), saveTopicName);
            }
            else
            {
                // With a finished test, the first back press only reopens the result panel and
                // stays on the page; the next press leaves.
                if (IsShowResult == false)
                {
                    IsShowResult = true;
                    return;
                }
            }
            await base.BackPageOperate();
        }

        /// <summary>
        /// 初始
        /// </summary>
        /// <returns></returns>
        protected override async Task OnInitialize()
        {
            // Must be set before loading, because LoadReadTestingDetailInfo reads the saved
            // progress under this key.
            saveTopicName = $"ReadTestingTopic_{TermId}{UnitId}{ChapterId}";
            await LoadingDataOperateInfo(LoadReadTestingDetailInfo(), "加载中");
        }

        /// <summary>
        /// 获取题目选项列表
        /// </summary>
        /// <param name="type">题型 0为选择题 1为判断题 2为简答题 3为完成句子 4为单选 5为多选 6为连线 7为抉择式 8为填入式 9为表达题 10为翻译题 11为翻译（单片段） 12为选择（单片段） 13为中文选择（单片段） 14为图文选择（单片段） 15为判断题（单片段）16为改写句子 17为判断 18为段落判断题 19为阅读理解 20为段落简答题 21为图文选择 22为单选 30为报告判断题</param>
        /// <param name="cList">选项内容</param>
        /// <returns></returns>
        private BindableCollection<PraciteOptionInfo> GetTopicOptionList(int type, List<string> cList)
        {
            // Empty entries are dropped before indexing, so letters stay consecutive. Letters run
            // A to D, and any option past the third gets "D".
            if (new int[] { 1, 4, 12, 13, 22 }.Contains(type))
            {
                return cList?.Where(p => string.IsNullOrEmpty(p) == false).Select((p, i) => new PraciteOptionInfo
                {
                    Letter = i == 0 ? "A" : i == 1 ? "B" : i == 2 ? "C" : "D",
                    Content = p,
                    SelectedBackground = "Transparent",
                    SelectedBorderThickness = "0"
                }).ToBindableCollection();
            }
            else if (new int[] { 17, 18, 30 }.Contains(type))
            {
                // Two-way judgement options: "T" shows as 相符 and every other value as 不相符.
                return cList?.Where(p => string.IsNullOrEmpty(p) == false).Select((p, i) => new PraciteOptionInfo
                {
                    Letter = i == 0 ? "A" : "B",
                    Content = p == "T" ? "相符" : "不相符",
                    SelectedBackground = "Transparent",
                    SelectedBorderThickness = "0"
                }).ToBindableCollection();
            }
            else if (type == 7)
            {
                // Type 7 options get letters and content but no selection styling.
                return cList?.Where(p => string.IsNullOrEmpty(p) == false).Select((p, i) => new PraciteOptionInfo
                {
                    Letter = i == 0 ? "A" : i == 1 ? "B" : i == 2 ? "C" : "D",
                    Content = p
                }).ToBindableCollection();
            }
            else if (new int[] { 14, 21 }.Contains(type))
            {
                // Picture options use the option text as the image URL.
                List<PraciteOptionInfo> cCollection = new List<PraciteOptionInfo>();
                int index = 0;
                foreach (var item in cList?.Where(p => string.IsNullOrEmpty(p) == false))
                {
                    cCollection.Add(new PraciteOptionInfo
                    {
                        Letter = index == 0 ? "A" : index == 1 ? "B" : index == 2 ? "C" : "D",
                        Content = item,
                        TopicPictureUrl = string.IsNullOrEmpty(item) ? null : item,
                        IsNetImage = true,
                        SelectedBackground = "Transparent",
                        SelectedBorderThickness = "0"
                    });
                    index += 1;
                }
                return cCollection.ToBindableCollection();
            }
            // Types not listed above get no option list.
            return null;
        }

        /// <summary>
        /// 获取阅读理解详细数据列表
        /// </summary>
        /// <returns></returns>
        private async Task LoadReadTestingDetailInfo()
        {
            // The mask covers the view for the whole load and is cleared at the end even when no
            // data comes back.
            IsShowMask = true;
            DataResponse<ReadTestingContentDataInfo> res = await DataHandle(() => CourseService.ServiceInstance.GetReadTestingDetailDataInfo(ChapterId), true);
            if (res?.Data != null)
            {
                ContentEn = res.Data.ContentEn;
                ContentCn = res.Data.ContentCn;
                // Saved progress for this key, as written by BackPageOperate and TopicFinished.
                var dict = await GetContentInfo<(bool isFinish, int uTime, BindableCollection<TestingTopicInfo> topicList)>(saveTopicName);
                TopicList = dict.topicList;
                // A restored list keeps the learner's answers; only the per-view switching flags
                // are applied again, matching those set on newly built questions.
                if (TopicList?.Count > 0)
                {
                    TopicList?.ForEach(p =>
                    {
                        p.IsCancelInSwitch = true;
                        p.IsThreeCountNext = false;
                        p.IsOnlyButton = true;
                    });
                }
                else
                {
                    List<TestingTopicInfo> collection = new List<TestingTopicInfo>();
                    foreach (var item in res.Data.TopicList)
                    {
                        // Types 7, 11 and 15 show QuestionRead instead of Question.
                        string topicQuestion = new int[] { 7, 11, 15 }.Contains(item.Type) ? item.QuestionRead : item.Question;
                        collection.Add(new TestingTopicInfo
                        {
                            #region ...
                            TopicId = item.Id,
                            TopicParentId = item.ParentQId,
                            TopicCategoryId = item.KnowledgeId,
                            TopicCategoryDesc = item.KnowledgeName,
                            TopicTitleDesc = item.QuestionDesc,
                            IsShowTitleDesc = false,
                            TopicType = item.Type,
                            TopicSubNum = item.Grade,
                            TopicQuestion = topicQuestion,
                            FillTopicQuestion = topicQuestion,
                            IsShowTopic = new int[] { 13, 18 }.Contains(item.Type) == false,
                            TopicOptionList = GetTopicOptionList(item.Type, new List<string> { item.Option1, item.Option2, item.Option3, item.Option4 }),
                            IsPictureOp = new int[] { 14, 21 }.Contains(item.Type),
                            TopicPictureUrl = item.Type == 18 ? topicQuestion : string.IsNullOrEmpty(item.Picture) ? null : item.Picture,
                            IsExistsPicture = item.Type == 18 || item.IsPicture == 1,
                            OptionWordList = item.Type == 8 && item.OptionList?.Count > 0 ? item.OptionList[0].Trim().Split('|').ToBindableCollection() : null,
                            IsExistsOpWord = item.Type == 8,
                            TopicAnswer = new int[] { 2, 8, 9, 20 }.Contains(item.Type) ? item.Answer.Replace("|", " ") : item.Answer,
                            TopicTranslate = item.Translate,
                            TopicAnalyze = item.Analyze,
                            IsHasTranslate = string.IsNullOrEmpty(item.Translate) == false,
                            TopicAnswerInfo = item.AnswerDescInfo,
                            IsHideTopicAnswerInfo = true,
                            IsEnableSelected = true,
                            TopicWidth = 700,

                            #region 习题卡/小节测试的标识
                            IsCancelInSwitch = true,
                            IsThreeCountNext = false,
                            IsOnlyButton = true
                            #endregion
                            #endregion
                        });
                    }
                    TopicList = collection?.ToBindableCollection();
                }
                uTime = dict.uTime;
                // Points at the last answered question, so the NextTopic call below opens the
                // first unanswered one: with 3 answered, ViewIndex is 2 and NextTopic moves to
                // index 3.
                ViewIndex = (TopicList?.Count(p => p.IsAnswerTopic) ?? 0) - 1;
                // isFinish is restored before NextTopic, which copies it into IsAnswerTopic.
                isFinish = dict.isFinish;
                await NextTopic();
            }
            IsShowMask = false;
        }
    }
}
