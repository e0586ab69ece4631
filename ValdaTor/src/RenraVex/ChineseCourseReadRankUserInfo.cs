/*
 * Describes one row on a reading rank board, used both for the listed users and for the caller's
 * own row. It holds the user id, name and icon, praise count, point, level, flag, time and rank.
 */
using Newtonsoft.Json;

namespace RenraVex
{
    public class ChineseCourseReadRankUserInfo
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("user_id", NullValueHandling = NullValueHandling.Ignore)]
        public int UserId { get; set; }
        [JsonProperty("user_name")]
        public string UserName { get; set; }
        [JsonProperty("icon")]
        public string UserIcon { get; set; }
        [JsonProperty("praise_num", NullValueHandling = NullValueHandling.Ignore)]
        public int PraiseNum { get; set; }
        [JsonProperty("point", NullValueHandling = NullValueHandling.Ignore)]
        public int Point { get; set; }
        [JsonProperty("level", NullValueHandling = NullValueHandling.Ignore)]
        public int Level { get; set; }
        /// <summary>
        /// The JSON "flag" value lands in IsTest as a plain int; this class gives its values no
        /// meaning, and a null leaves 0.
        /// </summary>
        [JsonProperty("flag", NullValueHandling = NullValueHandling.Ignore)]
        public int IsTest { get; set; }
        [JsonProperty("dateline", NullValueHandling = NullValueHandling.Ignore)]
        public long DateLine { get; set; }
        [JsonProperty("rank", NullValueHandling = NullValueHandling.Ignore)]
        public int Rank { get; set; }
    }
}
