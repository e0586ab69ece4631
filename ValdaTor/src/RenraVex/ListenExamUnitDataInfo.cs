/*
 * Wraps a listening exam book's units from "unit_list" with user and comment counts; a null count
 * reads as 0.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace RenraVex
{
    public class ListenExamUnitDataInfo
    {
        [JsonProperty("unit_list")]
        public List<ListenExamUnitItemInfo> UnitList { get; set; }
        [JsonProperty("user_cnt", NullValueHandling = NullValueHandling.Ignore)]
        public int UserCnt { get; set; }
        [JsonProperty("comment_cnt", NullValueHandling = NullValueHandling.Ignore)]
        public int CommentCnt { get; set; }
    }
}
