/*
 * Builds the display models for a page that reviews wrongly answered test questions, where the
 * user can delete a question or go back. On initialization, LoadErrorTopicList runs through
 * LoadingDataOperateInfo. If any entry in ErrorTopicList belongs to course 3, it first converts
 * the LaTeX in every entry to images and waits for all of them. It then maps each entry through
 * SetTopicInfo, whose layout depends on the entry's TopicCourse, and selects the entry whose
 * QuestionId equals TopicId. The Get* helpers split pipe-separated fields into options, detail
 * rows, matching sides and answer strings, keyed by numeric topic types. When the page is left, a
 * count mismatch between ErrorTopicList and TopicList publishes a message carrying SourceType.
 */
using Caliburn.Micro;
using QuaroDor;
using RenraVex;
using RaldaVel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace ValdaTor.ViewModels
{
    public class TestingErrorDetailViewModel : ViewModelBase
    {
        /// <summary>
        /// Index of the selected entry in TopicList, set by LoadErrorTopicList; -1 means no entry
        /// matched TopicId.
        /// </summary>
        int topicCurrentIndex;
        public int TopicCurrentIndex
        {
            get => topicCurrentIndex;
            set => Set(ref topicCurrentIndex, value, "TopicCurrentIndex");
        }

        /// <summary>
        /// Holds one TestingTopicInfo per ErrorTopicList entry, in the same order, so an index into
        /// one list addresses the same question in the other.
        /// </summary>
        BindableCollection<TestingTopicInfo> topicList;
        public BindableCollection<TestingTopicInfo> TopicList
        {
            get => topicList;
            set => Set(ref topicList, value, "TopicList");
        }

        public int CategoryId { get; set; }

        public int TopicId { get; set; }

        /// <summary>
        /// Source entries; each pairs the question data (ErrorTopicInfo) with TopicCourse, which
        /// SetTopicInfo uses as the layout type and DeleteTopic forwards to the service.
        /// </summary>
        public List<SynchroTestingErrorBookTopicInfoEx> ErrorTopicList { get; set; }

        /// <summary>
        /// Sent as ListType in the message published by BackPageOperate.
        /// </summary>
        public int SourceType { get; set; }

        /// <summary>
        /// Finds the entry by question id and asks the course service to delete it for that entry's
        /// course; an unknown id returns false without a service call. Question ids must be unique
        /// in ErrorTopicList, because SingleOrDefault throws when more than one entry matches.
        /// Neither local list is changed here.
        /// </summary>
        public async Task<bool> DeleteTopic(int tId)
        {
            var topic = ErrorTopicList.SingleOrDefault(p => p.ErrorTopicInfo.QuestionId == tId);
            if (topic != null)
            {
                return await CourseService.ServiceInstance.DeleteTestingErrorTopic(topic.TopicCourse, tId);
            }
            return false;
        }

        public async Task TestingFinished()
        {
            await BackPage();
        }

        protected async override Task BackPageOperate()
        {
            // Both counts are nullable, so two null lists compare equal, while one null list
            // against a populated one counts as a difference.
            var tCount = ErrorTopicList?.Count;
            var cCount = TopicList?.Count;
            // Both lists have equal length right after loading, so a difference means one was
            // changed afterwards; the message then tells the listener for SourceType that its list
            // no longer matches.
            if (tCount != cCount)
            {
                await base.EventAggregator.PublishOnUIThreadAsync(new TestingErrorTopicMessageTran() { ListType = SourceType });
            }
            await base.BackPageOperate();
        }

        /// <summary>
        /// The loading work is handed to LoadingDataOperateInfo together with a display text, so it
        /// runs only through that wrapper.
        /// </summary>
        protected override Task OnInitialize()
        {
            return LoadingDataOperateInfo(LoadErrorTopicList(), "加载中");
        }

        /// <summary>
        /// Rebuilds a fill-in answer by pairing each pipe-separated answer with the letter run at
        /// the same position in the question text, joined by spaces; for example topicText "hao
        /// peng" with ans "X|Y" gives "Xhao Ypeng". Empty answer parts are dropped before pairing,
        /// so a trailing pipe adds nothing.
        /// </summary>
        string GetSpellFillAnswer(string topicText, string ans)
        {
            // Matches runs of Latin letters case-insensitively, including the accented characters
            // from à up to ǜ, so a toned pinyin syllable counts as one run; any other character
            // separates runs.
            MatchCollection matches = Regex.Matches(topicText, @"(?is)[a-zà-ǜ]+", RegexOptions.IgnorePatternWhitespace);
            string[] answers = ans.Split('|', StringSplitOptions.RemoveEmptyEntries);
            string result = "";

            for (int i = 0; i < answers.Length; i++)
            {
                // Each pair is followed by a space, and the Trim at the end removes the last one.
                result += $"{answers[i]}{matches[i]?.ToString()} ";
            }
            return result.Trim();
        }

        /// <summary>
        /// Produces the correct-answer text for course 2 entries; null info gives null, and types
        /// without a case return AnswerText unchanged.
        /// </summary>
        string GetTopicAnswer(SynchroTestingErrorBookTopicInfo info)
        {
            if (info != null)
            {
                switch (info.TopicType)
                {
                    case 1:
                        // Type 1: each detail row is rebuilt with GetSpellFillAnswer from its own
                        // title and result, and the rows are joined with single spaces.
                        return string.Join(' ', info.DetailList.Select(p => GetSpellFillAnswer(p.Title, p.Result)));
                    case 2:
                        return string.Join(' ', info.DetailList.Select(p =>
                        {
                            // Type 2: each detail row carries pipe-separated readings and a result
                            // of "A" or "B" naming the first or second one.
                            var pyArray = p.PinYin?.Split('|', StringSplitOptions.RemoveEmptyEntries);
                            if (pyArray.Length > 0)
                            {
                                // Example: PinYin "ab|cd" with Result "B" and Title "T" yields
                                // "T(cd)"; any other result leaves the parentheses empty, and an
                                // empty reading list yields an empty string for that row.
                                string letter = p.Result == "A" ? pyArray[0] : p.Result == "B" ? pyArray[1] : "";
                                return $"{p.Title}({letter})";
                            }
                            return "";
                        }));
                    case 16:
                        // Type 16 applies the same pairing to the whole question and answer text
                        // instead of to detail rows.
                        return GetSpellFillAnswer(info.QuestionText, info.AnswerText);
                    case 17:
                        // Type 17: each pinyin segment holds a "(_____)" blank that is replaced by
                        // the answer at the same position; for example PinYin "a(_____)|b(_____)"
                        // with Result "1|2" gives "a1 b2".
                        return string.Join(' ', info.DetailList.Select(p =>
                        {
                            var pyArray = p.PinYin?.Split('|', StringSplitOptions.RemoveEmptyEntries);
                            var anArray = p.Result?.Split('|', StringSplitOptions.RemoveEmptyEntries);
                            return string.Join(' ', pyArray.Select((py, i) =>
                            {
                                return py.Replace("(_____)", anArray[i]);
                            }));
                        }));
                    default:
                        return info.AnswerText;
                }
            }
            return null;
        }

        /// <summary>
        /// Starts one background web conversion for each LaTeX string that LaTeXManager does not
        /// report as a local image; null or empty input yields no tasks.
        /// </summary>
        IEnumerable<Task> SetConvertImageTask(List<string> strList)
        {
            if (strList?.Count > 0)
            {
                // The Select is lazy, so the tasks start only when the sequence is enumerated,
                // here by the caller's AddRange, and every further enumeration would start another
                // set of conversions.
                return strList.Where(p => !LaTeXManager.ManagerInstance.IsLocalLaTeXImage(p)).Select(p =>
                {
                    return Task.Run(() =>
                    {
                        LaTeXManager.ManagerInstance.ConvertToImageByWeb(p);
                    });
                });
            }
            return new List<Task>();
        }

        /// <summary>
        /// Gathers conversion tasks for all LaTeX found in the nine text fields of one question;
        /// null info gives an empty list.
        /// </summary>
        IEnumerable<Task> SetConvertImageTask(SynchroTestingErrorBookTopicInfo info)
        {
            List<Task> taskList = new List<Task>();
            if (info != null)
            {
                // Same type set as in SetTopicInfo, so the text scanned for LaTeX is the text that
                // will be shown as the question.
                var qText = new int[] { 3, 4, 7, 11, 25, 28, 29 }.Contains(info.TopicType) ? info.QuestionReadText : info.QuestionText;
                taskList.AddRange(SetConvertImageTask(LaTeXManager.ManagerInstance.LaTeXStringList(qText)));
                taskList.AddRange(SetConvertImageTask(LaTeXManager.ManagerInstance.LaTeXStringList(info.AnalyzeText)));
                taskList.AddRange(SetConvertImageTask(LaTeXManager.ManagerInstance.LaTeXStringList(info.Explain)));
                taskList.AddRange(SetConvertImageTask(LaTeXManager.ManagerInstance.LaTeXStringList(info.Remark)));
                taskList.AddRange(SetConvertImageTask(LaTeXManager.ManagerInstance.LaTeXStringList(info.OptionOneText)));
                taskList.AddRange(SetConvertImageTask(LaTeXManager.ManagerInstance.LaTeXStringList(info.OptionTwoText)));
                taskList.AddRange(SetConvertImageTask(LaTeXManager.ManagerInstance.LaTeXStringList(info.OptionThreeText)));
                taskList.AddRange(SetConvertImageTask(LaTeXManager.ManagerInstance.LaTeXStringList(info.OptionFourText)));
                taskList.AddRange(SetConvertImageTask(LaTeXManager.ManagerInstance.LaTeXStringList(info.AnswerText)));
            }
            return taskList;
        }

        /// <summary>
        /// Builds the picture-sorting list, taking pictures from text and answer numbers from
        /// ansText, both pipe-separated; either one being null or empty returns null.
        /// </summary>
        BindableCollection<ListenPictureSortInfo> GetListenPictureSortList(string text, string ansText)
        {
            if (!string.IsNullOrEmpty(text) && !string.IsNullOrEmpty(ansText))
            {
                var picSortArray = text.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
                var ansList = ansText.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
                // Sorted answers serve as option numbers; for example ansText "3|1|2" with three
                // pictures gives picture 1 OptionNo "1" and AnswerNo "3", picture 2 "2" and "1",
                // and picture 3 "3" and "2".
                var opList = ansList.OrderBy(p => p);

                // ImgNo counts from 1, only the first picture gets IsPoint, and when there are
                // fewer answers than pictures the missing numbers stay null through
                // ElementAtOrDefault.
                return picSortArray.Select((p, i) =>
                {
                    return new ListenPictureSortInfo()
                    {
                        ImgNo = i + 1,
                        OptionNo = opList.ElementAtOrDefault(i),
                        AnswerNo = ansList.ElementAtOrDefault(i),
                        TopicPictureUrl = string.IsNullOrEmpty(p) ? null : p,
                        IsNetImage = true,
                        IsPoint = i == 0
                    };
                }).ToBindableCollection();
            }
            return null;
        }

        /// <summary>
        /// Splits one pipe-separated side of a matching question into items numbered from 1; type 1
        /// treats each part as an image URL and type 2 as text, while any other type or null text
        /// gives null.
        /// </summary>
        BindableCollection<AttachmentProblemItemInfo> GetTopicAttachmentProblemList(int type, string text)
        {
            switch (type)
            {
                case 1:
                    return text?.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries)?.Select((p, i) =>
                    {
                        return new AttachmentProblemItemInfo()
                        {
                            Id = i + 1,
                            ImageUrl = p,
                            IsImage = true
                        };
                    })?.ToBindableCollection();
                case 2:
                    return text?.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries)?.Select((p, i) =>
                    {
                        return new AttachmentProblemItemInfo()
                        {
                            Id = i + 1,
                            Text = p
                        };
                    })?.ToBindableCollection();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Option list for course 2 questions: types 5, 6 and 8 yield text options, type 15 yields
        /// image options whose content doubles as the picture URL, and other types give null. Empty
        /// entries are skipped before lettering, and every option after the fourth is still
        /// lettered D.
        /// </summary>
        BindableCollection<PraciteOptionInfo> GetChineseTopicOptionList(int type, List<string> cList)
        {
            if (new int[] { 5, 6, 8 }.Contains(type))
            {
                return cList?.Where(p => !string.IsNullOrEmpty(p))?.Select((p, i) =>
                {
                    return new PraciteOptionInfo()
                    {
                        Letter = i == 0 ? "A" : i == 1 ? "B" : i == 2 ? "C" : "D",
                        Content = p,
                        SelectedBackground = "Transparent",
                        SelectedBorderThickness = "0"
                    };
                })?.ToBindableCollection();
            }
            else if (new int[] { 15 }.Contains(type))
            {
                List<PraciteOptionInfo> list = new List<PraciteOptionInfo>();
                int index = 0;
                // The index counts only non-empty entries, so letters stay consecutive when a
                // middle option is blank.
                foreach (var p in cList?.Where(p => !string.IsNullOrEmpty(p)))
                {
                    list.Add(new PraciteOptionInfo()
                    {
                        Letter = index == 0 ? "A" : index == 1 ? "B" : index == 2 ? "C" : "D",
                        Content = p,
                        TopicPictureUrl = string.IsNullOrEmpty(p) ? null : p,
                        IsNetImage = true,
                        SelectedBackground = "Transparent",
                        SelectedBorderThickness = "0"
                    });
                    index += 1;
                }
                return list.ToBindableCollection();
            }
            return null;
        }

        /// <summary>
        /// Option list for course 1 and course 3 questions, picked by topic type: plain text
        /// options, two-way judgment options, unstyled text options for type 7, or picture options;
        /// unlisted types give null.
        /// </summary>
        BindableCollection<PraciteOptionInfo> GetTopicOptionList(int type, List<string> cList)
        {
            if (new int[] { 1, 4, 12, 13, 22 }.Contains(type))
            {
                return cList?.Where(p => !string.IsNullOrEmpty(p))?.Select((p, i) =>
                {
                    return new PraciteOptionInfo()
                    {
                        Letter = i == 0 ? "A" : i == 1 ? "B" : i == 2 ? "C" : "D",
                        Content = p,
                        SelectedBackground = "Transparent",
                        SelectedBorderThickness = "0"
                    };
                })?.ToBindableCollection();
            }
            else if (new int[] { 17, 18, 43, 55 }.Contains(type))
            {
                // Two-way options: the first non-empty entry is A and every later one B, and the
                // stored value is replaced by one of two fixed labels depending on whether it
                // equals "T".
                return cList?.Where(p => !string.IsNullOrEmpty(p))?.Select((p, i) =>
                {
                    return new PraciteOptionInfo()
                    {
                        Letter = i == 0 ? "A" : "B",
                        Content = new int[] { 39 }.Contains(type) ? (p == "T" ? "正确" : "错误") : p == "T" ? "相符" : "不相符",
                        SelectedBackground = "Transparent",
                        SelectedBorderThickness = "0"
                    };
                })?.ToBindableCollection();
            }
            else if (type == 7)
            {
                // Type 7 options leave the selection background and border unset, unlike the other
                // text branches.
                return cList?.Where(p => !string.IsNullOrEmpty(p))?.Select((p, i) =>
                {
                    return new PraciteOptionInfo()
                    {
                        Letter = i == 0 ? "A" : i == 1 ? "B" : i == 2 ? "C" : "D",
                        Content = p
                    };
                })?.ToBindableCollection();
            }
            else if (new int[] { 14, 21, 37, 39, 52, 53 }.Contains(type))
            {
                // Picture options, lettered by the count of non-empty entries as in the Chinese
                // version; IsUniform is set only for types 39 and 53.
                List<PraciteOptionInfo> list = new List<PraciteOptionInfo>();
                int index = 0;
                foreach (var p in cList?.Where(p => !string.IsNullOrEmpty(p)))
                {
                    list.Add(new PraciteOptionInfo()
                    {
                        Letter = index == 0 ? "A" : index == 1 ? "B" : index == 2 ? "C" : "D",
                        Content = p,
                        TopicPictureUrl = string.IsNullOrEmpty(p) ? null : p,
                        IsNetImage = true,
                        IsUniform = new int[] { 39, 53 }.Contains(type),
                        SelectedBackground = "Transparent",
                        SelectedBorderThickness = "0"
                    });
                    index += 1;
                }
                return list.ToBindableCollection();
            }
            return null;
        }

        /// <summary>
        /// Detail rows for course 2 questions; types without a case here give null, as does null
        /// input for the handled types.
        /// </summary>
        BindableCollection<TopicDetailDataInfo> GetDetailList(List<ChineseTestingTopicDetailInfo> list, int type)
        {
            switch (type)
            {
                case 1:
                    // Type 1 keeps each row's title and uses its result as the answer.
                    return list?.Select(p => new TopicDetailDataInfo()
                    {
                        TitleInfo = new TopicTitleInfo() { Title = p.Title },
                        Answer = p.Result,
                    })?.ToBindableCollection();
                case 2:
                    return list?.Select((p, index) =>
                    {
                        // Type 2: the title is split around bracketed parts, and a segment is
                        // flagged as the topic when wrapping it in brackets reproduces the first
                        // bracketed match of the title, since Regex.Match returns only that first
                        // match.
                        return new TopicDetailDataInfo()
                        {
                            TitleList = Common.SplitString(p.Title, @"\[(.*?)\]")?.Select((c, i) =>
                            {
                                return new TopicTitleInfo()
                                {
                                    Title = c,
                                    IsTopic = Regex.Match(p.Title, @"\[(.*?)\]").Value == ("[" + c + "]")
                                };
                            })?.ToBindableCollection(),
                            PinYinList = p.PinYin?.Split('|', StringSplitOptions.RemoveEmptyEntries)?.Select((c, i) =>
                            {
                                // Each reading keeps its row's index; the first gets letter A and
                                // one margin, and every later reading gets the other margin, with
                                // letter B for the second and no letter beyond it.
                                return new TopicPinYinInfo()
                                {
                                    DetailIndex = index,
                                    Letter = i == 0 ? "A" : i == 1 ? "B" : "",
                                    PinYin = c,
                                    PinYinMargin = i == 0 ? "6,3,8,5.5" : "6,5.5,8,3"
                                };
                            })?.ToBindableCollection(),
                            Answer = p.Result,
                            ErrorBorderLineColor = "White"
                        };
                    })?.ToBindableCollection();
                case 3:
                    // Type 3 rows carry only their titles and no answer.
                    return list?.Select(p => new TopicDetailDataInfo()
                    {
                        TitleInfo = new TopicTitleInfo() { Title = p.Title }
                    })?.ToBindableCollection();
                case 17:
                    // Type 17 rows swap the fields, showing the pinyin as the title and the title
                    // as the pinyin, with KindType 1.
                    return list?.Select(p => new TopicDetailDataInfo()
                    {
                        TitleInfo = new TopicTitleInfo() { Title = p.PinYin },
                        PinYinInfo = new TopicPinYinInfo() { PinYin = p.Title },
                        Answer = p.Result,
                        KindType = 1
                    })?.ToBindableCollection();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Maps one question to its display model, choosing the layout by sType, the entry's
        /// TopicCourse; null input gives null. Course 2 returns early with its own model, courses 1
        /// and 3 share a common model with course-specific additions, and any other value gets only
        /// the common fields.
        /// </summary>
        TestingTopicInfo SetTopicInfo(SynchroTestingErrorBookTopicInfo tTopic, int sType)
        {
            if (tTopic != null)
            {
                if (sType == 2)
                {
                    // For type 4, the left side comes from QuestionText and the right from
                    // AnswerText; LigatureType 1 or 3 makes the left side images, 2 or 3 the
                    // right, otherwise text. AttachmentAnswer numbers the left items from 1, so
                    // "a|b|c" gives [1, 2, 3], and type 3 shows its detail titles joined with '/'
                    // as the question.
                    return new TestingTopicInfo()
                    {
                        TopicId = tTopic.QuestionId,
                        TopicParentId = tTopic.PaperId,
                        TopicCategoryId = tTopic.KnowledgeId,
                        TopicCategoryDesc = tTopic.KnowledgeName,
                        TopicTitle = "错题详情",
                        TopicTitleDesc = tTopic.QuestionDesc,
                        IsShowTitleDesc = true,
                        IsShowTopic = true,
                        TopicQuestion = tTopic.TopicType == 3 ? string.Join('/', tTopic.DetailList.Select(d => d.Title)) : tTopic.QuestionText,
                        FillTopicQuestion = tTopic.QuestionText,
                        TopicDetailList = GetDetailList(tTopic.DetailList, tTopic.TopicType),
                        ReadText = tTopic.QuestionReadList,
                        SubjectType = 2,
                        TopicType = tTopic.TopicType,
                        TopicSubNum = tTopic.ClassGrade,
                        OptionWordList = tTopic.OptionList?.ToBindableCollection(),
                        TopicOptionList = GetChineseTopicOptionList(tTopic.TopicType,tTopic.OptionList),
                        AttchmentProblemType = tTopic.LigatureType,
                        LeftList = new int[] { 4 }.Contains(tTopic.TopicType) ? GetTopicAttachmentProblemList(new int[] { 1, 3 }.Contains(tTopic.LigatureType) ? 1 : 2, tTopic.QuestionText) : null,
                        RightList = new int[] { 4 }.Contains(tTopic.TopicType) ? GetTopicAttachmentProblemList(new int[] { 2, 3 }.Contains(tTopic.LigatureType) ? 1 : 2, tTopic.AnswerText) : null,
                        IsPictureOp=new int[]{15}.Contains(tTopic.TopicType),
                        TopicPictureUrl = string.IsNullOrEmpty(tTopic.QuestionPicture) ? null : tTopic.QuestionPicture,
                        IsExistsPicture = !string.IsNullOrEmpty(tTopic.QuestionPicture),
                        TopicAnswer = GetTopicAnswer(tTopic),
                        AttachmentAnswer = new int[] { 4 }.Contains(tTopic.TopicType) ? tTopic.QuestionText?.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries)?.Select((p, i) => Convert.ToInt32(i + 1)).ToList() : null,
                        TopicAnalyze = tTopic.AnalyzeText,
                        IsHasAnalyze = !string.IsNullOrEmpty(tTopic.AnalyzeText),
                        TopicAnswerInfo = tTopic.Info,
                        TopicWidth = 720,
                        IsThreeCountNext = true,
                        IsOnlyButton = true,
                        IsAnswerTopic = true,
                        IsShowAnswerInfo = true,
                        MyTopicAnswer = tTopic.AnswerList?.Count > 0 ? string.Join(" ", tTopic.AnswerList) : null,
                        IsFinishTopic = true
                    };
                }
                // For the listed types the shown question is QuestionReadText instead of
                // QuestionText, matching the set used when scanning for LaTeX.
                var topicText = new int[] { 3, 4, 7, 11, 25, 28, 29 }.Contains(tTopic.TopicType) ? tTopic.QuestionReadText : tTopic.QuestionText;
                // Recording folder per course under the spoken-test record path; it is created
                // here for every course other than 2, although only course 1 stores RecordPath.
                var recordPath = Path.Combine(AppConfigDataInfo.GetSpokenTestRecordPath(), "SynchroTestingRecord", $"{RenraVex.AppConfigDataInfo.CourseId}");

                // CreateDirectory also creates any missing parent folders of the path.
                if (!Directory.Exists(recordPath))
                {
                    Directory.CreateDirectory(recordPath);
                }

                // Common fields for courses 1 and 3, 700 wide against 720 for course 2.
                // TopicAnswer turns pipes into spaces for types 2, 8, 9, 20, 40 and 54, and
                // MyTopicAnswer joins AnswerList with spaces, or is null when it is null or empty.
                // Type 8 splits OptionOneText into words, keeping empty parts.
                var topicInfo = new TestingTopicInfo()
                {
                    TopicId = tTopic.QuestionId,
                    TopicCategoryDesc = tTopic.CatName,
                    TopicTitleDesc = tTopic.QuestionDesc,
                    TopicTitle = "错题详情",
                    SubjectType = sType,
                    TopicType = tTopic.TopicType,
                    TopicQuestion = topicText,
                    FillTopicQuestion = topicText,
                    IsShowTopic = !new int[] { 13, 18 }.Contains(tTopic.TopicType),
                    TopicOptionList = GetTopicOptionList(tTopic.TopicType, new List<string>() { tTopic.OptionOneText, tTopic.OptionTwoText, tTopic.OptionThreeText, tTopic.OptionFourText }),
                    IsPictureOp=new int[] { 14, 21, 39, 53 }.Contains(tTopic.TopicType),
                    OptionWordList = tTopic.TopicType==8?tTopic.OptionOneText?.Trim().Split('|',StringSplitOptions.None)?.ToBindableCollection():null,
                    IsExistsOpWord = tTopic.TopicType==8,
                    TopicAnswer = new int[] { 2, 8, 9, 20, 40, 54 }.Contains(tTopic.TopicType) ? tTopic.AnswerText.Replace("|", " ") : tTopic.AnswerText,
                    TopicAnalyze = tTopic.AnalyzeText,
                    IsHasAnalyze = !string.IsNullOrEmpty(tTopic.AnalyzeText),
                    TopicTranslate = tTopic.TranslateText,
                    IsHasTranslate = !string.IsNullOrEmpty(tTopic.TranslateText),
                    IsEnableSelected = true,
                    TopicWidth = 700,
                    MyTopicAnswer = tTopic.AnswerList?.Count > 0 ? string.Join(" ", tTopic.AnswerList) : null,
                    IsAnswerTopic = true,
                    IsFinishTopic = true,
                };

                // Course-specific additions; values other than 1 and 3 keep only the common
                // fields.
                switch (sType)
                {
                    case 1:
                        topicInfo.OptionWordList = tTopic.TopicType == 8 ? tTopic.OptionOneText?.Trim().Split('|', StringSplitOptions.None)?.ToBindableCollection() : null;
                        topicInfo.IsExistsOpWord = tTopic.TopicType == 8;
                        // For type 18 the question text itself is the picture URL, and
                        // IsExistsPicture is set for type 18 or when IsPicture is 1.
                        topicInfo.TopicPictureUrl = tTopic.TopicType == 18 ? topicText : string.IsNullOrEmpty(tTopic.QuestionPicture) ? null : tTopic.QuestionPicture;
                        topicInfo.IsExistsPicture = tTopic.TopicType == 18 || tTopic.IsPicture == 1;
                        topicInfo.AttchmentProblemType = tTopic.LigatureType;
                        // Types 6 and 19 are matching questions: left items come from the question
                        // text, right items from AnswerText, with sides made images by the same
                        // LigatureType rule as course 2.
                        topicInfo.LeftList = new int[] { 6, 19 }.Contains(tTopic.TopicType) ? GetTopicAttachmentProblemList(new int[] { 1, 3 }.Contains(tTopic.LigatureType) ? 1 : 2, topicText) : null;
                        topicInfo.RightList = new int[] { 6, 19 }.Contains(tTopic.TopicType) ? GetTopicAttachmentProblemList(new int[] { 2, 3 }.Contains(tTopic.LigatureType) ? 1 : 2, tTopic.AnswerText) : null;
                        topicInfo.PictureList = tTopic.TopicType == 16 ? GetListenPictureSortList(tTopic.QuestionReadText, tTopic.AnswerText) : null;
                        // Audio comes from VoiceUrl for listening questions, otherwise from
                        // QuestionVoiceId, and is null when neither applies; the audio icon
                        // follows the same condition.
                        topicInfo.TopicAudioUrl = tTopic.IsListen == 1 ? tTopic.VoiceUrl : !string.IsNullOrEmpty(tTopic.QuestionVoiceId) ? tTopic.QuestionVoiceId : null;
                        // Zero or negative start and end times become -1.
                        topicInfo.TopicAudioStartTime = tTopic.StartTime > 0 ? tTopic.StartTime : -1;
                        topicInfo.TopicAudioEndTime = tTopic.EndTime > 0 ? tTopic.EndTime : -1;
                        topicInfo.IsShowAudioIcon = tTopic.IsListen == 1 || !string.IsNullOrEmpty(tTopic.QuestionVoiceId);
                        // One number per question-side item, counting from 1.
                        topicInfo.AttachmentAnswer = new int[] { 6, 19 }.Contains(tTopic.TopicType) ? topicText?.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries)?.Select((p, i) => Convert.ToInt32(i + 1)).ToList() : null;
                        // Each question records to its own path, named by question id, inside the
                        // course folder.
                        topicInfo.RecordPath = $"{recordPath}\\{tTopic.QuestionId}";
                        topicInfo.IsThreeCountNext = true;
                        break;
                    // Course 3 adds images, explanation and remark, each with a flag set only when
                    // its text is not empty.
                    case 3:
                        topicInfo.TopicImageList = tTopic.QuestionImgList?.Select(p => new TopicImageInfo() { ImgUrl = p.Url, ImgWidth = p.Width, ImgHeight = p.Height }).ToList();
                        topicInfo.TopicExplain = tTopic.Explain;
                        topicInfo.TopicExplainImageList = tTopic.ExplainImageList?.Select(p => new TopicImageInfo() { ImgUrl = p.Url, ImgWidth = p.Width, ImgHeight = p.Height }).ToList();
                        topicInfo.IsHasExplain = !string.IsNullOrEmpty(tTopic.Explain);
                        topicInfo.TopicRemark = tTopic.Remark;
                        topicInfo.IsHasRemark = !string.IsNullOrEmpty(tTopic.Remark);
                        topicInfo.TopicAnswerInfo = tTopic.Info;
                        topicInfo.IsShowAnswerInfo = true;
                        topicInfo.IsOnlyButton = true;
                        break;
                }
                return topicInfo;
            }
            return null;
        }

        /// <summary>
        /// ErrorTopicList must be assigned before initialization, because Count throws on a null
        /// source.
        /// </summary>
        async Task LoadErrorTopicList()
        {
            // The course-3 check only decides whether conversion runs; once it does, every entry
            // is scanned for LaTeX, whatever its course.
            var tCount = ErrorTopicList.Count(p => p.TopicCourse == 3);
            if (tCount > 0)
            {
                List<Task> taskList = new List<Task>();
                ErrorTopicList.ForEach(p =>
                {
                    taskList.AddRange(SetConvertImageTask(p.ErrorTopicInfo));
                });
                // All conversions finish before any display model is built.
                await Task.WhenAll(taskList);
            }

            // Builds one model per entry in the same order, so FindIndex on ErrorTopicList also
            // indexes TopicList; an entry whose ErrorTopicInfo is null still adds a null model.
            List<TestingTopicInfo> list = new List<TestingTopicInfo>();
            foreach (var item in ErrorTopicList)
            {
                list.Add(SetTopicInfo(item.ErrorTopicInfo, item.TopicCourse));
            }
            // The list is assigned before the index, with a pause before each, so the selection
            // refers to a list already in place.
            await Task.Delay(300);
            TopicList = list.ToBindableCollection();
            await Task.Delay(250);
            // Resetting to -1 first makes the final assignment a change even when the found index
            // equals the previous one; FindIndex gives -1 when no entry matches TopicId.
            TopicCurrentIndex = -1;
            TopicCurrentIndex = ErrorTopicList.FindIndex(p => p.ErrorTopicInfo.QuestionId == TopicId);
        }
    }
}
