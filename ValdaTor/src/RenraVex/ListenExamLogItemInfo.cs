/*
 * Logs one listening exam attempt: book, top unit and unit ids, point, used time, per-question
 * results and a timestamp. It also carries two flags that have no JSON attribute.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace RenraVex
{
    public class ListenExamLogItemInfo
    {
        [JsonProperty("book_id")]
        public int BookId { get; set; }
        [JsonProperty("top_unit_id")]
        public int TopId { get; set; }
        [JsonProperty("unit_id")]
        public int UnitId { get; set; }
        [JsonProperty("point")]
        public int Point { get; set; }
        [JsonProperty("used_time")]
        public int UsedTime { get; set; }
        [JsonProperty("test_result")]
        public List<ListenExamLogTestInfo> LogTestList { get; set; }
        /// <summary>
        /// The two flags below have no JsonProperty, so Json.NET reads and writes them under their
        /// C# names.
        /// </summary>
        [JsonProperty("time")]
        public long Timestamp { get; set; }
        /// <summary>
        /// 是否做完习题
        /// </summary>
        public bool IsFinishListenExam { get; set; }
        /// <summary>
        /// 是否能提升分数
        /// </summary>
        public bool IsUpScore { get; set; }
    }
}
