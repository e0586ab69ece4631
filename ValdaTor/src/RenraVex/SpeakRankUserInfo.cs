/*
 * One leaderboard entry with avatar, likes, rank, record id, user id, nickname and score, filled
 * by Json.NET from the server keys.
 */
using Newtonsoft.Json;

namespace RenraVex
{
    /// <summary>
    /// The record id arrives as a string while uid is an integer. rank, praise_num, uid and score
    /// read 0 when the JSON gives null, so a rank of 0 may simply mean missing.
    /// </summary>
    public class SpeakRankUserInfo
    {
        /// <summary>
        /// 头像
        /// </summary>
        [JsonProperty("icon")]
        public string UserIcon { set; get; }
        /// <summary>
        /// 点赞数
        /// </summary>
        [JsonProperty("praise_num", NullValueHandling = NullValueHandling.Ignore)]
        public int PraiseNum { set; get; }
        /// <summary>
        /// 排名
        /// </summary>
        [JsonProperty("rank", NullValueHandling = NullValueHandling.Ignore)]
        public int Rank { set; get; }
        /// <summary>
        /// 当前朗读记录标识
        /// </summary>
        [JsonProperty("id")]
        public string RecordId { set; get; }
        /// <summary>
        /// 用户ID
        /// </summary>
        [JsonProperty("uid", NullValueHandling = NullValueHandling.Ignore)]
        public int UserId { set; get; }
        /// <summary>
        /// 用户昵称
        /// </summary>
        [JsonProperty("username")]
        public string UserName { set; get; }
        /// <summary>
        /// 用户积分
        /// </summary>
        [JsonProperty("score", NullValueHandling = NullValueHandling.Ignore)]
        public int Point { set; get; }
    }
}
