/*
 * Builds the review screen for wrong answers from a practice test. The caller sets ErrorTopicList
 * and TopicId before initialization. OnInitialize shows a loading prompt, then LoadErrorTopicList
 * converts each entry's topic into a TestingTopicInfo through SetTopicInfo. SetTopicInfo gets its
 * options, matching lists and picture-sort items from three helpers that each return null for
 * types they don't handle. The resulting TopicList replaces the old one in a single assignment,
 * and TopicCurrentIndex is then moved to the entry whose QuestionId equals TopicId.
 * TestingFinished just delegates to the base class's BackPage.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using QuaroDor;
using ValdaTor;
using RenraVex;

namespace QuaveNex.ViewModels
{
    /// <summary>
    /// 同步训练 - 错题本包裹视图模型
    /// </summary>
    public class SynchroTestingErrorDetailViewModel : ViewModelBase
    {
        #region Property

        /// <summary>
        /// 分类Id
        /// </summary>
        public int CategoryId { get; set; }

        /// <summary>
        /// 试题Id
        /// </summary>
        public int TopicId { get; set; }

        /// <summary>
        /// 错题数据集
        /// </summary>
        public List<SynchroTestingErrorBookTopicInfoEx> ErrorTopicList { get; set; }

        /// <summary>
        /// 当前选中的试题索引
        /// </summary>
        private int topicCurrentIndex;

        /// <summary>
        /// 当前选中的试题索引
        /// </summary>
        public int TopicCurrentIndex
        {
            get => topicCurrentIndex;
            // Caliburn's Set raises PropertyChanged only when the value actually changes. This is
            // why LoadErrorTopicList writes -1 before the real index.
            set => Set(ref topicCurrentIndex, value);
        }

        /// <summary>
        /// 试题数据集合
        /// </summary>
        private BindableCollection<TestingTopicInfo> topicList;

        /// <summary>
        /// 试题数据集合
        /// </summary>
        public BindableCollection<TestingTopicInfo> TopicList
        {
            get => topicList;
            // The whole collection is replaced at once, so the view gets one change notification
            // for the new list rather than one per item.
            set => Set(ref topicList, value);
        }

        #endregion

        #region Method

        /// <summary>
        /// 测试完成
        /// </summary>
        public async Task TestingFinished()
        {
            // Nothing is saved here; finishing only awaits the base class's BackPage.
            await BackPage();
        }

        /// <summary>
        /// 页面数据初始化
        /// </summary>
        protected override async Task OnInitialize()
        {
            // 显示加载提示
            await LoadingOperate(true, "加载中...", true);

            // 加载错题本试题列表
            await LoadErrorTopicList();

            // 隐藏加载提示
            await LoadingOperate(false, "", true);
        }

        /// <summary>
        /// 获取听听选图的选项集合
        /// </summary>
        /// <param name="text">试题文本</param>
        /// <param name="ansText">答案文本</param>
        private BindableCollection<ListenPictureSortInfo> GetListenPictureSortList(string text, string ansText)
        {
            // If either string is null or empty, the method returns null instead of an empty
            // collection.
            if (!string.IsNullOrEmpty(text) && !string.IsNullOrEmpty(ansText))
            {
                // RemoveEmptyEntries drops blank segments. For example, "a.png||b.png" yields two
                // images, and the image index i stays aligned with the answer segments.
                var strList = text.Split(new[] {"|"}, StringSplitOptions.RemoveEmptyEntries);
                var ansList = ansText.Split(new[] {"|"}, StringSplitOptions.RemoveEmptyEntries);
                // Sorting is by string comparison, so "10" would come before "2". For example,
                // answers "3|1|2" give OptionNo values "1","2","3" and AnswerNo values "3","1","2"
                // for images 1 to 3. ElementAtOrDefault gives null when there are fewer answers
                // than images. Only the first image gets IsPoint.
                var opList = ansList.OrderBy(p => p);
                return strList.Select((p, i) => new ListenPictureSortInfo
                {
                    ImgNo = i + 1,
                    OptionNo = opList.ElementAtOrDefault(i),
                    AnswerNo = ansList.ElementAtOrDefault(i),
                    TopicPictureUrl = string.IsNullOrEmpty(p) ? null : p,
                    IsNetImage = true,
                    IsPoint = i == 0
                }).ToBindableCollection();
            }

            return null;
        }

        /// <summary>
        /// 获取试题的连线内容列表
        /// </summary>
        /// <param name="type">类型(1 图片; 2 文字)</param>
        /// <param name="text">文本</param>
        private BindableCollection<AttachmentProblemItemInfo> GetTopicAttachmentProblemList(int type, string text)
        {
            // Type 1 builds image items and type 2 builds text items; any other type returns null.
            // A null text also gives null through the ?. chain. Ids are 1-based, following the
            // segment order after empty segments are removed.
            return type switch
            {
                1 => text?.Split(new[] {"|"}, StringSplitOptions.RemoveEmptyEntries)?
                    .Select((p, i) => new AttachmentProblemItemInfo
                    {
                        Id = i + 1,
                        ImageUrl = p,
                        IsImage = true
                    })?
                    .ToBindableCollection(),
                2 => text?.Split(new[] {"|"}, StringSplitOptions.RemoveEmptyEntries)?
                    .Select((p, i) => new AttachmentProblemItemInfo
                    {
                        Id = i + 1,
                        Text = p
                    })?
                    .ToBindableCollection(),
                _ => null
            };
        }

        /// <summary>
        /// 获取试题选项集合
        /// </summary>
        /// <param name="type">试题类型</param>
        /// <param name="cList">选项列表</param>
        private BindableCollection<PraciteOptionInfo> GetTopicOptionList(int type, List<string> cList)
        {
            // Empty options are filtered out before indexing, so letters stay contiguous. Options
            // "x", "", "y" become A and B. Any index of 3 or more maps to D, but SetTopicInfo
            // passes at most four options.
            if (new[] {1, 4, 12, 13, 22}.Contains(type))
            {
                return cList?
                    .Where(p => !string.IsNullOrEmpty(p))?
                    .Select((p, i) => new PraciteOptionInfo
                    {
                        Letter = i switch
                        {
                            0 => "A",
                            1 => "B",
                            2 => "C",
                            _ => "D"
                        },
                        Content = p,
                        SelectedBackground = "Transparent",
                        SelectedBorderThickness = "0"
                    })?
                    .ToBindableCollection();
            }

            // Types 17 and 18 are two-way judgement options. Only the exact value "T" gets the
            // matching label; any other non-empty value gets the non-matching label. Every item
            // after the first is lettered B.
            if (new[] {17, 18}.Contains(type))
            {
                return cList?
                    .Where(p => !string.IsNullOrEmpty(p))?
                    .Select((p, i) => new PraciteOptionInfo
                    {
                        Letter = i == 0 ? "A" : "B",
                        Content = p == "T" ? "相符" : "不相符",
                        SelectedBackground = "Transparent",
                        SelectedBorderThickness = "0"
                    })?
                    .ToBindableCollection();
            }

            // Type 7 options are lettered like the others but get no selection background or
            // border values.
            if (type == 7)
            {
                return cList?
                    .Where(p => !string.IsNullOrEmpty(p))?
                    .Select((p, i) => new PraciteOptionInfo
                    {
                        Letter = i switch
                        {
                            0 => "A",
                            1 => "B",
                            2 => "C",
                            _ => "D"
                        },
                        Content = p
                    })?
                    .ToBindableCollection();
            }

            // Picture options use the option text both as Content and as the image URL, loaded as
            // a network image.
            if (new[] {14, 21}.Contains(type))
            {
                return cList?
                    .Where(p => !string.IsNullOrEmpty(p))?
                    .Select((p, i) => new PraciteOptionInfo
                    {
                        Letter = i switch
                        {
                            0 => "A",
                            1 => "B",
                            2 => "C",
                            _ => "D"
                        },
                        Content = p,
                        TopicPictureUrl = string.IsNullOrEmpty(p) ? null : p,
                        IsNetImage = true,
                        SelectedBackground = "Transparent",
                        SelectedBorderThickness = "0"
                    })?
                    .ToBindableCollection();
            }

            // Any type not listed above produces no options.
            return null;
        }

        /// <summary>
        /// 设置试题信息
        /// </summary>
        /// <param name="tTopic">试题信息</param>
        private TestingTopicInfo SetTopicInfo(SynchroTestingErrorBookTopicInfo tTopic)
        {
            // A null topic yields a null entry in TopicList, which keeps list positions aligned
            // with ErrorTopicList.
            if (tTopic != null)
            {
                // Types 7, 11 and 15 display the read-aloud text. quText is also the picture URL
                // for type 18, the left matching column for types 6 and 19, and the source of
                // their answer numbering.
                var quText = new[] {7, 11, 15}.Contains(tTopic.TopicType) ? tTopic.QuestionReadText : tTopic.QuestionText;
                // The folder depends on the current CourseId. It is checked and created for every
                // topic converted, before RecordPath is built from it.
                var recordPath = Path.Combine(AppConfigDataInfo.GetSpokenTestRecordPath(), "SynchroTestingRecord", $"{AppConfigDataInfo.CourseId}");
                if (!Directory.Exists(recordPath))
                {
                    Directory.CreateDirectory(recordPath);
                }

                // Types 13 and 18 hide the question text. For types 6 and 19, LigatureType 1 or 3
                // makes the left column images and 2 or 3 makes the right column images.
                // AttachmentAnswer numbers the left items 1..n, so "a|b|c" gives [1,2,3]. Audio
                // uses VoiceUrl when IsListen is 1, otherwise QuestionVoiceId. Non-positive times
                // become -1. Types 2, 8, 9 and 20 show their answer with pipes replaced by spaces:
                // "go|to|school" becomes "go to school". The user's answers are joined with
                // spaces, and the topic is flagged as already answered and finished.
                return new TestingTopicInfo
                {
                    TopicId = tTopic.QuestionId,
                    TopicCategoryDesc = tTopic.CatName,
                    TopicTitleDesc = tTopic.QuestionDesc,
                    TopicType = tTopic.TopicType,
                    TopicQuestion = quText,
                    FillTopicQuestion = quText,
                    IsShowTopic = !new[] {13, 18}.Contains(tTopic.TopicType),
                    TopicOptionList = GetTopicOptionList(tTopic.TopicType, new List<string>
                    {
                        tTopic.OptionOneText,
                        tTopic.OptionTwoText,
                        tTopic.OptionThreeText,
                        tTopic.OptionFourText
                    }),
                    IsPictureOp = new[] {14, 21}.Contains(tTopic.TopicType),
                    TopicPictureUrl = tTopic.TopicType == 18 ? quText : string.IsNullOrEmpty(tTopic.QuestionPicture) ? null : tTopic.QuestionPicture,
                    IsExistsPicture = tTopic.TopicType == 18 || tTopic.IsPicture == 1,
                    OptionWordList = tTopic.TopicType == 8 ? tTopic.OptionOneText?.Trim().Split('|').ToBindableCollection() : null,
                    IsExistsOpWord = tTopic.TopicType == 8,
                    AttchmentProblemType = tTopic.LigatureType,
                    LeftList = new[] {6, 19}.Contains(tTopic.TopicType) ? GetTopicAttachmentProblemList(new[] { 1, 3 }.Contains(tTopic.LigatureType) ? 1 : 2, quText) : null,
                    RightList = new[] {6, 19}.Contains(tTopic.TopicType) ? GetTopicAttachmentProblemList(new[] { 2, 3 }.Contains(tTopic.LigatureType) ? 1 : 2, tTopic.AnswerText) : null,
                    PictureList = tTopic.TopicType == 16 ? GetListenPictureSortList(tTopic.QuestionReadText, tTopic.AnswerText) : null,
                    TopicAudioUrl = tTopic.IsListen == 1 ? tTopic.VoiceUrl : !string.IsNullOrEmpty(tTopic.QuestionVoiceId) ? tTopic.QuestionVoiceId : null,
                    TopicAudioStartTime = tTopic.StartTime > 0 ? tTopic.StartTime : -1,
                    TopicAudioEndTime = tTopic.EndTime > 0 ? tTopic.EndTime : -1,
                    IsShowAudioIcon = tTopic.IsListen == 1 || !string.IsNullOrEmpty(tTopic.QuestionVoiceId),
                    TopicAnswer = new[] {2, 8, 9, 20}.Contains(tTopic.TopicType) ? tTopic.AnswerText.Replace("|", " ") : tTopic.AnswerText,
                    AttachmentAnswer = new[] {6, 19}.Contains(tTopic.TopicType) ? quText?.Split(new[] {"|"}, StringSplitOptions.RemoveEmptyEntries)?.Select((p, i) => Convert.ToInt32(i + 1))?.ToList() : null,
                    TopicTranslate = tTopic.TranslateText,
                    RecordPath = $"{recordPath}\\{tTopic.QuestionId}",
                    TopicAnalyze = tTopic.AnalyzeText,
                    IsHasAnalyze = !string.IsNullOrEmpty(tTopic.AnalyzeText),
                    IsHasTranslate = !string.IsNullOrEmpty(tTopic.TranslateText),

                    IsEnableSelected = true,
                    TopicWidth = 700,
                    MyTopicAnswer = tTopic.AnswerList?.Count > 0 ? string.Join(" ", tTopic.AnswerList) : null,
                    IsAnswerTopic = true,
                    IsFinishTopic = true,
                    IsThreeCountNext = true
                };
            }

            // Only reached when tTopic is null.
            return null;
        }

        /// <summary>
        /// 加载错题本试题列表
        /// </summary>
        private async Task LoadErrorTopicList()
        {
            // 获取集合数据
            var data = new List<TestingTopicInfo>();
            // ErrorTopicList must be set before initialization; iterating a null list throws.
            foreach (var item in ErrorTopicList)
            {
                // Adding one entry per error item, including null ones, keeps indexes shared with
                // ErrorTopicList, which the FindIndex below relies on.
                data.Add(SetTopicInfo(item.ErrorTopicInfo));
            }

            // 赋值错题集合视图显示
            TopicList = data.ToBindableCollection();
            // Waits 250 ms after publishing the list before changing the selection.
            await Task.Delay(250);

            // Forces a change notification even when the target index equals the current one, so
            // the view always re-selects.
            TopicCurrentIndex = -1;
            // When no entry matches TopicId, FindIndex returns -1 and nothing stays selected.
            // Entries with a null ErrorTopicInfo never match.
            TopicCurrentIndex = ErrorTopicList.FindIndex(p => p.ErrorTopicInfo?.QuestionId == TopicId);
        }

        #endregion
    }
}
