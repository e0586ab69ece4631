using System.Collections.Generic;
using Newtonsoft.Json;

namespace RenraVex
{
    /// <summary>
    /// 同步讲题课程练习项目
    /// </summary>
    public class SynchroExplainTestingExamLogTestInfo
    {
        /// <summary>
        /// 题目ID
        /// </summary>
        [JsonProperty("id")]
        public int QuestionId { set; get; }
        /// <summary>
        /// 题目类型
        /// </summary>
        [JsonProperty("type")]
        public int QuestionType { set; get; }
        /// <summary>
        /// 题目分值
        /// </summary>
        [JsonProperty("point")]
        public int QuestionPoint { set; get; }
        /// <summary>
        /// 知识点ID
        /// </summary>
        [JsonProperty("catid")]
        public int KnowledgeId { set; get; }
        /// <summary>
        /// 做题用时
        /// </summary>
        [JsonProperty("used_time")]
        public int UsedTime { set; get; }
        /// <summary>
        /// 回答内容
        /// </summary>
        [JsonProperty("reply")]
        public List<string> AnswerList { set; get; }


        /// <summary>
        /// 获取试题的子题数量
        /// </summary>
        public int QuestionSubCount { set; get; }
    }
}
