/*
 * Holds one listening-practice question and the learner's current attempt at it as bindable
 * properties, so a view can bind to it and refresh when a view model changes a value. Every setter
 * goes through Caliburn.Micro's Set, which compares the new value with the stored one and raises
 * PropertyChanged only when they differ. Question content (audio clip, prompt, options, fill list,
 * dictation data, answer, analysis) shares the object with per-attempt UI flags (selection,
 * enablement, correctness, audio playing). No property reads or updates another, so keeping them
 * consistent is left to the code that sets them.
 */
using Caliburn.Micro;

namespace RenraVex
{
    /// <summary>
    /// 同步练习题
    /// IsOneAudioMoreTopic 该值代表练习类型的判断依据：0表示单题，1表示多题
    /// </summary>
    public class ListenPraciteTopicInfo : PropertyChangedBase
    {
        private int topicId;
        private string topicTitleDesc;
        private int topicType;
        private int audioSentenceId;
        /// <summary>
        /// Set compares byte arrays by reference. Assigning a new array with identical bytes still
        /// raises a change, while writing into the array already held raises none.
        /// </summary>
        private byte[] topicAudio;
        /// <summary>
        /// No check ties the start time to the end time, so a start later than the end is stored as
        /// given.
        /// </summary>
        private int topicAudioStartTime;
        private int topicAudioEndTime;
        //选词填空、一词多义、听力填单词用的题干英文内容
        private string topicQuestion;
        //是否有题干
        private bool isHasQuestion;
        //选词填空、一词多义、选择用的题干中文内容
        private string topicPromptInfo;
        //选择可选列表
        private BindableCollection<PraciteOptionInfo> topicOptionList;
        //听写用的听写对象信息
        private SentenceDictateInfo topicDictateSentenceInfo;
        //听力填单词
        private BindableCollection<ListenPraciteFillInfo> topicFillList;
        //正确答案（用于反馈正确的单词内容）
        private string topicAnswer;
        private string topicAnalyze;
        //一词多义或选词填空表达是否有多个部分需要输入
        private int isOneAudioMoreTopic;
        //答错时闪现正确答案
        private bool isAnswerTopic;
        //底下选择是否选中
        private bool isSelectedAnswer;
        //选项是否可以选择
        private bool isEnableSelected;
        //用户答案
        private string myTopicAnswer;
        private bool isPlayAudio;
        private bool isCloseAudio;
        private bool isClickPlay;
        private bool isCorrect;
        //是否有解析
        private bool isHasAnalyze;
        public int TopicType 
        { 
            get { return topicType; } 
            set
            {
                this.Set(ref topicType, value, nameof(TopicType));
            } 
        }
        public int AudioSentenceId
        {
            get { return audioSentenceId; }
            set { this.Set(ref audioSentenceId, value, nameof(AudioSentenceId)); }
        }
        public byte[] TopicAudio
        {
            get { return topicAudio; }
            set { this.Set(ref topicAudio, value, nameof(TopicAudio)); }
        }
        public int TopicAudioStartTime
        {
            get { return topicAudioStartTime; }
            set { this.Set(ref topicAudioStartTime, value, nameof(TopicAudioStartTime)); }
        }
        public int TopicAudioEndTime
        {
            get { return topicAudioEndTime; }
            set { this.Set(ref topicAudioEndTime, value, nameof(TopicAudioEndTime)); }
        }
        public string TopicQuestion
        {
            get { return topicQuestion; }
            set { this.Set(ref topicQuestion, value, nameof(TopicQuestion)); }
        }
        public bool IsHasQuestion
        {
            get { return isHasQuestion; }
            set { this.Set(ref isHasQuestion, value, nameof(IsHasQuestion)); }
        }
        public string TopicPromptInfo
        {
            get { return topicPromptInfo; }
            set { this.Set(ref topicPromptInfo, value, nameof(TopicPromptInfo)); }
        }
        /// <summary>
        /// Assigning a different collection raises PropertyChanged for TopicOptionList, and
        /// reassigning the same instance is ignored by Set. Adding or removing options only raises
        /// the collection's own CollectionChanged.
        /// </summary>
        public BindableCollection<PraciteOptionInfo> TopicOptionList
        {
            get { return topicOptionList; }
            set { this.Set(ref topicOptionList, value, nameof(TopicOptionList)); }
        }
        /// <summary>
        /// The nested SentenceDictateInfo raises its own notifications. Changes inside it do not
        /// show up as a change of this property.
        /// </summary>
        public SentenceDictateInfo TopicDictateSentenceInfo
        {
            get { return topicDictateSentenceInfo; }
            set { this.Set(ref topicDictateSentenceInfo, value, nameof(TopicDictateSentenceInfo)); }
        }
        /// <summary>
        /// Has the same notification behaviour as TopicOptionList: only replacing the collection
        /// notifies through this property.
        /// </summary>
        public BindableCollection<ListenPraciteFillInfo> TopicFillList
        {
            get { return topicFillList; }
            set { this.Set(ref topicFillList, value, nameof(TopicFillList)); }
        }
        public string TopicAnswer
        {
            get { return topicAnswer; }
            set { this.Set(ref topicAnswer, value, nameof(TopicAnswer)); }
        }
        public string TopicAnalyze
        {
            get { return topicAnalyze; }
            set { this.Set(ref topicAnalyze, value, nameof(TopicAnalyze)); }
        }
        /// <summary>
        /// Stored as a plain int, so values other than 0 and 1 are accepted without complaint.
        /// </summary>
        public int IsOneAudioMoreTopic
        {
            get { return isOneAudioMoreTopic; }
            set { this.Set(ref isOneAudioMoreTopic, value, nameof(IsOneAudioMoreTopic)); }
        }
        public bool IsAnswerTopic
        {
            get { return isAnswerTopic; }
            set { this.Set(ref isAnswerTopic, value, nameof(IsAnswerTopic)); }
        }
        public bool IsSelectedAnswer
        {
            get { return isSelectedAnswer; }
            set { this.Set(ref isSelectedAnswer, value, nameof(IsSelectedAnswer)); }
        }
        public bool IsEnableSelected
        {
            get { return isEnableSelected; }
            set { this.Set(ref isEnableSelected, value, nameof(IsEnableSelected)); }
        }
        /// <summary>
        /// Strings compare by value, so setting the same text again raises nothing. This class does
        /// not compare the answer with TopicAnswer or set IsCorrect from it.
        /// </summary>
        public string MyTopicAnswer
        {
            get { return myTopicAnswer; }
            set { this.Set(ref myTopicAnswer, value, nameof(MyTopicAnswer)); }
        }
        public bool IsPlayAudio
        {
            get { return isPlayAudio; }
            set { this.Set(ref isPlayAudio, value, nameof(IsPlayAudio)); }
        }
        public bool IsCloseAudio
        {
            get { return isCloseAudio; }
            set { this.Set(ref isCloseAudio, value, nameof(IsCloseAudio)); }
        }
        public bool IsClickPlay
        {
            get { return isClickPlay; }
            set { this.Set(ref isClickPlay, value, nameof(IsClickPlay)); }
        }
        public bool IsCorrect
        {
            get { return isCorrect; }
            set { this.Set(ref isCorrect, value, nameof(IsCorrect)); }
        }
        public bool IsHasAnalyze
        {
            get { return isHasAnalyze; }
            set { this.Set(ref isHasAnalyze, value, nameof(IsHasAnalyze)); }
        }
        public int TopicId 
        { 
            get { return topicId; } 
            set { this.Set(ref topicId, value, nameof(TopicId)); }
        }
        public string TopicTitleDesc 
        { 
            get { return topicTitleDesc; } 
            set { this.Set(ref topicTitleDesc, value, nameof(TopicTitleDesc)); }
        }
        //复练题复练次数
        private int rePraciteCount;

        /// <summary>
        /// Has no lower bound and no reset here. The count holds whatever the caller stores,
        /// including zero or negatives.
        /// </summary>
        public int RePraciteCount
        {
            get { return rePraciteCount; }
            set { this.Set(ref rePraciteCount, value, nameof(RePraciteCount)); }
        }
        private bool isShowSelectedAnalyze;     //是否显示选择题解析的标记
        private bool isShowFillAnalyze;         //是否显示填词题解析的标记
        /// <summary>
        /// The selection and fill analysis flags are separate fields, and nothing makes them
        /// mutually exclusive, so both may be true at once.
        /// </summary>
        public bool IsShowSelectedAnalyze
        {
            get { return isShowSelectedAnalyze; }
            set { this.Set(ref isShowSelectedAnalyze, value, nameof(IsShowSelectedAnalyze)); }
        }
        public bool IsShowFillAnalyze
        {
            get { return isShowFillAnalyze; }
            set { this.Set(ref isShowFillAnalyze, value, nameof(IsShowFillAnalyze)); }
        }
    }
}
