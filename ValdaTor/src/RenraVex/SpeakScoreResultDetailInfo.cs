/*
 * Per-word score in a scoring result. score lacks NullValueHandling.Ignore, so a JSON null there
 * makes Json.NET throw.
 */
using Newtonsoft.Json;

namespace RenraVex
{
    public class SpeakScoreResultDetailInfo
    {
        /// <summary>
        /// 单词
        /// </summary>
        [JsonProperty("value")]
        public string Word {set; get;}
        /// <summary>
        /// 单词分数
        /// </summary>
        [JsonProperty("score")]
        public int Score { set;get; }
    }
}
