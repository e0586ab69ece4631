using System.Collections.Generic;
using Newtonsoft.Json;

namespace RenraVex
{
    /// <summary>
    /// 同步习题-日志接口返回结果
    /// </summary>
    public class SynchroTestingExamLogItemInfo
    {
        /// <summary>
        /// 单元书籍ID
        /// </summary>
        [JsonProperty(PropertyName = "book_id")]
        public int BookId { get; set; }

        /// <summary>
        /// 置顶单元ID
        /// </summary>
        [JsonProperty(PropertyName = "top_unit_id")]
        public int TopUnitId { get; set; }

        /// <summary>
        /// 二级单元ID
        /// </summary>
        [JsonProperty(PropertyName = "two_unit_id")]
        public int TwoUnitId { get; set; }

        /// <summary>
        /// 三级单元ID
        /// </summary>
        [JsonProperty(PropertyName = "three_unit_id")]
        public int ThreeUnitId { get; set; }

        /// <summary>
        /// 分值
        /// </summary>
        [JsonProperty(PropertyName = "point")]
        public int Point { get; set; }
        
        /// <summary>
        /// 花费时间 秒
        /// </summary>
        [JsonProperty(PropertyName = "used_time")]
        public int UsedTime { get; set; }
        
        /// <summary>
        /// 测试结果列表
        /// </summary>
        [JsonProperty(PropertyName = "test_result")]
        public List<SynchroTestingExamLogTestInfo> TestResultList { get; set; }

        /// <summary>
        /// 是否完成
        /// </summary>
        public bool IsFinishExam { get; set; }
        
        /// <summary>
        /// 习题类型
        /// </summary>
        [JsonProperty(PropertyName = "exam_type")]
        public int ExamType { get; set; }
        
        /// <summary>
        /// 时间戳
        /// </summary>
        [JsonProperty(PropertyName = "time")]
        public long Timestamp { get; set; }
        
        /// <summary>
        /// 是否有提升
        /// </summary>
        public bool IsUpScore { get; set; }
        
        /// <summary>
        /// 超越了多少
        /// </summary>
        public int ExceedPercent { get; set; }
    }
    
    /// <summary>
    /// 同步习题-日志习题结果对象
    /// </summary>
    public class SynchroTestingExamLogTestInfo
    {
        /// <summary>
        /// 题目 ID
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public int QuestionId { get; set; }
        
        /// <summary>
        /// 题目 类型
        /// </summary>
        [JsonProperty(PropertyName = "type")]
        public int QuestionType { get; set; }
        
        /// <summary>
        /// 题目 分数
        /// </summary>
        [JsonProperty(PropertyName = "point")]
        public int QuestionPoint { get; set; }
        
        /// <summary>
        /// 题目 知识点 ID
        /// </summary>
        [JsonProperty(PropertyName = "catid")]
        public int KnowledgeId { get; set; }
        
        /// <summary>
        /// 花费时间 秒
        /// </summary>
        [JsonProperty(PropertyName = "used_time")]
        public int UsedTime { get; set; }
        
        /// <summary>
        /// 回答结果数组
        /// </summary>
        [JsonProperty(PropertyName = "reply")] 
        public List<string> AnswerList { get; set; }

        /// <summary>
        /// 题目的总数
        /// </summary>
        public int QuestionSubCount { get; set; }

        /// <summary>
        /// 题目 知识点名称
        /// </summary>
        public string KnowledgeName { get; set; }
    }
}
