/*
 * Describes a read-aloud sentence and its words, for binding and for Json storage with
 * Newtonsoft.Json, and both classes notify through Set. Deserialising calls the same setters, so a
 * loaded object raises PropertyChanged for each value that differs from its default.
 */
using Caliburn.Micro;
using Newtonsoft.Json;

namespace RenraVex
{
    /// <summary>
    /// 跟读的句子（以Json保存在作品记录里）
    /// </summary>
    public class ChineseReadSentenceInfo : PropertyChangedBase
    {
        private int sentenceId;
        [JsonProperty]
        public int SentenceId
        {
            get => sentenceId;
            set => Set(ref sentenceId, value);
        }

        private string sentenceContent;
        [JsonProperty]
        public string SentenceContent
        {
            get => sentenceContent;
            set => Set(ref sentenceContent, value);
        }

        /// <summary>
        /// SentenceStart and SentenceEnd are plain ints; nothing here checks that Start is not
        /// after End.
        /// </summary>
        private int sentenceStart;
        [JsonProperty]
        public int SentenceStart
        {
            get => sentenceStart;
            set => Set(ref sentenceStart, value);
        }

        private int sentenceEnd;
        [JsonProperty]
        public int SentenceEnd
        {
            get => sentenceEnd;
            set => Set(ref sentenceEnd, value);
        }

        /// <summary>
        /// Null until it is assigned or read from Json. Adding or removing words raises only the
        /// collection's own events; assigning a new collection raises PropertyChanged for
        /// SentenceWordList.
        /// </summary>
        private BindableCollection<ChineseReadSentenceWordInfo> sentenceWordList;
        [JsonProperty]
        public BindableCollection<ChineseReadSentenceWordInfo> SentenceWordList
        {
            get => sentenceWordList;
            set => Set(ref sentenceWordList, value);
        }
    }

    /// <summary>
    /// 跟读句子里的字词
    /// </summary>
    public class ChineseReadSentenceWordInfo : PropertyChangedBase
    {
        private string word;
        [JsonProperty]
        public string Word
        {
            get => word;
            set => Set(ref word, value);
        }

        private string pinYin;
        [JsonProperty]
        public string PinYin
        {
            get => pinYin;
            set => Set(ref pinYin, value);
        }

        /// <summary>
        /// The colour is kept as a string, so an invalid value is not caught here.
        /// </summary>
        private string textColor;
        [JsonProperty]
        public string TextColor
        {
            get => textColor;
            set => Set(ref textColor, value);
        }

        /// <summary>
        /// Serialised with the rest, so whether pinyin is shown is saved and restored along with
        /// the word.
        /// </summary>
        private bool isShowPinYin;
        [JsonProperty]
        public bool IsShowPinYin
        {
            get => isShowPinYin;
            set => Set(ref isShowPinYin, value);
        }
    }
}
