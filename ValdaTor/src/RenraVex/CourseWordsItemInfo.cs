/*
 * Describes one word in a course unit: the word, its meanings, UK and US pronunciations with their
 * audio bytes, an example sentence with its Chinese translation, and display, recording and score
 * state. The content members and IsBlack carry JsonProperty; the playback, recording and score
 * members do not. Every setter uses Caliburn.Micro's Set, so a change raises PropertyChanged only
 * when the new value differs from the old one.
 */
using Caliburn.Micro;
using Newtonsoft.Json;

namespace RenraVex
{
    //课程的单词信息
    public class CourseWordsItemInfo : PropertyChangedBase
    {
        /// <summary>
        /// 单词
        /// </summary>
        [JsonProperty]
        public string Word
        {

            // Under Json.NET's default opt-out mode, public properties without the attribute, such
            // as IsPlayWord below, are serialized too; the attribute decides inclusion only if the
            // type is serialized with opt-in member serialization.
            get { return word; }
            set { Set(ref word, value); }
        }
        private string word;

        /// <summary>
        /// 简短释义
        /// </summary>
        [JsonProperty]
        public string ShortMeaning
        {

            get { return shortMeaning; }
            set { Set(ref shortMeaning, value); }
        }
        private string shortMeaning;

        /// <summary>
        /// 词意
        /// </summary>
        [JsonProperty]
        public string Meaning
        {

            get { return meaning; }
            set { Set(ref meaning, value); }
        }
        private string meaning;

        /// <summary>
        /// 英式发音
        /// </summary>
        [JsonProperty]
        public string UKPronunciation
        {

            get { return ukPronunciation; }
            set { Set(ref ukPronunciation, value); }
        }
        private string ukPronunciation;


        /// <summary>
        /// 美式发音
        /// </summary>
        [JsonProperty]
        public string USPronunciation
        {

            get { return usPronunciation; }
            set { Set(ref usPronunciation, value); }
        }
        private string usPronunciation;

        /// <summary>
        /// 英式语音
        /// </summary>
        [JsonProperty]
        public byte[] UKVoice
        {

            get { return ukVoice; }
            // Set compares arrays by reference, so assigning a new array with the same bytes still
            // raises PropertyChanged, while editing the current array in place raises nothing;
            // Json.NET writes a byte array as a base64 string.
            set { Set(ref ukVoice, value); }
        }
        private  byte[] ukVoice;

        /// <summary>
        /// 美式语音
        /// </summary>
        [JsonProperty]
        public byte[] USVoice
        {

            get { return usVoice; }
            set { Set(ref usVoice, value); }
        }
        private  byte[] usVoice;


        /// <summary>
        /// 英语例句
        /// </summary>
        [JsonProperty]
        public string EnContent
        {

            get { return enContent; }
            set { Set(ref enContent, value); }
        }
        private  string enContent;

        /// <summary>
        /// 中文翻译
        /// </summary>
        [JsonProperty]
        public string CnContent
        {

            get { return cnContent; }
            set { Set(ref cnContent, value); }
        }
        private  string cnContent;

        #region 改造显示

        /// <summary>
        /// 是否是黑体模式
        /// </summary>
        [JsonProperty]
        public bool IsBlack
        {

            get { return isBlack; }
            // IsBlack is the only member of the display region marked with JsonProperty, so under
            // opt-in serialization it would be the only display state kept.
            set { Set(ref isBlack, value); }
        }
        private bool isBlack;

        /// <summary>
        /// 单词是否视频播放选中
        /// </summary>
        public bool IsPlayWord
        {

            get { return isPlayWord; }
            set { Set(ref isPlayWord, value); }
        }
        private bool isPlayWord;

        /// <summary>
        /// 记录录音的地址
        /// </summary>
        public string RecordPath
        {

            get { return recordPath; }
            // RecordPath and IsExistsRecord are separate values: setting a path does not set
            // IsExistsRecord, and nothing here checks that a file is at the path.
            set { Set(ref recordPath, value); }
        }
        private  string recordPath;

        /// <summary>
        /// 是否存在录音记录
        /// </summary>
        public bool IsExistsRecord
        {

            get { return isExistsRecord; }
            set { Set(ref isExistsRecord, value); }
        }
        private  bool isExistsRecord;

        /// <summary>
        /// 录音得分
        /// </summary>
        public string ScoreText
        {

            get { return scoreText; }
            // The score is held as text, not a number, so any numeric comparison needs parsing by
            // the caller.
            set { Set(ref scoreText, value); }
        }
        private string scoreText;

        /// <summary>
        /// 录音完成，播放结束
        /// </summary>
        public bool MyVoiceIsPlayFinish
        {

            get { return myVoiceIsPlayFinish; }
            // Like the other flags this starts false and changes only when assigned; no member
            // here resets it when a new recording starts.
            set { Set(ref myVoiceIsPlayFinish, value); }
        }
        private bool myVoiceIsPlayFinish;
        #endregion
    }
}
