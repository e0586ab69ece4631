/*
 * Holds one sentence result in a test log: its id from "juzi_id", English and Chinese text, a
 * score, and per-word scores from "detail".
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace RenraVex
{
    public class LogSentenceInfo
    {
        [JsonProperty("juzi_id")]
        public int SentenceId { get; set; }
        [JsonProperty("en")]
        public string SentenceEN { get; set; }
        [JsonProperty("cn")]
        public string SentenceCN { get; set; }
        [JsonProperty("score")]
        public int Score { get; set; }
        /// <summary>
        /// 单词列表允许为空
        /// </summary>
        [JsonProperty("detail")]
        public List<LogWordInfo> WordList { get; set; }
    }
}
