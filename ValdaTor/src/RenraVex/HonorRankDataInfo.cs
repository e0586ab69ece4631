/*
 * Pairs a list of honor rank entries with the caller's own entry from "my_sort", both as
 * HonorRankSortInfo.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace RenraVex
{
    public class HonorRankDataInfo
    {
        [JsonProperty("list")]
        public List<HonorRankSortInfo> RankList { get; set; }
        [JsonProperty("my_sort")]
        public HonorRankSortInfo MyRank { get; set; }
    }
}
