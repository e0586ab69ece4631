/*
 * Loads a chapter's listening topics, lets the learner answer each once, and scores the chapter
 * when every topic is answered. LoadTopicList builds the topics from the service reply and selects
 * the first. SelectedOption and SubmitFillAnswer both go through AnswerTopic, which records the
 * answer and locks the topic by clearing IsEnableSelected. NextTopic moves TopicIndex forward. On
 * the last topic it calls FinishPracite, but only when no topic is still open. FinishPracite
 * computes a percentage score, uploads and saves the log, then publishes the result.
 */
using Caliburn.Micro;
using QuaroDor;
using RaldaVel;
using RenraVex;
using ShaneControl.Common;
using System;
using System.Linq;
using System.Threading.Tasks;
using ValdaTor;

namespace QuaveNex.ViewModels
{
    /// <summary>
    /// One listening-practice chapter: its topics from the listen-exam service, answered one by one; the
    /// score is sent, kept as LogListenExam_{course}{chapter} and published to the unit list.
    /// </summary>
    public class ListenPraciteDetailViewModel : ViewModelBase
    {
        private BindableCollection<ListenPraciteTopicInfo> topicList;
        private ListenPraciteTopicInfo currentTopic;
        private int topicIndex;
        private string audioUrl;
        private int score;
        private bool isShowResult;
        /// <summary>
        /// Set when loading begins, so the UsedTime written by FinishPracite, in whole seconds,
        /// includes the load time.
        /// </summary>
        private DateTime startTime;

        public int ChapterId { get; set; }

        public int UnitId { get; set; }

        public BindableCollection<ListenPraciteTopicInfo> TopicList
        {
            get => topicList;
            set => Set(ref topicList, value);
        }

        public ListenPraciteTopicInfo CurrentTopic
        {
            get => currentTopic;
            set => Set(ref currentTopic, value);
        }

        public int TopicIndex
        {
            get => topicIndex;
            set => Set(ref topicIndex, value);
        }

        /// <summary>The chapter's audio; each topic plays its part from TopicAudioStartTime to TopicAudioEndTime.</summary>
        public string AudioUrl
        {
            get => audioUrl;
            set => Set(ref audioUrl, value);
        }

        public int Score
        {
            get => score;
            set => Set(ref score, value);
        }

        public bool IsShowResult
        {
            get => isShowResult;
            set => Set(ref isShowResult, value);
        }

        /// <summary>Answers a choice topic with one of its options.</summary>
        public void SelectedOption(PraciteOptionInfo option)
        {
            // AnswerTopic clears IsEnableSelected, so any later click on an option of an answered
            // topic does nothing.
            if (option != null && CurrentTopic?.IsEnableSelected == true)
            {
                option.IsSelected = true;
                // AnswerTopic must run before the next line, because IsSelectedCorrect copies the
                // IsCorrect value it sets.
                AnswerTopic(option.Letter);
                option.IsSelectedCorrect = CurrentTopic.IsCorrect;
                CurrentTopic.IsShowSelectedAnalyze = CurrentTopic.IsHasAnalyze;
            }
        }

        /// <summary>Answers a fill topic with the words typed.</summary>
        public void SubmitFillAnswer(string answer)
        {
            // Blank or whitespace-only input is ignored and leaves the topic open.
            if (CurrentTopic?.IsEnableSelected == true && !string.IsNullOrWhiteSpace(answer))
            {
                AnswerTopic(answer);
                // Reveals every word of the expected answer. TopicFillList is null for choice
                // topics, hence the null-conditional call.
                CurrentTopic.TopicFillList?.ForEach(p => p.IsShowWord = true);
                CurrentTopic.IsShowFillAnalyze = CurrentTopic.IsHasAnalyze;
            }
        }

        public async Task NextTopic()
        {
            // Before the last topic, the index just moves on. With an empty list, Count - 1 is -1,
            // so this branch is skipped, the finish branch needs Count > 0, and the notice is
            // shown.
            if (TopicIndex < TopicList.Count - 1)
            {
                // The pre-increment updates TopicIndex, raising its change notice, before the list
                // is indexed.
                CurrentTopic = TopicList[++TopicIndex];
            }
            else if (TopicList.Count > 0 && TopicList.All(p => !p.IsEnableSelected))
            {
                await FinishPracite();
            }
            else
            {
                // On the last topic with some earlier topic still open, the learner stays on the
                // current topic and only gets this notice.
                NotifyInfo("还有题目没有作答");
            }
        }

        /// <summary>Closes this chapter and asks the unit list to open the next one.</summary>
        public async Task NextChapter()
        {
            // The page is left first. The message then carries this chapter and unit with
            // IsNextUnit set, not IsFinish.
            await BackPage();
            await EventAggregator.PublishOnUIThreadAsync(new ListenPraciteMessageTran { ChapterId = ChapterId, UnitId = UnitId, IsNextUnit = true });
        }

