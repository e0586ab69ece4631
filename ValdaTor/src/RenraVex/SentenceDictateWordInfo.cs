/*
 * Holds the state of one word slot in sentence dictation. This covers its index and dictation
 * order, the English and Chinese targets, the learner's input, and flags for completion, prompting
 * and the error panel. It also keeps an error count and display values. All setters go through
 * Set, so views bound to a slot refresh only on a real change. The object does no checking itself:
 * comparing input with the target, counting errors and toggling the flags are left to whoever owns
 * the slot.
 */
using Caliburn.Micro;

namespace RenraVex
{
    /// <summary>
    ///   句子听写单词信息
    /// </summary>
    public class SentenceDictateWordInfo : PropertyChangedBase
    {
        #region 属性

        /// <summary>
        ///     序号
        /// </summary>
        private int wordNo;

        public int WordNo
        {
            get { return wordNo; }
            set { this.Set(ref wordNo, value, nameof(WordNo)); }
        }

        /// <summary>
        ///     听写对象
        /// </summary>
        private string word;

        public string Word
        {
            get { return word; }
            set { this.Set(ref word, value, nameof(Word)); }
        }

        /// <summary>
        ///     中文听写对象
        /// </summary>
        private string cnWord;

        public string CNWord
        {
            get { return cnWord; }
            set { this.Set(ref cnWord, value, nameof(CNWord)); }
        }

        /// <summary>
        ///     是否完成此次听写
        /// </summary>
        private bool wordIsRight;

        public bool WordIsRight
        {
            get { return wordIsRight; }
            set { this.Set(ref wordIsRight, value, nameof(WordIsRight)); }
        }

        /// <summary>
        ///     是否正在听写
        /// </summary>
        private bool isSenDictate;

        public bool IsSenDictate
        {
            get { return isSenDictate; }
            set { this.Set(ref isSenDictate, value, nameof(IsSenDictate)); }
        }

        /// <summary>
        ///   是否正在提示
        /// </summary>
        private bool isUseWordPrompt;

        public bool IsUseWordPrompt
        {
            get { return isUseWordPrompt; }
            set { this.Set(ref isUseWordPrompt, value, nameof(IsUseWordPrompt)); }
        }

        /// <summary>
        /// Not compared with Word or CNWord here, and setting it does not change WordIsRight.
        /// </summary>
        private string inputText;

        public string InputText
        {
            get { return inputText; }
            set { this.Set(ref inputText, value, nameof(InputText)); }
        }

        /// <summary>
        /// Independent of ErrPromptText, so the panel can be shown while the prompt text is null or
        /// empty.
        /// </summary>
        private bool isShowErrPanel;

        public bool IsShowErrPanel
        {
            get { return isShowErrPanel; }
            set { this.Set(ref isShowErrPanel, value, nameof(IsShowErrPanel)); }
        }

        private string errPromptText;

        public string ErrPromptText
        {
            get { return errPromptText; }
            set { this.Set(ref errPromptText, value, nameof(ErrPromptText)); }
        }

        /// <summary>
        /// There is no increment method and no bound. For example, a count of 2 becomes 3 only when
        /// the caller writes ErrCount = ErrCount + 1.
        /// </summary>
        private int errCount;

        public int ErrCount
        {
            get { return errCount; }
            set { this.Set(ref errCount, value, nameof(ErrCount)); }
        }

        private string testPromptText;

        public string TestPromptText
        {
            get { return testPromptText; }
            set { this.Set(ref testPromptText, value, nameof(TestPromptText)); }
        }

        /// <summary>
        /// An int rather than a double, so only whole values such as 0 or 1 can be stored and
        /// fractional opacity is not representable.
        /// </summary>
        private int rightOpacity;

        public int RightOpacity
        {
            get { return rightOpacity; }
            set { this.Set(ref rightOpacity, value, nameof(RightOpacity)); }
        }

        /// <summary>
        ///   听写序号
        /// </summary>
        private int dictateNo;

        /// <summary>
        /// Kept separately from WordNo, so the dictation order can differ from the word's position
        /// in the sentence.
        /// </summary>
        public int DictateNo
        {
            get { return dictateNo; }
            set { this.Set(ref dictateNo, value, nameof(DictateNo)); }
        }

        private bool isShowBottomNo;

        public bool IsShowBottomNo
        {
            get { return isShowBottomNo; }
            set { this.Set(ref isShowBottomNo, value, nameof(IsShowBottomNo)); }
        }


        #endregion
    }
}
