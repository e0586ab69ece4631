using Caliburn.Micro;

namespace RenraVex
{
    /// <summary>
    /// 单词本缓存中的单词项
    /// </summary>
    public class ReciteWordBookCacheItemInfo
    {
        /// <summary>
        /// 单词
        /// </summary>
        public string Word
        {
            // This class does not derive from PropertyChangedBase, so changes here never notify a
            // bound view.
            get;
            set;
        }

        /// <summary>
        /// 单词音标
        /// </summary>
        public string Spell
        {
            get;
            set;
        }

        /// <summary>
        /// 释义
        /// </summary>
        public string Meaning
        {
            get;
            set;
        }

        /// <summary>
        /// 发音
        /// </summary>
        public byte[] Voice
        {
            get;
            set;
        }

        /// <summary>
        /// 掌握级别（1：未掌握   9：完全掌握）
        /// </summary>
        public int Mastery
        {
            // The summary gives 1 as not mastered and 9 as fully mastered. Values outside that
            // range are not rejected.
            get;
            set;
        }

        /// <summary>
        /// 记录标记（用于区分是否陌生词，待复习等）0代表未掌握的词，1代表刚学习的词，2代表已掌握的词
        /// </summary>
        public int ErrorType
        {
            get;
            set;
        }

        /// <summary>
        /// A long with no conversion shown here, whereas ReciteWordBookItemInfo keeps its added
        /// date as a string.
        /// </summary>
        public long AddDate
        {
            get;
            set;
        }
    }
}
