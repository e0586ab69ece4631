using Newtonsoft.Json;

namespace RenraVex
{
    // 练习题的统计信息
    public class PracticeExamStatisticsInfo
    {
        /// <summary>
        /// 做题人数
        /// </summary>
        [JsonProperty("user_cnt")]
        public int UserCount { get; set; }
        /// <summary>
        /// 评论人数
        /// </summary>
        [JsonProperty("comment_cnt")]
        public int CommentCount { get; set; }
    }
}
