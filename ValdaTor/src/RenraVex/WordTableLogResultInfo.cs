using System.Collections.Generic;
using Newtonsoft.Json;

namespace RenraVex
{
    /// <summary>
    /// Log record for one word-challenge unit. None of its int or long properties set
    /// NullValueHandling, so a JSON null under "point", "used_time" or "time" makes deserialization
    /// fail instead of leaving 0. IsDictateFinished has no JsonProperty, so it only maps from a key
    /// spelled "IsDictateFinished" and is otherwise left false for local use.
    /// </summary>
    public class WordTableLogDataInfo
    {
        /// <summary>
        /// 书籍 ID
        /// </summary>
        [JsonProperty(PropertyName = "book_id")]
        public int BookId { get; set; }

        /// <summary>
        /// 单元 ID
        /// </summary>
        [JsonProperty(PropertyName = "unit_id")]
        public int UnitId { get; set; }

        /// <summary>
        /// 分值
        /// </summary>
        [JsonProperty(PropertyName = "point")]
        public int Score { get; set; }

        /// <summary>
        /// 重读次数 总的重读次数
        /// </summary>
        [JsonProperty(PropertyName = "repeat_num")]
        public int BackNum { get; set; }

        /// <summary>
        /// 已做秒数
        /// </summary>
        [JsonProperty(PropertyName = "used_time")]
        public int UseTime { get; set; }
        
        /// <summary>
        /// 时间戳
        /// </summary>
        [JsonProperty(PropertyName = "time")]
        public long Timestamp { get; set; }
        
        /// <summary>
        /// 是否听写完成
        /// </summary>
        public bool IsDictateFinished { get; set; }

        /// <summary>
        /// 题目列表
        /// </summary>
        [JsonProperty(PropertyName = "test_result")]
        public List<WordTableLogTestInfo> TestList { get; set; }
    }

    /// <summary>
    /// 单词闯关 - 闯关记录 - 闯关测试结果
    /// </summary>
    public class WordTableLogTestInfo
    {
        /// <summary>
        /// 题目 单词
        /// </summary>
        [JsonProperty(PropertyName = "word")]
        public string Word { get; set; }

        /// <summary>
        /// 是否正确 0:正确 1:不正确
        /// </summary>
        [JsonProperty(PropertyName = "is_right")]
        public int IsRight { get; set; }
    }
}
