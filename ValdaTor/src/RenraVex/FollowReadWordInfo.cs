/*
 * Holds one word split from a follow-read sentence with its score and a display color string,
 * notifying through Caliburn.Micro's Set only on changed values; the color is not derived from the
 * score, so callers set both.
 */
using Caliburn.Micro;

namespace RenraVex
{
    /// <summary>
    /// 句子分词信息
    /// </summary>
    public class FollowReadWordInfo : PropertyChangedBase
    {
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
        /// 评分
        /// </summary>
        public int WordScore
        {

            get { return wordScore; }
            set { Set(ref wordScore, value); }
        }
        private  int wordScore;

        /// <summary>
        /// 词语颜色
        /// </summary>
        public string WordForeground
        {

            get { return wordForeground; }
            set { Set(ref wordForeground, value); }
        }
        private  string wordForeground;
    }
}
