/*
 * Keeps the state of one sentence for data binding: ids and English and Chinese text, audio as a
 * URL or bytes, start and end points, display switches, recording and scoring results, and
 * selection styling. Each property has the same shape: a private field read by the getter and
 * written through Caliburn.Micro's Set, which stores the value and raises PropertyChanged only
 * when it differs from the current one. No member reads or updates another, so keeping related
 * values in step, such as IsHasRecord with RecordPath or IsShowScore with SentenceScore, is up to
 * the code that sets them.
 */
using Caliburn.Micro;

namespace RenraVex
{
    /// <summary>
    /// Deriving from PropertyChangedBase supplies Set, which takes the calling property's name
    /// through CallerMemberName, so each setter notifies under its own property name. A new
    /// instance starts with zeros, false flags, and null strings, array and collection.
    /// </summary>
    public class SentenceInfo : PropertyChangedBase
    {
        #region 属性
        private int sentenceId;
        public int SentenceId
        {
            get
            {
                return sentenceId;
            }

            set
            {
                // Set compares values with the default equality comparer, so assigning the id it
                // already holds returns false and raises no notification.
                Set(ref sentenceId, value);
            }
        }

        private string sentenceEnglish;
        public string SentenceEnglish
        {
            get
            {
                return sentenceEnglish;
            }

            set
            {
                Set(ref sentenceEnglish, value);
            }
        }

        private string sentenceChinese;
        public string SentenceChinese
        {
            get
            {
                return sentenceChinese;
            }

            set
            {
                Set(ref sentenceChinese, value);
            }
        }

        private string sentencePlayUrl;
        public string SentencePlayUrl
        {
            get
            {
                return sentencePlayUrl;
            }

            set
            {
                Set(ref sentencePlayUrl, value);
            }
        }

        private int playBytesId;
        public int PlayBytesId
        {
            get
            {
                return playBytesId;
            }

            set
            {
                Set(ref playBytesId, value);
            }
        }

        private byte[] sentencePlayBytes;
        public byte[] SentencePlayBytes
        {
            get
            {
                return sentencePlayBytes;
            }

            set
            {
                // Arrays compare by reference, so writing into the current array's elements raises
                // nothing; only assigning a different array instance notifies bound views.
                Set(ref sentencePlayBytes, value);
            }
        }


        private int sentenceFontSize;
        public int SentenceFontSize
        {
            get
            {
                return sentenceFontSize;
            }

            set
            {
                Set(ref sentenceFontSize, value);
            }
        }

        /// <summary>
        /// Nothing ties SentenceStartPoint to SentenceEndPoint; any double, including one past the
        /// end point, is stored as given.
        /// </summary>
        private double sentenceStartPoint;
        public double SentenceStartPoint
        {
            get
            {
                return sentenceStartPoint;
            }

            set
            {
                Set(ref sentenceStartPoint, value);
            }
        }

        private double sentenceEndPoint;
        public double SentenceEndPoint
        {
            get
            {
                return sentenceEndPoint;
            }

            set
            {
                Set(ref sentenceEndPoint, value);
            }
        }

        /// <summary>
        /// The setter accepts any int, not just the three codes listed on SentenceType, so an
        /// unlisted value is stored unchanged.
        /// </summary>
        private int sentenceType;

        /// <summary>
        /// 0：单题娃娃句 1：单题考试句 2：同步说考试句
        /// </summary>
        public int SentenceType
        {
            get
            {
                return sentenceType;
            }

            set
            {
                Set(ref sentenceType, value);
            }
        }

        /// <summary>
        /// Assigning a new collection notifies OperateList itself, while adding or removing items
        /// raises the collection's own change events and leaves this property untouched. It stays
        /// null until assigned.
        /// </summary>
        private BindableCollection<TextOperateInfo> operateList;
        public BindableCollection<TextOperateInfo> OperateList
        {
            get
            {
                return operateList;
            }

            set
            {
                Set(ref operateList, value);
            }
        }

        private string imageUrl;
        public string ImageUrl
        {
            get
            {
                return imageUrl;
            }

            set
            {
                Set(ref imageUrl, value);
            }
        }

        /// <summary>
        /// Whether the image shows depends on this flag alone; it is not derived from ImageUrl
        /// being set.
        /// </summary>
        private bool isShowImg;
        public bool IsShowImg
        {
            get
            {
                return isShowImg;
            }

            set
            {
                Set(ref isShowImg, value);
            }
        }

