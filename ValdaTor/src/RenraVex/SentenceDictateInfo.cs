/*
 * Groups one dictation sentence: its English and Chinese text, its word items and two lists of
 * error entries. Setters raise PropertyChanged through Set only when a different value or instance
 * is assigned.
 */
using System.Collections.Generic;
using Caliburn.Micro;

namespace RenraVex
{
    /// <summary>
    /// 句子听写信息
    /// </summary>
    public class SentenceDictateInfo : PropertyChangedBase
    {
        /// <summary>
        /// 原句
        /// </summary>
        private string sentenceEnglish;

        public string SentenceEnglish
        {
            get { return sentenceEnglish; }
            set { this.Set(ref sentenceEnglish, value, nameof(SentenceEnglish)); }
        }

        /// <summary>
        /// 句子中文说明
        /// </summary>
        private string sentenceChinese;

        public string SentenceChinese
        {
            get { return sentenceChinese; }
            set { this.Set(ref sentenceChinese, value, nameof(SentenceChinese)); }
        }

        /// <summary>
        /// 单词列表
        /// </summary>
        private BindableCollection<SentenceDictateWordInfo> wordList;

        /// <summary>
        /// Per-word state changes are announced by each SentenceDictateWordInfo, not by this
        /// property.
        /// </summary>
        public BindableCollection<SentenceDictateWordInfo> WordList
        {
            get { return wordList; }
            set { this.Set(ref wordList, value, nameof(WordList)); }
        }

        /// <summary>
        /// 听写错误记录数
        /// </summary>
        private List<string> wordDigList;

        /// <summary>
        /// A plain List raises no change events, so adding entries to the list already held updates
        /// nothing bound to it. Only assigning a new list instance raises PropertyChanged;
        /// reassigning the same instance is ignored by Set.
        /// </summary>
        public List<string> WordDigList
        {
            get { return wordDigList; }
            set { this.Set(ref wordDigList, value, nameof(WordDigList)); }
        }

        /// <summary>
        /// 中文错误记录数
        /// </summary>
        private List<string> wordCNDigList;

        /// <summary>
        /// Behaves like WordDigList: only assigning a different list instance notifies.
        /// </summary>
        public List<string> WordCNDigList
        {
            get { return wordCNDigList; }
            set { this.Set(ref wordCNDigList, value, nameof(WordCNDigList)); }
        }
    }
}
