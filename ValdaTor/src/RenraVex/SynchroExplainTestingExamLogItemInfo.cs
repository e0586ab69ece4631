using System.Collections.Generic;
using Newtonsoft.Json;

namespace RenraVex
{
    /// <summary>
    /// 练习（每个章节）记录信息
    /// </summary>
    public class SynchroExplainTestingExamLogItemInfo
    {
        /// <summary>
        /// 栏目ID(课目ID)
        /// </summary>
        [JsonProperty("category_id")]
        public int ProgramId { set; get; }
        /// <summary>
        /// 章节ID
        /// </summary>
        [JsonProperty("news_id")]
        public int ChapterId { set; get; }
        /// <summary>
        /// 获得分数
        /// </summary>
        [JsonProperty("point")]
        public int Point { set; get; }
        /// <summary>
        /// 练习用时(/秒)
        /// </summary>
        [JsonProperty("used_time")]
        public int UsedTime { set; get; }
        /// <summary>
        /// 练习时间戳
        /// </summary>
        [JsonProperty("time")]
        public long Timestamp { set; get; }
        /// <summary>
        /// 练习结果列表
        /// </summary>
        [JsonProperty("test_result")]
        public List<SynchroExplainTestingExamLogTestInfo> TestResultList { set; get; }


        /// <summary>
        /// 是否完成练习
        /// </summary>
        public bool IsFinishExam { set; get; }
        /// <summary>
        /// Neither this nor IsFinishExam has a JsonProperty, so Json.NET writes them under their C#
        /// names when serializing.
        /// </summary>
        public bool IsUpScore { set; get; }
    }
}
