/*
 * Pairs one word from "en" with its score inside a sentence result.
 */
using Newtonsoft.Json;

namespace RenraVex
{
    public class LogWordInfo
    {
        /// <summary>
        /// 单词
        /// </summary>
        [JsonProperty("en")]
        public string Word { get; set; }
        [JsonProperty("score")]
        public int Score { get; set; }
    }
}
