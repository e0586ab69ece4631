using System.Collections.Generic;
using Newtonsoft.Json;

namespace RenraVex
{
    /// <summary>
    /// 单词排行数据
    /// </summary>
    public class BookRankDataInfo
    {
        /// <summary>
        /// 排行列表
        /// </summary>
        [JsonProperty(PropertyName = "list")]
        public List<BookRankSortInfo> RankList { get; set; }

        /// <summary>
        /// 我的名次
        /// </summary>
        [JsonProperty(PropertyName = "my_sort")]
        public BookRankSortInfo MyRank { get; set; }
    }

    /// <summary>
    /// 排行榜名次对象
    /// </summary>
    public class BookRankSortInfo
    {
        /// <summary>
        /// 用户 ID
        /// </summary>
        [JsonProperty(PropertyName = "user_id", NullValueHandling = NullValueHandling.Ignore)]
        public int UserId { get; set; }

        /// <summary>
        /// 用户昵称
        /// </summary>
        [JsonProperty(PropertyName = "user_name")]
        public string UserName { get; set; }

        /// <summary>
        /// 段位
        /// </summary>
        [JsonProperty(PropertyName = "level", NullValueHandling = NullValueHandling.Ignore)]
        public int Level { get; set; }

        /// <summary>
        /// 头像
        /// </summary>
        [JsonProperty(PropertyName = "icon")]
        public string HeadIcon { get; set; }

        /// <summary>
        /// 是否上榜
        /// </summary>
        [JsonProperty(PropertyName = "flag", NullValueHandling = NullValueHandling.Ignore)]
        public int IsOnRank { get; set; }

        /// <summary>
        /// 单词分数
        /// </summary>
        [JsonProperty(PropertyName = "point", NullValueHandling = NullValueHandling.Ignore)]
        public int Score { get; set; }
        
        /// <summary>
        /// 单词使用时间
        /// </summary>
        [JsonProperty(PropertyName = "used_time", NullValueHandling = NullValueHandling.Ignore)]
        public int UseTime { get; set; }
        
        /// <summary>
        /// 排行上榜时间
        /// </summary>
        [JsonProperty(PropertyName = "time")]
        public string RankTime { get; set; }
    }
}
