/*
 * Per-word evaluation entry holding the word text, its score, and the start and end positions of
 * that word.
 */
using Newtonsoft.Json;

namespace RenraVex
{
    /// <summary>
    /// All three integers keep 0 when the JSON value is null or missing. A word whose start and end
    /// are both 0 may simply lack timing.
    /// </summary>
    public class SpeakRecordTestResultDetail
    {
        /// <summary>
        /// 英文单词
        /// </summary>
        [JsonProperty("value")]
        public string EnglishWord { set; get; }
        /// <summary>
        /// 单词分数
        /// </summary>
        [JsonProperty("score", NullValueHandling = NullValueHandling.Ignore)]
        public int Score { set; get; }
        /// <summary>
        /// 结束时间
        /// </summary>
        [JsonProperty("end", NullValueHandling = NullValueHandling.Ignore)]
        public int End { set; get; }
        /// <summary>
        /// 开始时间
        /// </summary>
        [JsonProperty("start", NullValueHandling = NullValueHandling.Ignore)]
        public int Start { set; get; }
    }
}
