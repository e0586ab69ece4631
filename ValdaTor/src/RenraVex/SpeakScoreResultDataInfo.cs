using System.Collections.Generic;
using Newtonsoft.Json;

namespace RenraVex
{
    /// <summary>
    /// Result of submitting a reading evaluation. None of these ints set NullValueHandling.Ignore,
    /// so a JSON null for any of them makes deserialization throw.
    /// </summary>
    public class SpeakScoreResultDataInfo
    {
        /// <summary>
        /// 书籍ID
        /// </summary>
        [JsonProperty("book_id")]
        public int BookId { set; get; }
        /// <summary>
        /// 评测用时
        /// </summary>
        [JsonProperty("used_time")]
        public int UsedTime { set; get; }
        /// <summary>
        /// 课程ID
        /// </summary>
        [JsonProperty("top_unit_id")]
        public int UnitId { set; get; }
        /// <summary>
        /// 章节ID
        /// </summary>
        [JsonProperty("unit_id")]
        public int ChapterId { set; get; }
        /// <summary>
        /// 评分分数
        /// </summary>
        [JsonProperty("score")]
        public int Point { set; get; }
        /// <summary>
        /// 评分列表
        /// </summary>
        [JsonProperty("sentenceinfoes")]
        public List<SpeakScoreResultInfo> SentenceList { set; get; }
    }
}
