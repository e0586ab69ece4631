/*
 * One scored sentence in a scoring result: English text, Chinese translation, voice path, score
 * and a per-word list of SpeakScoreResultDetailInfo.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RenraVex
{
    /// <summary>
    /// Unlike SpeakRecordTestResult, sentence_id and score have no NullValueHandling.Ignore. A JSON
    /// null in either makes deserialization throw, while a key that is simply absent still leaves
    /// 0.
    /// </summary>
    public class SpeakScoreResultInfo
    {
        /// <summary>
        /// 句子ID
        /// </summary>
        [JsonProperty("sentence_id")]
        public int SentenceId { set; get; }
        /// <summary>
        /// 英文句子
        /// </summary>
        [JsonProperty("en")]
        public string SentenceEnglish { set; get; }
        /// <summary>
        /// 中文翻译
        /// </summary>
        [JsonProperty("cn")]
        public string SentenceChinese { set; get; }
        /// <summary>
        /// 录音路径
        /// </summary>
        [JsonProperty("voice")]
        public string VoiceUrl { set; get; }
        /// <summary>
        /// 评分分值
        /// </summary>
        [JsonProperty("score")]
        public int Point { set; get; }
        /// <summary>
        /// 评测报告
        /// </summary>
        [JsonProperty("result")]
        public List<SpeakScoreResultDetailInfo> DetailList { set; get; }
    }
}
