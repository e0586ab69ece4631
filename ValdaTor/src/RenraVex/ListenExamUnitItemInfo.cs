/*
 * Describes one top unit of a listening exam book. "top_unit_id" maps to UnitId, and the lessons
 * from "child_list" become ListenExamUnitChapterInfo items.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace RenraVex
{
    public class ListenExamUnitItemInfo
    {
        [JsonProperty("book_id", NullValueHandling = NullValueHandling.Ignore)]
        public int BookId { get; set; }
        [JsonProperty("top_unit_id", NullValueHandling = NullValueHandling.Ignore)]
        public int UnitId { get; set; }
        [JsonProperty("top_unit_title")]
        public string UnitTitle { get; set; }
        /// <summary>
        /// 课时列表
        /// </summary>
        [JsonProperty("child_list")]
        public List<ListenExamUnitChapterInfo> ChapterList { get; set; }
    }
}
