/*
 * Groups course content items under one category, taking the id from "fid", the name from "title"
 * and the items from "child_arr".
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RenraVex
{
    public class CourseContentDataInfo
    {
        [JsonProperty("fid", NullValueHandling = NullValueHandling.Ignore)]
        public int CategoryId { get; set; }

        [JsonProperty("title")]
        public string CategoryName { get; set; }

        [JsonProperty("child_arr")]
        public List<CourseContentItemInfo> CourseContentList { get; set; }
    }
}
