using Newtonsoft.Json;
using System.Collections.Generic;

namespace RenraVex
{
    /// <summary>
    /// 试题答题记录
    /// </summary>
    public class ReadTestingLogTestInfo
    {
        // 题号
        [JsonProperty("id")]
        public int QuestionId { set; get; }

        // 题目类型
        [JsonProperty("type")]
        public int QuestionType { set; get; }

        // 题目分数
        [JsonProperty("point")]
        public int QuestionPoint { set; get; }

        // 题目回答信息
        [JsonProperty("reply")]
        public List<string> AnswerList { set; get; }
    }
}
