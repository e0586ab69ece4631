/*
 * Holds one word for an error-word list: its spelling, pronunciation, meaning, a mastery label,
 * audio bytes, a text color for the mastery label and an item width. Every setter goes through
 * Caliburn.Micro's Set, which raises PropertyChanged only when the new value differs. The mastery
 * text and its color are separate strings, so changing one leaves the other as it was.
 */
using Caliburn.Micro;

namespace RenraVex
{
    /// <summary>
    /// 错词信息
    /// </summary>
    public class ErrorWordDataInfo:PropertyChangedBase
    {
        /// <summary>
        /// 单词名称
        /// </summary>
        public string WordName
        {

            get { return wordName; }
            set { Set(ref wordName, value); }
        }
        private string wordName;

        /// <summary>
        /// 发音
        /// </summary>
        public string Pronounce
        {

            get { return pronounce; }
            set { Set(ref pronounce, value); }
        }
        private  string pronounce;

        /// <summary>
        /// 字意
        /// </summary>
        public string Meaning
        {

            get { return meaning; }
            set { Set(ref meaning, value); }
        }
        private  string meaning;


        /// <summary>
        /// 掌握度
        /// </summary>
        public string WordMastery
        {

            get { return wordMastery; }
            // Mastery is a string rather than a number, so any ordering or threshold on it is
            // worked out outside this class.
            set { Set(ref wordMastery, value); }
        }
        private  string wordMastery;

        /// <summary>
        /// 单词语音
        /// </summary>
        public byte[] WordVoice
        {

            get { return wordVoice; }
            // Replacing the array with another instance notifies even if the bytes match, since
            // Set compares arrays by reference; changing bytes inside the current array does not
            // notify.
            set { Set(ref wordVoice, value); }
        }
        private  byte[] wordVoice;

        /// <summary>
        /// 掌握程度文本颜色
        /// </summary>
        public string MasteryTextForeground
        {

            get { return masteryTextForeground; }
            set { Set(ref masteryTextForeground, value); }
        }
        private  string masteryTextForeground;

        /// <summary>
        /// 控件项宽
        /// </summary>
        public double ItemWidth
        {

            get { return itemWidth; }
            set { Set(ref itemWidth, value); }
        }
        private double itemWidth;
    }
}
