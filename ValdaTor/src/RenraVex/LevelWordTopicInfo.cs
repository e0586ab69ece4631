/*
 * Holds one question in a word level: its type, the word with pronunciation, meaning, audio and
 * image bytes, three option lists of PraciteOptionInfo, an example sentence with translation and
 * audio, spelling settings, and answer state. Every member carries JsonProperty except the last
 * three flags for image display and audio playback. Every setter goes through Caliburn.Micro's
 * Set, raising PropertyChanged only when the value differs. No member computes another, so
 * correctness and selection flags must be set together by the caller.
 */
using Caliburn.Micro;
using Newtonsoft.Json;

namespace RenraVex
{
    /// <summary>
    /// 单词关卡题目信息
    /// </summary>
    public class LevelWordTopicInfo : PropertyChangedBase
    {
        /// <summary>
        /// 测验题目类型
        /// </summary>
        [JsonProperty]
        public int TopicType
        {

            get { return topicType; }
            // TopicType is a plain int; nothing here links its value to the option list in use or
            // rejects an unknown type.
            set { Set(ref topicType, value); }
        }
        private  int topicType;

        /// <summary>
        /// 单词ID
        /// </summary>
        [JsonProperty]
        public int WordId
        {

            get { return wordId; }
            set { Set(ref wordId, value); }
        }
        private  int wordId;

        /// <summary>
        /// 单词
        /// </summary>
        [JsonProperty]
        public string Word
        {

            get { return word; }
            set { Set(ref word, value); }
        }
        private string word;

        /// <summary>
        /// 音标
        /// </summary>
        [JsonProperty]
        public string Pronounce
        {

            get { return pronounce; }
            set { Set(ref pronounce, value); }
        }
        private string pronounce;

        /// <summary>
        /// 中文释义
        /// </summary>
        [JsonProperty]
        public string Meaning
        {

            get { return meaning; }
            set { Set(ref meaning, value); }
        }
        private  string meaning;

        /// <summary>
        /// 语音
        /// </summary>
        [JsonProperty]
        public byte[] Voice
        {

            get { return voice; }
            // Voice, WImage and SenetenceVoice are compared by reference in Set, so a new array
            // with the same bytes still notifies and in-place edits do not; Json.NET writes each
            // as a base64 string.
            set { Set(ref voice, value); }
        }
        private  byte[] voice;

        /// <summary>
        /// 单词图片
        /// </summary>
        [JsonProperty]
        public byte[] WImage
        {

            get { return wImage; }
            set { Set(ref wImage, value); }
        }
        private byte[] wImage;

        /// <summary>
        /// 释义选项
        /// </summary>
        [JsonProperty]
        public BindableCollection<PraciteOptionInfo> MeanOptionList
        {

            get { return meanOptionList; }
            // The three option lists start null; replacing a list raises PropertyChanged, while
            // adding or removing options is reported only by the collection's own events.
            set { Set(ref meanOptionList, value); }
        }
        private BindableCollection<PraciteOptionInfo> meanOptionList;

        /// <summary>
        /// 单词选项
        /// </summary>
        [JsonProperty]
        public BindableCollection<PraciteOptionInfo> WordOptionList
        {

            get { return wordOptionList; }
            set { Set(ref wordOptionList, value); }
        }
        private BindableCollection<PraciteOptionInfo> wordOptionList;

        /// <summary>
        /// 图片选项列表
        /// </summary>
        [JsonProperty]
        public BindableCollection<PraciteOptionInfo> PictureOptionList
        {

            get { return pictureOptionList; }
            set { Set(ref pictureOptionList, value); }
        }
        private BindableCollection<PraciteOptionInfo> pictureOptionList;

        /// <summary>
        /// 句子
        /// </summary>
        [JsonProperty]
        public string SentenceEn
        {

            get { return sentenceEn; }
            set { Set(ref sentenceEn, value); }
        }
        private  string sentenceEn;

        /// <summary>
        /// 翻译
        /// </summary>
        [JsonProperty]
        public string SentenceCn
        {

            get { return sentenceCn; }
            set { Set(ref sentenceCn, value); }
        }
        private  string sentenceCn;

        /// <summary>
        /// 句子语音
        /// </summary>
        [JsonProperty]
        public byte[] SenetenceVoice
        {

            get { return senetenceVoice; }
            set { Set(ref senetenceVoice, value); }
        }
        private  byte[] senetenceVoice;

        /// <summary>
        /// 日常拼写句子模式
        /// 顺序拼写(Order)
        /// 乱序拼写(Disrupt)
        /// 翻译拼写(Translate)
        /// </summary>
        [JsonProperty]
        public string SpellModel
        {

            get { return spellModel; }
            // SpellModel accepts any string; a value outside the listed modes, or one in another
            // case such as order, is stored without complaint.
            set { Set(ref spellModel, value); }
        }
        private  string spellModel;