        protected override Task OnInitialize()
        {
            return LoadingDataOperateInfo(LoadTopicList(), "加载中");
        }

        private void AnswerTopic(string answer)
        {
            CurrentTopic.MyTopicAnswer = answer.Trim();
            // Both sides are trimmed and compared ignoring case, so an answer of " Apple " matches
            // a key of "apple". A null key never matches.
            CurrentTopic.IsCorrect = string.Equals(CurrentTopic.MyTopicAnswer, CurrentTopic.TopicAnswer?.Trim(), StringComparison.OrdinalIgnoreCase);
            CurrentTopic.IsAnswerTopic = true;
            // NextTopic treats a topic as answered only once this is false.
            CurrentTopic.IsEnableSelected = false;
        }

        private async Task FinishPracite()
        {
            // Integer percentage of correct topics, truncated: 2 of 3 correct gives 200 / 3 = 66.
            // This is reached only when Count > 0.
            Score = TopicList.Count(p => p.IsCorrect) * 100 / TopicList.Count;
            var log = new ListenExamLogItemInfo
            {
                BookId = AppConfigDataInfo.CourseId,
                TopId = UnitId,
                UnitId = ChapterId,
                Point = Score,
                UsedTime = (int)(DateTime.Now - startTime).TotalSeconds,
                LogTestList = TopicList.Select(p => new ListenExamLogTestInfo { QuestionId = p.TopicId, QuestionType = p.TopicType, QuestionPoint = p.IsCorrect ? 100 : 0 }).ToList(),
                Timestamp = DateTime.Now.DateTimeToUnixTime(false),
                IsFinishListenExam = true,
            };
            // One log is uploaded. Whatever the service returns is stored in IsUpScore before the
            // log is saved locally.
            log.IsUpScore = await CourseService.ServiceInstance.SetListenExamLogScoreInfo(new[] { log });
            // The course and chapter ids are joined with no separator: course 12, chapter 3 gives
            // LogListenExam_123.
            await SaveContentInfo(log, $"LogListenExam_{AppConfigDataInfo.CourseId}{ChapterId}");
            // Published only after the upload and save, with the score and IsFinish set.
            await EventAggregator.PublishOnUIThreadAsync(new ListenPraciteMessageTran { ChapterId = ChapterId, UnitId = UnitId, Score = Score, IsFinish = true });
            IsShowResult = true;
        }

        private async Task LoadTopicList()
        {
            startTime = DateTime.Now;
            // response.Data may be null. The following lines fall back to a null AudioUrl and an
            // empty topic list.
            var response = await DataHandle(() => CourseService.ServiceInstance.GetListenExamTopicList(AppConfigDataInfo.CourseId, ChapterId), true);
            AudioUrl = response.Data?.AudioUrl;
            // A reply with no data or no list yields an empty collection. This keeps the Count,
            // indexing and FirstOrDefault calls elsewhere working.
            TopicList = response.Data?.TopicList?.Select(p => new ListenPraciteTopicInfo
            {
                TopicId = p.Id,
                TopicType = p.TypeId,
                TopicTitleDesc = p.TypeText,
                AudioSentenceId = p.AudioId,
                TopicAudioStartTime = p.Start,
                TopicAudioEndTime = p.End,
                TopicQuestion = p.QuestionText,
                IsHasQuestion = !string.IsNullOrEmpty(p.QuestionText),
                TopicPromptInfo = p.ENSentence,
                TopicOptionList = new[] { p.OptionOneText, p.OptionTwoText, p.OptionThreeText, p.OptionFourText }
                    .Select((o, i) => new PraciteOptionInfo { Letter = ((char)('A' + i)).ToString(), Content = o })
                    .Where(o => !string.IsNullOrEmpty(o.Content)).ToBindableCollection(),
                TopicFillList = string.IsNullOrEmpty(p.OptionOneText) ? p.AnswerText?.Split(' ', StringSplitOptions.RemoveEmptyEntries)
                    .Select((w, i) => new ListenPraciteFillInfo { WordNo = i, Word = w }).ToBindableCollection() : null,
                TopicAnswer = p.AnswerText,
                TopicAnalyze = p.AnalyzeText,
                IsHasAnalyze = !string.IsNullOrEmpty(p.AnalyzeText),
                IsOneAudioMoreTopic = p.IsMore,
                IsEnableSelected = true,
            }).ToBindableCollection() ?? new BindableCollection<ListenPraciteTopicInfo>();
            TopicIndex = 0;
            // Null when no topics came back. The answer methods check CurrentTopic for null before
            // using it.
            CurrentTopic = TopicList.FirstOrDefault();
        }
    }
}
