/*
 * Logs one follow-read test of a page: book, page and unit ids, and the score. It also holds
 * per-sentence results, the sentence total, the completed count, watch time in seconds and a
 * timestamp.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace RenraVex
{
    public class FollowReadTestLogInfo
    {
        [JsonProperty("book_id")]
        public int BookId { get; set; }
        [JsonProperty("page_id")]
        public int PageId { get; set; }
        /// <summary>
        /// 小单元（名师讲解）
        /// </summary>
        [JsonProperty("unit_id")]
        public int UnitId { get; set; }
        /// <summary>
        /// The "test_result" key fills SentenceList with LogSentenceInfo items, each with its own
        /// score and word scores.
        /// </summary>
        [JsonProperty("point")]
        public int Point { get; set; }
        /// <summary>
        /// 句子列表
        /// </summary>
        [JsonProperty("test_result")]
        public List<LogSentenceInfo> SentenceList { get; set; }
        /// <summary>
        /// 句子总数
        /// </summary>
        [JsonProperty("total")]
        public int SentenceTotal { get; set; }
        /// <summary>
        /// 完成数
        /// </summary>
        [JsonProperty("complate")]
        public int Complate { get; set; }
        /// <summary>
        /// 单课观看时长（秒）
        /// </summary>
        [JsonProperty("used_time")]
        public int UsedTime { get; set; }
        [JsonProperty("time")]
        public long Timestamp { get; set; }
    }
}