        /// <summary>
        /// 拼写句子
        /// </summary>
        [JsonProperty]
        public string SpellSentence
        {

            get { return spellSentence; }
            // SpellSentence is held apart from SentenceEn; neither is filled from the other.
            set { Set(ref spellSentence, value); }
        }
        private string spellSentence;

        /// <summary>
        /// 文件存放路径
        /// </summary>
        [JsonProperty]
        public string RecordPath
        {

            get { return recordPath; }
            set { Set(ref recordPath, value); }
        }
        private string recordPath;

        /// <summary>
        /// 是否正确
        /// </summary>
        [JsonProperty]
        public bool IsCorrect
        {

            get { return isCorrect; }
            // IsCorrect is not computed by comparing SelectedAnswerText with CorrectAnswerText;
            // the caller sets it after judging the answer.
            set { Set(ref isCorrect, value); }
        }
        private bool isCorrect;

        /// <summary>
        /// 是否是最终答案
        /// </summary>
        [JsonProperty]
        public bool IsAnswerTopic
        {

            get { return isAnswerTopic; }
            // IsAnswerTopic, IsVoiceAnswer and IsSpellAnswer are separate flags with no check that
            // at most one is set.
            set { Set(ref isAnswerTopic, value); }
        }
        private bool isAnswerTopic;

        /// <summary>
        /// 是否是语音最终答案
        /// </summary>
        [JsonProperty]
        public bool IsVoiceAnswer
        {

            get { return isVoiceAnswer; }
            set { Set(ref isVoiceAnswer, value); }
        }
        private bool isVoiceAnswer;

        /// <summary>
        /// 是否启用选择
        /// </summary>
        [JsonProperty]
        public bool IsEnableSelected
        {

            get { return isEnableSelected; }
            // IsEnableSelected does not guard IsSelectedAnswer: setting the selection while
            // selection is disabled still stores true and notifies.
            set { Set(ref isEnableSelected, value); }
        }
        private  bool isEnableSelected;

        /// <summary>
        /// 是否选择中
        /// </summary>
        [JsonProperty]
        public bool IsSelectedAnswer
        {

            get { return isSelectedAnswer; }
            set { Set(ref isSelectedAnswer, value); }
        }
        private  bool isSelectedAnswer;

        /// <summary>
        /// 回答的文本
        /// </summary>
        [JsonProperty]
        public string SelectedAnswerText
        {

            get { return selectedAnswerText; }
            set { Set(ref selectedAnswerText, value); }
        }
        private  string selectedAnswerText;

        /// <summary>
        /// 正确的答案
        /// </summary>
        [JsonProperty]
        public string CorrectAnswerText
        {

            get { return correctAnswerText; }
            // Answer texts compare by string value in Set, so assigning an equal string raises no
            // notification.
            set { Set(ref correctAnswerText, value); }
        }
        private  string correctAnswerText;

        /// <summary>
        /// 是否是拼写确认方式
        /// </summary>
        [JsonProperty]
        public bool IsSpellAnswer
        {

            get { return isSpellAnswer; }
            set { Set(ref isSpellAnswer, value); }
        }
        private  bool isSpellAnswer;

        /// <summary>
        /// 是否已经切换
        /// </summary>
        [JsonProperty]
        public bool IsSwitch
        {

            get { return isSwitch; }
            // IsSwitch changes only when assigned; nothing here resets it.
            set { Set(ref isSwitch, value); }
        }
        private  bool isSwitch;

        /// <summary>
        /// 是否显示图片
        /// </summary>
        public bool IsShowImage
        {

            // These last three flags lack JsonProperty, so they drop out only if the type is
            // serialized with opt-in member serialization; under Json.NET's default they are
            // written like the rest.
            get { return isShowImage; }
            set { Set(ref isShowImage, value); }
        }
        private  bool isShowImage;

        /// <summary>
        /// 是否播放音频中
        /// </summary>
        public bool IsPlayAudio
        {

            get { return isPlayAudio; }
            set { Set(ref isPlayAudio, value); }
        }
        private  bool isPlayAudio;

        /// <summary>
        /// 是否播放结束了
        /// </summary>
        public bool IsCloseAudio
        {

            get { return isCloseAudio; }
            // IsPlayAudio and IsCloseAudio are independent, so setting one does not clear the
            // other; the caller flips both when playback ends.
            set { Set(ref isCloseAudio, value); }
        }
        private  bool isCloseAudio;
    }
}
