using System.Collections.Generic;
using Newtonsoft.Json;

namespace RenraVex
{
    /// <summary>
    /// 章节内容对象
    /// </summary>
    public class ChapterContentInfo
    {
        /// <summary>
        /// 播放地址
        /// </summary>
        [JsonProperty(PropertyName = "youku")]
        public string YouKuVideoPlayUrl { get; set; }

        /// <summary>
        /// 图片
        /// </summary>
        [JsonProperty(PropertyName = "img")]
        public ContentImageInfo ImageInfo { get; set; }

        /// <summary>
        /// 英语原句
        /// </summary>
        [JsonProperty(PropertyName = "en")]
        public string SentenceEnglish { get; set; }

        /// <summary>
        /// 翻译中文
        /// </summary>
        [JsonProperty(PropertyName = "cn")]
        public string SentenceChinese { get; set; }

        /// <summary>
        /// 文本时间
        /// </summary>
        [JsonProperty(PropertyName = "time")]
        public string SentenceStartTime { get; set; }

        /// <summary>
        /// 句子开始的时间点 单位:毫秒
        /// </summary>
        [JsonProperty(PropertyName = "millisecond", NullValueHandling = NullValueHandling.Ignore)]
        public double SentenceStartPoint { get; set; }

        /// <summary>
        /// 句子解析内容
        /// </summary>
        [JsonProperty(PropertyName = "des")]
        public List<ExplainOperateInfo> SentenceOperate { get; set; }
    }

    /// <summary>
    /// 内容字词对象
    /// </summary>
    public class ChapterContentWordInfo
    {
        /// <summary>
        /// 词汇
        /// </summary>
        [JsonProperty(PropertyName = "word")]
        public string Word { get; set; }
        
        /// <summary>
        /// 单词音标
        /// </summary>
        [JsonProperty(PropertyName = "spell")]
        public string Spell { get; set; }

        /// <summary>
        /// 播放地址
        /// </summary>
        [JsonProperty(PropertyName = "mp3")]
        public string PlayUrl { get; set; }

        /// <summary>
        /// 中文内容
        /// </summary>
        [JsonProperty(PropertyName = "mean")]
        public string Desc { get; set; }

        /// <summary>
        /// 英文内容
        /// </summary>
        [JsonProperty(PropertyName = "root")]
        public string Notes { get; set; }
    }
}
