/*
 * Represents one menu node of the reading course: a book and unit id, a title, and a "child" list
 * of ChineseCourseReadItemInfo entries that carry second-level unit ids. Null ids are skipped and
 * stay 0.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RenraVex
{
    public class ChineseCourseReadDataItemInfo
    {
        [JsonProperty("book_id", NullValueHandling = NullValueHandling.Ignore)]
        public int BookId { get; set; }

        [JsonProperty("unit_id", NullValueHandling = NullValueHandling.Ignore)]
        public int UnitId { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("child")]
        public List<ChineseCourseReadItemInfo> ItemList { get; set; }
    }
}
