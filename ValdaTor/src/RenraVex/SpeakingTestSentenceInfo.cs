/*
 * Keeps one speaking-test sentence for binding: its id and its English and Chinese text. The audio
 * is held as bytes or as a URL, with start and end times. It also stores the learner's score, the
 * recording path, and flags for showing Chinese, selection and whether the sentence is to be
 * tested. Each setter calls Set, so a bound view updates when a different value arrives and
 * repeated values are dropped. The class does no scoring, recording or playback itself; it only
 * stores the values those steps use or produce.
 */
using Caliburn.Micro;

namespace RenraVex
{
    /// <summary>
    /// 口语测试句子信息
    /// </summary>
    public class SpeakingTestSentenceInfo : PropertyChangedBase
    {
        #region 属性

        /// <summary>
        /// Held as a string and stored as given, with no format check.
        /// </summary>
        private string userIcon;
        public string UserIcon
        {
            get => userIcon;
            set => Set(ref userIcon, value, nameof(UserIcon));
        }

        /// <summary>
        /// 句子id
        /// </summary>
        private int sentenceId;
        /// <summary>
        ///  句子id
        /// </summary>
        public int SentenceId
        {
            get { return sentenceId; }
            set { Set(ref sentenceId, value, nameof(SentenceId)); }
        }

        /// <summary>
        /// 英文
        /// </summary>
        private string senetenceEn;
        /// <summary>
        ///  英文
        /// </summary>
        public string SenetenceEn
        {
            get { return senetenceEn; }
            set { Set(ref senetenceEn, value, nameof(SenetenceEn)); }
        }

        /// <summary>
        /// 汉语
        /// </summary>
        private string sentenceCn;
        /// <summary>
        ///  汉语
        /// </summary>
        public string SentenceCn
        {
            get { return sentenceCn; }
            set { Set(ref sentenceCn, value, nameof(SentenceCn)); }
        }

        /// <summary>
        /// 音频
        /// </summary>
        private byte[] sentenceAudio;
        /// <summary>
        ///  音频
        /// </summary>
        public byte[] SentenceAudio
        {
            // Set compares byte arrays by reference. A new array notifies even if its bytes are
            // the same, while changes inside the current array raise nothing.
            get { return sentenceAudio; }
            set { Set(ref sentenceAudio, value, nameof(SentenceAudio)); }
        }

        /// <summary>
        /// 音频Url
        /// </summary>
        private string sentenceAudioUrl;
        /// <summary>
        ///  音频Url
        /// </summary>
        public string SentenceAudioUrl
        {
            // SentenceAudio and SentenceAudioUrl are independent, so both, either or neither may
            // be set.
            get { return sentenceAudioUrl; }
            set { Set(ref sentenceAudioUrl, value, nameof(SentenceAudioUrl)); }
        }

        /// <summary>
        /// 音频开始时间
        /// </summary>
        private double sentenceStart;
        /// <summary>
        ///  音频开始时间
        /// </summary>
        public double SentenceStart
        {
            // No check makes the start precede the end or keeps either non-negative. A start of
            // 3.5 with an end of 2.0 is stored as given.
            get { return sentenceStart; }
            set { Set(ref sentenceStart, value, nameof(SentenceStart)); }
        }

        /// <summary>
        /// 音频结束时间
        /// </summary>
        private double sentenceEnd;
        /// <summary>
        ///  音频结束时间
        /// </summary>
        public double SentenceEnd
        {
            get { return sentenceEnd; }
            set { Set(ref sentenceEnd, value, nameof(SentenceEnd)); }
        }

        /// <summary>
        /// 是否显示中文
        /// </summary>
        private bool isShowCn;
        /// <summary>
        /// 是否显示中文
        /// </summary>
        public bool IsShowCn
        {
            get { return isShowCn; }
            set { this.Set(ref isShowCn, value, nameof(IsShowCn)); }
        }

        /// <summary>
        /// 得分
        /// </summary>
        private double sentenceScore;
        /// <summary>
        /// 得分
        /// </summary>
        public double SentenceScore
        {
            // No range is enforced on the score. Because doubles compare by value, assigning the
            // score already held raises nothing.
            get { return sentenceScore; }
            set { Set(ref sentenceScore, value, nameof(SentenceScore)); }
        }

        /// <summary>
        /// 录音文件路径
        /// </summary>
        private string recordPath;
        /// <summary>
        /// 录音文件路径
        /// </summary>
        public string RecordPath
        {
            // Only the path string is kept; nothing here checks that the file exists.
            get { return recordPath; }
            set { Set(ref recordPath, value, nameof(RecordPath)); }
        }

        /// <summary>
        /// 是否选中
        /// </summary>
        private bool isSelected;

        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsSelected
        {
            // IsSelected and IsWantTest are independent flags, and neither setter changes the
            // other.
            get { return isSelected; }
            set
            {
                Set(ref isSelected, value, nameof(IsSelected));
            }
        }

        /// <summary>
        /// 是否需要测试
        /// </summary>
        private bool isWantTest;

        /// <summary>
        /// 是否需要测试
        /// </summary>
        public bool IsWantTest
        {
            get { return isWantTest; }
            set
            {
                Set(ref isWantTest, value, nameof(IsWantTest));
            }
        }
        #endregion
    }
}
