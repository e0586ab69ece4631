/*
 * Describes one user on an honor rank board: id, name, total and per-book flower counts, level,
 * head icon, and a flag kept in IsJoinTest.
 */
using Newtonsoft.Json;

namespace RenraVex
{
    public class HonorRankSortInfo
    {
        [JsonProperty("user_id", NullValueHandling = NullValueHandling.Ignore)]
        public int UserId { get; set; }
        [JsonProperty("user_name")]
        public string UserName { get; set; }
        [JsonProperty("flowers_count", NullValueHandling = NullValueHandling.Ignore)]
        public int FlowerCount { get; set; }
        /// <summary>
        /// Every int field here ignores JSON null, so a missing count shows as 0.
        /// </summary>
        [JsonProperty("book_flowers", NullValueHandling = NullValueHandling.Ignore)]
        public int BookFlowerCount { get; set; }
        [JsonProperty("level", NullValueHandling = NullValueHandling.Ignore)]
        public int Level { get; set; }
        [JsonProperty("icon")]
        public string HeadIcon { get; set; }
        [JsonProperty("flag", NullValueHandling = NullValueHandling.Ignore)]
        public int IsJoinTest { get; set; }
    }
}
