using Newtonsoft.Json;
using System.Collections.Generic;

namespace RenraVex
{
    /// <summary>
    /// 阅读答题记录子项
    /// </summary>
    public class ReadTestingLogItemInfo
    {
        // 学期标识
        [JsonProperty("term")]
        public int TermId { set; get; }

        // 单元Id
        [JsonProperty("unitid")]
        public int UnitId { set; get; }

        // 课件Id
        [JsonProperty("lessonid")]
        public int ChapterId { set; get; }

        // 分数
        [JsonProperty("point")]
        public int Point { set; get; }

        // 使用时长
        [JsonProperty("used_time")]
        public int UsedTime { set; get; }

        // 答题信息
        [JsonProperty("test_result")]
        public List<ReadTestingLogTestInfo> TestResultList { set; get; }

        // 时间戳
        [JsonProperty("time")]
        public long Timestamp { set; get; }
    }
}
