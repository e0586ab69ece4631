/*
 * Menu node for the synchro tests, shaped like ChineseCourseReadDataItemInfo but with a "child"
 * list of ChineseSynchroTestItemInfo. Null book and unit ids are skipped and stay 0.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RenraVex
{
    public class ChineseSynchroTestDataItemInfo
    {
        [JsonProperty("book_id", NullValueHandling = NullValueHandling.Ignore)]
        public int BookId { get; set; }

        [JsonProperty("unit_id", NullValueHandling = NullValueHandling.Ignore)]
        public int UnitId { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("child")]
        public List<ChineseSynchroTestItemInfo> ItemList { get; set; }
    }
}