        private bool isShowChineseTranslation;
        public bool IsShowChineseTranslation
        {
            get
            {
                return isShowChineseTranslation;
            }

            set
            {
                Set(ref isShowChineseTranslation, value);
            }
        }

        private bool isShowEnglishTranslation;
        public bool IsShowEnglishTranslation
        {
            get
            {
                return isShowEnglishTranslation;
            }

            set
            {
                Set(ref isShowEnglishTranslation, value);
            }
        }

        /// <summary>
        /// This is only a stored flag; nothing here sets it when playback ends, so the code that
        /// drives playback has to raise it.
        /// </summary>
        private bool isEnableRowingWord;
        /// <summary>
        /// 是否播放完毕可划词
        /// </summary>
        public bool IsEnableRowingWord
        {
            get {
                return isEnableRowingWord;
            }

            set {
                Set(ref isEnableRowingWord, value);
            }
        }

        /// <summary>
        /// Selection state and the two string colors below are independent, so changing
        /// IsSelectedSentence does not swap SelectedBackground or SelectedForeground.
        /// </summary>
        private bool isSelectedSentence;
        public bool IsSelectedSentence
        {
            get
            {
                return isSelectedSentence;
            }

            set
            {
                Set(ref isSelectedSentence, value);
            }
        }

        private bool isEnableTest;
        public bool IsEnableTest {
            get {
                return isEnableTest;
            }
            set {
                Set(ref isEnableTest, value);
            }
        }


        /// <summary>
        /// 是否开始单词录音
        /// </summary>
        private bool isPlay;
        public bool IsPlay
        {
            get
            {
                return isPlay;
            }

            set
            {
                Set(ref isPlay, value);
            }
        }

        /// <summary>
        /// 是否有句子录音
        /// </summary>
        private bool isHasRecord;
        public bool IsHasRecord
        {
            get
            {
                return isHasRecord;
            }

            set
            {
                Set(ref isHasRecord, value);
            }
        }

        /// <summary>
        /// 录音路径
        /// </summary>
        private string recordPath;
        public string RecordPath
        {
            get
            {
                return recordPath;
            }

            set
            {
                Set(ref recordPath, value);
            }
        }

        private bool isPlayRecordFinished;
        /// <summary>
        /// 录音句子是否播放完毕
        /// </summary>
        public bool IsPlayRecordFinished
        {
            get
            {
                return isPlayRecordFinished;
            }

            set
            {
                Set(ref isPlayRecordFinished, value);
            }
        }

        /// <summary>
        /// 句子得分
        /// </summary>
        private int sentenceScore;
        /// <summary>
        /// Any int is accepted with no range check, and ScoreBgColor is not computed from it.
        /// </summary>
        public int SentenceScore
        {
            get
            {
                return sentenceScore;
            }

            set
            {
                Set(ref sentenceScore, value);
            }
        }

        /// <summary>
        /// 得分圆圈背景色
        /// </summary>
        private string scoreBgColor;
        public string ScoreBgColor
        {
            get
            {
                return scoreBgColor;
            }

            set
            {
                Set(ref scoreBgColor, value);
            }
        }

        /// <summary>
        /// 显示得分圆圈
        /// </summary>
        private bool isShowScore;
        public bool IsShowScore
        {
            get
            {
                return isShowScore;
            }

            set
            {
                Set(ref isShowScore, value);
            }
        }

        /// <summary>
        /// An int code with no range check; its meaning comes from the code that reads it.
        /// </summary>
        private int promptAudioType;

        public int PromptAudioType {
            get {
                return promptAudioType;
            }
            set {
                Set(ref promptAudioType, value);
            }
        }

        /// <summary>
        /// Color values are kept as strings and are not parsed or validated here, so any value
        /// reaches the view as is.
        /// </summary>
        private string selectedBackground;

        public string SelectedBackground
        {
            get {
                return selectedBackground;
            }

            set {
                Set(ref selectedBackground, value);
            }
        }

        private string selectedForeground;

        public string SelectedForeground
        {
            get {
                return selectedForeground;
            }
            set {
                Set(ref selectedForeground, value);
            }
        }

        /// <summary>
        /// A plain flag, stored and notified like the others, with no effect on any other property
        /// of this class.
        /// </summary>
        private bool isMask;

        public bool IsMask
        {
            get {
                return isMask;
            }
            set {
                Set(ref isMask, value);
            }
        }



        #endregion
    }
}
