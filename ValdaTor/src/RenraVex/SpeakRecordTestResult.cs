/*
 * One evaluated sentence inside a reading record: its id, the recording path, the English text and
 * Chinese translation, its score and its per-word results.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RenraVex
{
    /// <summary>
    /// sentence_id and score become 0 on a JSON null. Detail is null when result is absent, so
    /// iterating it needs a null check.
    /// </summary>
    public class SpeakRecordTestResult
    {
        /// <summary>
        /// 句子ID
        /// </summary>
        [JsonProperty("sentence_id", NullValueHandling = NullValueHandling.Ignore)]
        public int SentenceId { set; get; }
        /// <summary>
        /// 录音路径
        /// </summary>
        [JsonProperty("voice")]
        public string Voice { set; get; }
        /// <summary>
        /// 英语句子
        /// </summary>
        [JsonProperty("en")]
        public string English { set; get; }
        /// <summary>
        /// 中文翻译
        /// </summary>
        [JsonProperty("cn")]
        public string Chinese { set; get; }
        /// <summary>
        /// 发音分数
        /// </summary>
        [JsonProperty("score", NullValueHandling = NullValueHandling.Ignore)]
        public int Point { set; get; }
        /// <summary>
        /// 评测报告详情
        /// </summary>
        [JsonProperty("result")]
        public List<SpeakRecordTestResultDetail> Detail { set; get; }
    }
}
