/*
 * Carries a chapter's reading rank board: chapter title, participant count and average point. The
 * caller's own entry comes from "my_sort" and the ranked entries from "list", both as
 * ChineseCourseReadRankUserInfo.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace RenraVex
{
    public class ChineseCourseReadRankDetailInfo
    {
        [JsonProperty("two_unit_name")]
        public string ChapterTitle { get; set; }
        [JsonProperty("people_num", NullValueHandling = NullValueHandling.Ignore)]
        public int PeopleNum { get; set; }
        [JsonProperty("avg_point", NullValueHandling = NullValueHandling.Ignore)]
        public int AVGPoint { get; set; }
        [JsonProperty("my_sort")]
        public ChineseCourseReadRankUserInfo MyRank { get; set; }
        [JsonProperty("list")]
        public List<ChineseCourseReadRankUserInfo> RankList { get; set; }
    }
}
