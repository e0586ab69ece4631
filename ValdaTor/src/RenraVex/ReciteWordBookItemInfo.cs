/*
 * Binds one word-book entry to the recitation views. It holds the word, phonetic spelling,
 * meaning, pronunciation audio, added date as text and mastery level. It also holds view state:
 * the template texts for the flip control, three visibility toggles, and a first letter and margin
 * used when picking words. Every setter goes through Set, so the view updates only when a setter
 * receives a value different from the current one. ReciteWordBookCacheItemInfo holds similar word
 * data under other names with a long AddDate, and this class offers no conversion from it.
 */
using Caliburn.Micro;

namespace RenraVex
{
    /// <summary>
    /// 单词本中的单词项
    /// </summary>
    public class ReciteWordBookItemInfo : PropertyChangedBase
    {
        /// <summary>
        /// 单词
        /// </summary>
        private string wordName;

        public string WordName
        {
            get { return wordName; }
            set { this.Set(ref wordName, value, nameof(WordName)); }
        }

        /// <summary>
        /// 单词音标
        /// </summary>
        private string wordSpell;

        public string WordSpell
        {
            get { return wordSpell; }
            set { this.Set(ref wordSpell, value, nameof(WordSpell)); }
        }

        /// <summary>
        /// 释义
        /// </summary>
        private string wordDesc;

        public string WordDesc
        {
            get { return wordDesc; }
            set { this.Set(ref wordDesc, value, nameof(WordDesc)); }
        }

        /// <summary>
        /// 发音
        /// </summary>
        private byte[] wordVoice;

        public byte[] WordVoice
        {
            get { return wordVoice; }
            set { this.Set(ref wordVoice, value, nameof(WordVoice)); }
        }

        /// <summary>
        /// 添加日期
        /// </summary>
        private string wordAddDate;

        public string WordAddDate
        {
            get { return wordAddDate; }
            set { this.Set(ref wordAddDate, value, nameof(WordAddDate)); }
        }

        /// <summary>
        /// 掌握级别（1：未掌握   9：完全掌握）
        /// </summary>
        private int wordMastery;
        /// <summary>
        /// Stored without a range check, so levels outside 1 to 9 are kept as given.
        /// </summary>
        public int WordMastery
        {
            get { return wordMastery; }
            set { this.Set(ref wordMastery, value, nameof(WordMastery)); }
        }

        /// <summary>
        /// 控制词语背诵flipowner控件正反面显示效果
        /// </summary>
        private string posShowDataTemplate;

        /// <summary>
        /// Both template values are held as text. This class does not check them against any set of
        /// template names.
        /// </summary>
        public string PosShowDataTemplate
        {
            get { return posShowDataTemplate; }
            set { this.Set(ref posShowDataTemplate, value, nameof(PosShowDataTemplate)); }
        }

        /// <summary>
        /// 随机生成背诵内容的视图
        /// </summary>
        private string templateRanPanel;

        public string TemplateRanPanel
        {
            get { return templateRanPanel; }
            set { this.Set(ref templateRanPanel, value, nameof(TemplateRanPanel)); }
        }

        /// <summary>
        /// 点击眼睛图标控制单词是否可见
        /// </summary>
        private bool isShowWord;

        /// <summary>
        /// The three visibility flags are independent, so word, spelling and meaning can be toggled
        /// in any combination. All three start as false.
        /// </summary>
        public bool IsShowWord
        {
            get { return isShowWord; }
            set { this.Set(ref isShowWord, value, nameof(IsShowWord)); }
        }

        /// <summary>
        /// 点击眼睛图标控制音标是否可见
        /// </summary>
        private bool isShowSpell;

        public bool IsShowSpell
        {
            get { return isShowSpell; }
            set { this.Set(ref isShowSpell, value, nameof(IsShowSpell)); }
        }

        /// <summary>
        /// 点击眼睛图标控制释义是否可见
        /// </summary>
        private bool isShowMeaning;

        public bool IsShowMeaning
        {
            get { return isShowMeaning; }
            set { this.Set(ref isShowMeaning, value, nameof(IsShowMeaning)); }
        }

        /// <summary>
        /// 选词首字母
        /// </summary>
        private string firstLetter;

        public string FirstLetter
        {
            get { return firstLetter; }
            set { this.Set(ref firstLetter, value, nameof(FirstLetter)); }
        }

        /// <summary>
        /// 选词时的边距
        /// </summary>
        private string itemMargin;

        /// <summary>
        /// Held as a string rather than a Thickness, so no margin format is checked when it is set.
        /// </summary>
        public string ItemMargin
        {
            get { return itemMargin; }
            set { this.Set(ref itemMargin, value, nameof(ItemMargin)); }
        }
    }
}
