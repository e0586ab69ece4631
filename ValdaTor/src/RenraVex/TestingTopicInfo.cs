/*
 * Holds one assessment question as a bindable model. Every property stores into a private field
 * through Caliburn.Micro's Set, which assigns the value and raises PropertyChanged only when the
 * new value differs from the old under EqualityComparer<T>.Default. When Newtonsoft.Json
 * deserializes an instance, the values pass through these same setters. List<T> members notify
 * only when the whole list is replaced, while BindableCollection<T> members also report item
 * additions and removals. There is no constructor, so every reference-type member starts null. No
 * member validates or derives its value from another, so keeping related flags and data consistent
 * is left to the code that sets them.
 */
using Caliburn.Micro;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace RenraVex
{
    /// <summary>
    /// 测评题目实体
    /// </summary>
    public class TestingTopicInfo: PropertyChangedBase
    {
        #region 属性

        /// <summary>
        /// 题目主键
        /// </summary>
        [JsonProperty]
        public int TopicId
        {
            // An unset int stays 0, and nothing here tells a missing key apart from a real 0.
            get => topicId;
            set => Set(ref topicId, value);
        }
        private int topicId;

        /// <summary>
        /// 题目父级主键
        /// </summary>
        [JsonProperty]
        public int TopicParentId
        {
            // Nothing checks that this parent exists or differs from TopicId, so a self-reference
            // is stored as given.
            get => topicParentId;
            set => Set(ref topicParentId, value);
        }
        private int topicParentId;

        /// <summary>
        /// 题目标题
        /// </summary>
        [JsonProperty]
        public string TopicTitle
        {
            // Strings compare by content in Set, so assigning an equal string from a fresh parse
            // raises no PropertyChanged. Null and empty are different values, and switching
            // between them does notify.
            get => topicTitle;
            set => Set(ref topicTitle, value);
        }
        private string topicTitle;

        /// <summary>
        /// 题目标题描述
        /// </summary>
        [JsonProperty]
        public string TopicTitleDesc
        {
            get => topicTitleDesc;
            set => Set(ref topicTitleDesc, value);
        }
        private string topicTitleDesc;

        /// <summary>
        /// 是否显示标题描述
        /// </summary>
        [JsonProperty]
        public bool IsShowTitleDesc
        {
            // Stored independently of TopicTitleDesc, so clearing the description leaves this flag
            // as it was.
            get => isShowTitleDesc;
            set => Set(ref isShowTitleDesc, value);
        }
        private bool isShowTitleDesc;

        /// <summary>
        /// 题目分类主键
        /// </summary>
        [JsonProperty]
        public int TopicCategoryId
        {
            get => topicCategoryId;
            set => Set(ref topicCategoryId, value);
        }
        private int topicCategoryId;

        /// <summary>
        /// 题目分类描述
        /// </summary>
        [JsonProperty]
        public string TopicCategoryDesc
        {
            get => topicCategoryDesc;
            set => Set(ref topicCategoryDesc, value);
        }
        private string topicCategoryDesc;

        /// <summary>
        /// 是否显示分类描述
        /// </summary>
        [JsonProperty]
        public bool IsShowCategoryDesc
        {
            // Like IsShowTitleDesc, this flag is not linked to TopicCategoryDesc being empty or
            // null.
            get => isShowCategoryDesc;
            set => Set(ref isShowCategoryDesc, value);
        }
        private bool isShowCategoryDesc;

        /// <summary>
        /// 题目学科类型
        /// </summary>
        [JsonProperty]
        public int SubjectType
        {
            // A plain int with no enum mapping here; any integer, including negatives, is accepted
            // unchanged. The same holds for TopicType below.
            get => subjectType;
            set => Set(ref subjectType, value);
        }
        private int subjectType;

        /// <summary>
        /// 题目类型
        /// </summary>
        [JsonProperty]
        public int TopicType
        {
            get => topicType;
            set => Set(ref topicType, value);
        }
        private int topicType;

        /// <summary>
        /// 题目分数
        /// </summary>
        [JsonProperty]
        public int TopicScore
        {
            get => topicScore;
            set => Set(ref topicScore, value);
        }
        private int topicScore;

        /// <summary>
        /// 题目子题数量
        /// </summary>
        [JsonProperty]
        public int TopicSubNum
        {
            // Not tied to the length of any list in this class, so it can disagree with the actual
            // item counts without error.
            get => topicSubNum;
            set => Set(ref topicSubNum, value);
        }
        private int topicSubNum;

        /// <summary>
        /// 题干音频体
        /// </summary>
        [JsonProperty]
        public string TopicAudioUrl
        {
            // Only the address is stored; this class loads nothing, so an empty or unreachable URL
            // goes unnoticed here.
            get => topicAudioUrl;
            set => Set(ref topicAudioUrl, value);
        }
        private string topicAudioUrl;

        /// <summary>
        /// 题干音频开始时间
        /// </summary>
        [JsonProperty]
        public int TopicAudioStartTime
        {
            // Start and end are independent ints with no ordering check, so an end earlier than
            // the start is stored unchanged.
            get => topicAudioStartTime;
            set => Set(ref topicAudioStartTime, value);
        }
        private int topicAudioStartTime;

        /// <summary>
        /// 题干音频结束时间
        /// </summary>
        [JsonProperty]
        public int TopicAudioEndTime
        {
            get => topicAudioEndTime;
            set => Set(ref topicAudioEndTime, value);
        }
        private int topicAudioEndTime;

        /// <summary>
        /// 题目题干
        /// </summary>
        [JsonProperty]
        public string TopicQuestion
        {
            get => topicQuestion;
            set => Set(ref topicQuestion, value);
        }
        private string topicQuestion;

        /// <summary>
        /// 阅读文本展示（英语）
        /// </summary>
        [JsonProperty]
        public List<ChapterExplainInfo> ReadText
        {
            // A List<T> raises no per-item notifications. Adding to the existing list leaves bound
            // views unchanged, and only assigning a different list instance triggers
            // PropertyChanged.
            get => readText;
            set => Set(ref readText, value);
        }
        private List<ChapterExplainInfo> readText;

        /// <summary>
        /// 题目题干填词展示
        /// </summary>
        [JsonProperty]
        public string FillTopicQuestion
        {
            // Stored independently of TopicQuestion; no blanks or placeholders are derived from it
            // here.
            get => fillTopicQuestion;
            set => Set(ref fillTopicQuestion, value);
        }
        private string fillTopicQuestion;

        /// <summary>
        /// 题目图片列表
        /// </summary>
        [JsonProperty]
        public List<TopicImageInfo> TopicImageList
        {
            // Follows the same List<T> rule as ReadText. Each TopicImageInfo in it notifies on its
            // own URL and size changes.
            get => topicImageList;
            set => Set(ref topicImageList, value);
        }
        private List<TopicImageInfo> topicImageList;

        /// <summary>
        /// 是否展示题目
        /// </summary>
        [JsonProperty]
        public bool IsShowTopic
        {
            get => isShowTopic;
            set => Set(ref isShowTopic, value);
        }
        private bool isShowTopic;

        /// <summary>
        /// 图片题+图片
        /// </summary>
        [JsonProperty]
        public string TopicPictureUrl
        {
            get => topicPictureUrl;
            set => Set(ref topicPictureUrl, value);
        }
        private string topicPictureUrl;

        /// <summary>
        /// 题干是否存在图片
        /// </summary>
        [JsonProperty]
        public bool IsExistsPicture
        {
            // Not derived from TopicPictureUrl or TopicImageList, so a URL can be present while
            // this flag is false.
            get => isExistsPicture;
            set => Set(ref isExistsPicture, value);
        }
        private bool isExistsPicture;

        /// <summary>
        /// 题目选项
        /// </summary>
        [JsonProperty]
        public BindableCollection<PraciteOptionInfo> TopicOptionList
        {
            // BindableCollection raises CollectionChanged on Add, Remove and Clear, so options can
            // be edited in place. Replacing the whole collection raises PropertyChanged instead.
            get => topicOptionList;
            set => Set(ref topicOptionList, value);
        }
        private BindableCollection<PraciteOptionInfo> topicOptionList;

        /// <summary>
        /// 选项图片
        /// </summary>
        [JsonProperty]
        public bool IsPictureOp
        {
            get => isPictureOp;
            set => Set(ref isPictureOp, value);
        }
        private bool isPictureOp;

        /// <summary>
        /// 选项文字
        /// </summary>
        [JsonProperty]
        public BindableCollection<string> OptionWordList
        {
            get => optionWordList;
            set => Set(ref optionWordList, value);
        }
        private BindableCollection<string> optionWordList;

        /// <summary>
        /// 选项有无文字
        /// </summary>
        [JsonProperty]
        public bool IsExistsOpWord
        {
            // Not derived from OptionWordList, which may be null or empty while this flag is true.
            get => isExistsOpWord;
            set => Set(ref isExistsOpWord, value);
        }
        private bool isExistsOpWord;

        /// <summary>
        /// 选项文字展示类型
        /// </summary>
        [JsonProperty]
        public int OptioShowType
        {
            get => optioShowType;
            set => Set(ref optioShowType, value);
        }
        private int optioShowType;

        /// <summary>
        /// 附件左侧文件列表
        /// </summary>
        [JsonProperty]
        public BindableCollection<AttachmentProblemItemInfo> LeftList
        {
            // LeftList and RightList are separate collections with no pairing enforced, so their
            // lengths may differ.
            get => leftList;
            set => Set(ref leftList, value);
        }
        private BindableCollection<AttachmentProblemItemInfo> leftList;

        /// <summary>
        /// 附件右侧文件列表
        /// </summary>
        [JsonProperty]
        public BindableCollection<AttachmentProblemItemInfo> RightList
        {
            get => rightList;
            set => Set(ref rightList, value);
        }
        private BindableCollection<AttachmentProblemItemInfo> rightList;

        /// <summary>
        /// 附件题类型
        /// </summary>
        [JsonProperty]
        public int AttchmentProblemType
        {
            get => attchmentProblemType;
            set => Set(ref attchmentProblemType, value);
        }
        private int attchmentProblemType;

        /// <summary>
        /// 图片/标号列表
        /// </summary>
        [JsonProperty]
        public BindableCollection<ListenPictureSortInfo> PictureList
        {
            get => pictureList;
            set => Set(ref pictureList, value);
        }
        private BindableCollection<ListenPictureSortInfo> pictureList;

        /// <summary>
        /// 是否听力题目
        /// </summary>
        [JsonProperty]
        public bool IsListenTopic
        {
            get => isListenTopic;
            set => Set(ref isListenTopic, value);
        }
        private bool isListenTopic;

        /// <summary>
        /// 题目答案
        /// </summary>
        [JsonProperty]
        public string TopicAnswer
        {
            // Kept as a raw string. It is not parsed or compared with MyTopicAnswer here, and
            // IsCorrect is not computed from it.
            get => topicAnswer;
            set => Set(ref topicAnswer, value);
        }
        private string topicAnswer;

        /// <summary>
        /// 题目答案描述
        /// </summary>
        [JsonProperty]
        public string TopicAnswerInfo
        {
            // The same five analysis members also exist on AnalyzeInfo. Assigning one side does
            // not update the other.
            get => topicAnswerInfo;
            set => Set(ref topicAnswerInfo, value);
        }
        private string topicAnswerInfo;

        /// <summary>
        /// 是否隐藏答案详情
        /// </summary>
        [JsonProperty]
        public bool IsHideTopicAnswerInfo
        {
            // True means hide, the opposite sense of the IsShow flags. Nothing links it to
            // TopicAnswerInfo being empty.
            get => isHideTopicAnswerInfo;
            set => Set(ref isHideTopicAnswerInfo, value);
        }
        private bool isHideTopicAnswerInfo;

        /// <summary>
        /// 题目翻译
        /// </summary>
        [JsonProperty]
        public string TopicTranslate
        {
            get => topicTranslate;
            set => Set(ref topicTranslate, value);
        }
        private string topicTranslate;

        /// <summary>
        /// 题目解析
        /// </summary>
        [JsonProperty]
        public string TopicAnalyze
        {
            get => topicAnalyze;
            set => Set(ref topicAnalyze, value);
        }
        private string topicAnalyze;

        /// <summary>
        /// 是否有翻译
        /// </summary>
        [JsonProperty]
        public bool IsHasTranslate
        {
            get => isHasTranslate;
            set => Set(ref isHasTranslate, value);
        }
        private bool isHasTranslate;

        /// <summary>
        /// 是否有解析
        /// </summary>
        [JsonProperty]
        public bool IsHasAnalyze
        {
            get => isHasAnalyze;
            set => Set(ref isHasAnalyze, value);
        }
        private bool isHasAnalyze;

        /// <summary>
        /// 知识点
        /// </summary>
        [JsonProperty]
        public string TopicExplain
        {
            get => topicExplain;
            set => Set(ref topicExplain, value);
        }
        private string topicExplain;
        /// <summary>
        /// 知识点图片
        /// </summary>
        [JsonProperty]
        public List<TopicImageInfo> TopicExplainImageList
        {
            // Follows the same List<T> rule as ReadText, and it is independent of IsHasExplain.
            get => topicExplainImageList;
            set => Set(ref topicExplainImageList, value);
        }
        private List<TopicImageInfo> topicExplainImageList;

        /// <summary>
        /// 是否有知识点
        /// </summary>
        [JsonProperty]
        public bool IsHasExplain
        {
            get => isHasExplain;
            set => Set(ref isHasExplain, value);
        }
        private bool isHasExplain;

        /// <summary>
        /// 备注
        /// </summary>
        [JsonProperty]
        public string TopicRemark
        {
            get => topicRemark;
            set => Set(ref topicRemark, value);
        }
        private string topicRemark;

        /// <summary>
        /// 是否有备注
        /// </summary>
        [JsonProperty]
        public bool IsHasRemark
        {
            get => isHasRemark;
            set => Set(ref isHasRemark, value);
        }
        private bool isHasRemark;

        /// <summary>
        /// 是否需要接题目作答
        /// </summary>
        [JsonProperty]
        public bool IsAnswerTopic
        {
            get => isAnswerTopic;
            set => Set(ref isAnswerTopic, value);
        }
        private bool isAnswerTopic;
        /// <summary>
        /// 选项用户是否被选中作答
        /// </summary>
        [JsonProperty]
        public bool IsSelectedAnswer
        {
            get => isSelectedAnswer;
            set => Set(ref isSelectedAnswer, value);
        }
        private bool isSelectedAnswer;

        /// <summary>
        /// 题目选项是否可选
        /// </summary>
        [JsonProperty]
        public bool IsEnableSelected
        {
            // Bools start false, so an instance deserialized from JSON that omits this key has it
            // false.
            get => isEnableSelected;
            set => Set(ref isEnableSelected, value);
        }
        private bool isEnableSelected;

        /// <summary>
        /// 我的题目答案
        /// </summary>
        [JsonProperty]
        public string MyTopicAnswer
        {
            // Starts null. Changing between null and an empty string counts as a change and raises
            // PropertyChanged.
            get => myTopicAnswer;
            set => Set(ref myTopicAnswer, value);
        }
        private string myTopicAnswer;

        /// <summary>
        /// 排序题目展示
        /// </summary>
        [JsonProperty]
        public BindableCollection<string> SortAnswer
        {
            get => sortAnswer;
            set => Set(ref sortAnswer, value);
        }
        private BindableCollection<string> sortAnswer;

        /// <summary>
        /// 连线题目展示
        /// </summary>
        [JsonProperty]
        public BindableCollection<Tuple<int, string>> MatchAnswer
        {
            // Tuple<int, string> is immutable, so changing a pair means replacing the item. For
            // example, matchAnswer[0] = Tuple.Create(2, "B") raises CollectionChanged with a
            // Replace action.
            get => matchAnswer;
            set => Set(ref matchAnswer, value);
        }
        private BindableCollection<Tuple<int, string>> matchAnswer;

        /// <summary>
        /// 录音路径
        /// </summary>
        [JsonProperty]
        public string RecordPath
        {
            get => recordPath;
            set => Set(ref recordPath, value);
        }
        private string recordPath;

        /// <summary>
        /// 是否正确
        /// </summary>
        [JsonProperty]
        public bool IsCorrect
        {
            // Only callers set this; it is never computed from TopicAnswer and MyTopicAnswer
            // within this class.
            get => isCorrect;
            set => Set(ref isCorrect, value);
        }
        private bool isCorrect;

        /// <summary>
        /// 是否展示正确答案
        /// </summary>
        [JsonProperty]
        public bool IsShowCorrectAnswer
        {
            get => isShowCorrectAnswer;
            set => Set(ref isShowCorrectAnswer, value);
        }
        private bool isShowCorrectAnswer;

        /// <summary>
        /// 是否展示自己提交的答案
        /// </summary>
        [JsonProperty]
        public bool IsShowMyAnswer
        {
            get => isShowMyAnswer;
            set => Set(ref isShowMyAnswer, value);
        }
        private bool isShowMyAnswer;

        /// <summary>
        /// 是否展示排序答案
        /// </summary>
        [JsonProperty]
        public bool IsShowSortAnswer
        {
            get => isShowSortAnswer;
            set => Set(ref isShowSortAnswer, value);
        }
        private bool isShowSortAnswer;

        /// <summary>
        /// 是否展示连线答案
        /// </summary>
        [JsonProperty]
        public bool IsShowMatchAnswer
        {
            get => isShowMatchAnswer;
            set => Set(ref isShowMatchAnswer, value);
        }
        private bool isShowMatchAnswer;


        /// <summary>
        /// 题目提交尝试次数
        /// </summary>
        [JsonProperty]
        public int RePraciteCount
        {
            // No floor or ceiling is enforced. In an unchecked context, incrementing past
            // int.MaxValue wraps to int.MinValue.
            get => rePraciteCount;
            set => Set(ref rePraciteCount, value);
        }
        private int rePraciteCount;

        /// <summary>
        /// 是否要允许用户下一题
        /// </summary>
        [JsonProperty]
        public bool IsEnableNextTopic
        {
            get => isEnableNextTopic;
            set => Set(ref isEnableNextTopic, value);
        }
        private bool isEnableNextTopic;
        /// <summary>
        /// 是否展示听力展示喇叭图标
        /// </summary>
        [JsonProperty]
        public bool IsShowAudioIcon
        {
            get => isShowAudioIcon;
            set => Set(ref isShowAudioIcon, value);
        }
        private bool isShowAudioIcon;

        /// <summary>
        /// 是否需要播放
        /// </summary>
        [JsonProperty]
        public bool IsPlayAudio
        {
            // Assigning true while the flag is already true raises nothing, so a bound trigger
            // sees a second request only after the flag is set back to false.
            get => isPlayAudio;
            set => Set(ref isPlayAudio, value);
        }
        private bool isPlayAudio;

        /// <summary>
        /// 是否关闭音频播放
        /// </summary>
        [JsonProperty]
        public bool IsCloseAudio
        {
            // Independent of IsPlayAudio; nothing here stops both from being true at once.
            get => isCloseAudio;
            set => Set(ref isCloseAudio, value);
        }
        private bool isCloseAudio;
        /// <summary>
        /// 附件题目是否乱序
        /// </summary>
        [JsonProperty]
        public bool IsUpsetAttachment
        {
            // Only a flag; no shuffling of LeftList or RightList happens in this class.
            get => isUpsetAttachment;
            set => Set(ref isUpsetAttachment, value);
        }
        private bool isUpsetAttachment;

        /// <summary>
        /// 附件题目是否交互
        /// </summary>
        [JsonProperty]
        public List<int> AttachmentAnswer
        {
            // Follows the List<T> rule above: an in-place Add or an index write raises no
            // notification.
            get => attachmentAnswer;
            set => Set(ref attachmentAnswer, value);
        }
        private List<int> attachmentAnswer;
        /// <summary>
        /// 题目是否已做完
        /// </summary>
        [JsonProperty]
        public bool IsFinishTopic
        {
            get => isFinishTopic;
            set => Set(ref isFinishTopic, value);
        }
        private bool isFinishTopic;

        /// <summary>
        /// 是否句子填词
        /// </summary>
        [JsonProperty]
        public bool IsSentenceFill
        {
            get => isSentenceFill;
            set => Set(ref isSentenceFill, value);
        }
        private bool isSentenceFill;

        /// <summary>
        /// 填词题是否已填写完整
        /// </summary>
        public bool IsFillCurrent
        {
            // Unlike most members above, this has no [JsonProperty]. The class has no [JsonObject]
            // opt-in, so Newtonsoft's default still serializes public properties, and the missing
            // attribute alone does not exclude it.
            get => isFillCurrent;
            set => Set(ref isFillCurrent, value);
        }
        private bool isFillCurrent;
        /// <summary>
        /// 是否展示填词提示词
        /// </summary>
        [JsonProperty]
        public bool IsShowFillPrompt
        {
            get => isShowFillPrompt;
            set => Set(ref isShowFillPrompt, value);
        }
        private bool isShowFillPrompt;

        /// <summary>
        /// 是否展示填词描述
        /// </summary>
        [JsonProperty]
        public bool IsShowFillDesc
        {
            get => isShowFillDesc;
            set => Set(ref isShowFillDesc, value);
        }
        private bool isShowFillDesc;
        /// <summary>
        /// 是否展示题干
        /// </summary>
        [JsonProperty]
        public bool IsShowQuestion
        {
            get => isShowQuestion;
            set => Set(ref isShowQuestion, value);
        }
        private bool isShowQuestion;

        /// <summary>
        /// 是否只展示一个按钮
        /// </summary>
        public bool IsOnlyButton
        {
            get => isOnlyButton;
            set => Set(ref isOnlyButton, value);
        }
        private bool isOnlyButton;
        /// <summary>
        /// 按钮展示内容
        /// </summary>
        public string OnlyButtonText
        {
            // Stored whatever the value of IsOnlyButton; text set while that flag is false is
            // kept, not cleared.
            get => onlyButtonText;
            set => Set(ref onlyButtonText, value);
        }
        private string onlyButtonText;
        /// <summary>
        /// 是否需要恢复题目
        /// </summary>
        public bool IsResetTopic
        {
            get => isResetTopic;
            set => Set(ref isResetTopic, value);
        }
        private bool isResetTopic;

        /// <summary>
        /// 题目宽度
        /// </summary>
        [JsonProperty]
        public double TopicWidth
        {
            // EqualityComparer<double>.Default treats NaN as equal to NaN, so reassigning NaN
            // raises nothing. Zero or negative widths are accepted unchecked.
            get => topicWidth;
            set => Set(ref topicWidth, value);
        }
        private double topicWidth;

        /// <summary>
        /// 是否已经取消换题
        /// </summary>
        public bool IsCancelInSwitch
        {
            get => isCancelInSwitch;
            set => Set(ref isCancelInSwitch, value);
        }
        private bool isCancelInSwitch;
        /// <summary>
        /// 3s后下一题
        /// </summary>
        public bool IsThreeCountNext
        {
            // Only a flag; no timer exists in this class, so setting it starts nothing by itself.
            get => isThreeCountNext;
            set => Set(ref isThreeCountNext, value);
        }
        private bool isThreeCountNext;

        /// <summary>
        /// 题目解析
        /// </summary>
        public TopicAnalyzeInfo AnalyzeInfo
        {
            // Null until assigned. Changing members of the referenced TopicAnalyzeInfo raises
            // notifications on that object, not on this property.
            get => analyzeInfo;
            set => Set(ref analyzeInfo, value);
        }
        private TopicAnalyzeInfo analyzeInfo;
        /// <summary>
        /// 是否两种错误都展示
        /// </summary>
        public bool IsShowAnswerInfo
        {
            get => isShowAnswerInfo;
            set => Set(ref isShowAnswerInfo, value);
        }
        private bool isShowAnswerInfo;
        /// <summary>
        /// 是否展示错误
        /// </summary>
        public bool IsErrorShow
        {
            // IsShowAnswerInfo, IsErrorShow and IsCorrectShow are independent, and nothing
            // prevents the error and correct flags from both being true.
            get => isErrorShow;
            set => Set(ref isErrorShow, value);
        }
        private bool isErrorShow;
        /// <summary>
        /// 是否展示正确
        /// </summary>
        public bool IsCorrectShow
        {
            get => isCorrectShow;
            set => Set(ref isCorrectShow, value);
        }
        private bool isCorrectShow;
        /// <summary>
        /// 是否取消编辑填词题目
        /// </summary>
        public bool IsFillCancel
        {
            get => isFillCancel;
            set => Set(ref isFillCancel, value);
        }
        private bool isFillCancel;
        /// <summary>
        /// 填充题目的LateX 
        /// </summary>
        public string MathsLateXStr
        {
            // Stored as raw text; no LaTeX parsing or validation happens here.
            get => mathsLateXStr;
            set => Set(ref mathsLateXStr, value);
        }
        private string mathsLateXStr;
        /// <summary>
        /// 不填则为空
        /// </summary>
        public byte[] InputImageBytes
        {
            // Arrays compare by reference in Set. A new array with identical bytes still raises
            // PropertyChanged, while writing into the existing array raises nothing.
            get => inputImageBytes;
            set => Set(ref inputImageBytes, value);
        }
        private byte[] inputImageBytes;
        /// <summary>
        /// 主观题详情集合
        /// </summary>
        public BindableCollection<TopicDetailDataInfo> TopicDetailList
        {
            // Starts null, so adding to it before a collection is assigned throws
            // NullReferenceException.
            get => topicDetailList;
            set => Set(ref topicDetailList, value);
        }
        private BindableCollection<TopicDetailDataInfo> topicDetailList;
        #endregion
    }
}
