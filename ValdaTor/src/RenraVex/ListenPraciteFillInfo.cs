/*
 * Holds one word for a listening fill-in exercise: a numeric key, the word, its meaning and a flag
 * for whether the word is shown. Each setter notifies through Caliburn.Micro's Set only when the
 * value changes.
 */
using Caliburn.Micro;

namespace RenraVex
{
    public class ListenPraciteFillInfo : PropertyChangedBase
    {
        /// <summary>
        /// 单词主键编号
        /// </summary>
        public int WordNo
        {

            get { return wordNo; }
            set { Set(ref wordNo, value); }
        }
        private  int wordNo;

        /// <summary>
        /// 单词
        /// </summary>
        public string Word
        {

            get { return word; }
            set { Set(ref word, value); }
        }
        private  string word;


        /// <summary>
        /// 释义
        /// </summary>
        public string WordMeaning
        {

            get { return wordMeaning; }
            set { Set(ref wordMeaning, value); }
        }
        private  string wordMeaning;

        /// <summary>
        /// 是否展示单词
        /// </summary>
        public bool IsShowWord
        {

            get { return isShowWord; }
            // IsShowWord starts false on a new instance, so a new entry reports the word as not
            // shown until a caller sets it true.
            set { Set(ref isShowWord, value); }
        }
        private  bool isShowWord;
    }
}
