/*
 * Models a speaking leaderboard for one chapter: a header with title, participant count and
 * average time, then the caller's own standing and the ranked list. Both the standing and the list
 * are built from SpeakRankUserInfo entries.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RenraVex
{
    /// <summary>
    /// avg_used_time is a long that falls back to 0 when null or absent. MyRank and RankList become
    /// null when my_sort or list is missing.
    /// </summary>
    public class SpeakRankDetailInfo
    {
        /// <summary>
        /// 标题
        /// </summary>
        [JsonProperty("title")]
        public string ChapterTitle { set; get; }
        /// <summary>
        /// 参与人数
        /// </summary>
        [JsonProperty("people_num", NullValueHandling = NullValueHandling.Ignore)]
        public int PeopleNum { set; get; }
        /// <summary>
        /// 平均用时
        /// </summary>
        [JsonProperty("avg_used_time", NullValueHandling = NullValueHandling.Ignore)]
        public long UsedTime { set; get; }

        /// <summary>
        /// 我的情况
        /// </summary>
        [JsonProperty("my_sort")]
        public SpeakRankUserInfo MyRank { set; get; }

        /// <summary>
        /// 排行榜
        /// </summary>
        [JsonProperty("list")]
        public List<SpeakRankUserInfo> RankList { set; get; }
    }
}
