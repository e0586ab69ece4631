/*
 * Holds one sentence in a follow-reading exercise: its id, English and Chinese text, start and end
 * times, the split words, and the state of playing, recording and scoring it. The split words live
 * in a BindableCollection of FollowReadWordInfo, each with its own score and color. Every setter
 * uses Caliburn.Micro's Set and notifies only on a changed value. No member derives one value from
 * another, so flags, colors, scores and progress text must be kept in step by the code that sets
 * them.
 */
using Caliburn.Micro;

namespace RenraVex
{
    /// <summary>
    /// 跟读句子信息
    /// </summary>
    public class FollowReadSentenceInfo : PropertyChangedBase
    {
        /// <summary>
        /// Stored as given; nothing here checks that the id is unique among sentences.
        /// </summary>
        public int SentenceId
        {

            get { return sentenceId; }
            set { Set(ref sentenceId, value); }
        }
        private  int sentenceId;


        /// <summary>
        /// 句子英文
        /// </summary>
        public string SentenceEn
        {

            get { return sentenceEn; }
            set { Set(ref sentenceEn, value); }
        }
        private  string sentenceEn;

        /// <summary>
        /// 句子中文解释
        /// </summary>
        public string SentenceCn
        {

            get { return sentenceCn; }
            set { Set(ref sentenceCn, value); }
        }
        private  string sentenceCn;

        /// <summary>
        /// 开始时间
        /// </summary>
        public int StartTime
        {

            get { return startTime; }
            // StartTime and EndTime are plain ints with no check that the start comes before the
            // end; their unit is set by the caller.
            set { Set(ref startTime, value); }
        }
        private  int startTime;

        /// <summary>
        /// 结束时间
        /// </summary>
        public int EndTime
        {

            get { return endTime; }
            set { Set(ref endTime, value); }
        }
        private  int endTime;



        /// <summary>
        /// 是否是测试页面
        /// </summary>
        public bool IsTestPage
        {

            get { return isTestPage; }
            set { Set(ref isTestPage, value); }
        }
        private  bool isTestPage;

        /// <summary>
        /// 是否正在播放语音
        /// </summary>
        public bool IsPlayVoice
        {

            get { return isPlayVoice; }
            set { Set(ref isPlayVoice, value); }
        }
        private  bool isPlayVoice;

        /// <summary>
        /// 是否启动录制
        /// </summary>
        public bool IsStartRecord
        {

            get { return isStartRecord; }
            // IsStartRecord, IsAbortRecord and IsPlayRecordFinished are independent, so setting
            // IsAbortRecord does not clear IsStartRecord; the caller resets whichever flags a new
            // attempt needs.
            set { Set(ref isStartRecord, value); }
        }
        private  bool isStartRecord;

        /// <summary>
        /// 录制语音的路径
        /// </summary>
        public string RecordPath
        {

            get { return recordPath; }
            set { Set(ref recordPath, value); }
        }
        private string recordPath;

        /// <summary>
        /// 录音任务的编号
        /// </summary>
        public string Recordkey
        {

            get { return recordkey; }
            // Recordkey is kept beside RecordPath; neither is derived from the other.
            set { Set(ref recordkey, value); }
        }
        private string recordkey;

        /// <summary>
        /// 是否中断录制
        /// </summary>
        public bool IsAbortRecord
        {

            get { return isAbortRecord; }
            set { Set(ref isAbortRecord, value); }
        }
        private  bool isAbortRecord;



        /// <summary>
        /// 是否允许播录制的语音
        /// </summary>
        public bool IsEnablePlayRecord
        {

            get { return isEnablePlayRecord; }
            set { Set(ref isEnablePlayRecord, value); }
        }
        private  bool isEnablePlayRecord;

        /// <summary>
        /// 可以播放录制声音的背景色
        /// </summary>
        public string IsEnablePlayRecordBgColor
        {

            get { return isEnablePlayRecordBgColor; }
            // This color string is not tied to IsEnablePlayRecord, so enabling playback leaves the
            // background unchanged until this is set too.
            set { Set(ref isEnablePlayRecordBgColor, value); }
        }
        private  string isEnablePlayRecordBgColor;

        /// <summary>
        /// 是否录制播放已经完成了
        /// </summary>
        public bool IsPlayRecordFinished
        {

            get { return isPlayRecordFinished; }
            set { Set(ref isPlayRecordFinished, value); }
        }
        private  bool isPlayRecordFinished;

        /// <summary>
        /// 本次测试总个数
        /// </summary>
        public int SenTotalCount
        {

            get { return senTotalCount; }
            set { Set(ref senTotalCount, value); }
        }
        private int senTotalCount;

        /// <summary>
        /// 当前句子索引
        /// </summary>
        public int SenCurrentIndex
        {

            get { return senCurrentIndex; }
            // SenCurrentIndex is not bounded by SenTotalCount, and TestProgress is a separate
            // string, so moving the index does not refresh the progress text.
            set { Set(ref senCurrentIndex, value); }
        }
        private  int senCurrentIndex;

        /// <summary>
        /// 是否是当前测试
        /// </summary>
        public bool IsCurrentTest
        {

            get { return isCurrentTest; }
            set { Set(ref isCurrentTest, value); }
        }
        private  bool isCurrentTest;

        /// <summary>
        /// 是否通过了测试
        /// </summary>
        public bool IsPassScore
        {

            get { return isPassScore; }
            // IsPassScore is not computed from SentenceScore, and PassStrColor is set apart from
            // it.
            set { Set(ref isPassScore, value); }
        }
        private bool isPassScore;

        /// <summary>
        /// 是否通过后的颜色
        /// </summary>
        public string PassStrColor
        {

            get { return passStrColor; }
            set { Set(ref passStrColor, value); }
        }
        private  string passStrColor;


        /// <summary>
        /// 句子得分
        /// </summary>
        public int SentenceScore
        {

            get { return sentenceScore; }
            set { Set(ref sentenceScore, value); }
        }
        private  int sentenceScore;

        /// <summary>
        /// 句子平均分
        /// </summary>
        public int SentenceAvgScore
        {

            get { return sentenceAvgScore; }
            // The average is an int, so a caller computing it from scores 80 and 85 must decide
            // how 82.5 becomes a whole number before assigning.
            set { Set(ref sentenceAvgScore, value); }
        }
        private  int sentenceAvgScore;


        /// <summary>
        /// 闯关进度
        /// </summary>
        public string TestProgress
        {

            get { return testProgress; }
            set { Set(ref testProgress, value); }
        }
        private  string testProgress;

        /// <summary>
        /// 句子分词
        /// </summary>
        public BindableCollection<FollowReadWordInfo> SentenceWordList
        {

            get { return sentenceWordList; }
            // Replacing the whole word list raises PropertyChanged; adding, removing or changing
            // words is reported through the collection's or each word's own events instead.
            set { Set(ref sentenceWordList, value); }
        }
        private  BindableCollection<FollowReadWordInfo> sentenceWordList;


        public bool IsShowReportAudio
        {

            // Starts false like every other flag here and changes only when assigned.
            get { return isShowReportAudio; }
            set { Set(ref isShowReportAudio, value); }
        }
        private  bool isShowReportAudio;
    }
}
