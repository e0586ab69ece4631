/*
 * Carries a listening exam chapter's question set: book, top unit, chapter and guide ids, the
 * shared audio link from "mp3", and the questions from "lists".
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace RenraVex
{
    public class ListenExamTopicDataInfo
    {
        [JsonProperty("book_id", NullValueHandling = NullValueHandling.Ignore)]
        public int BookId { get; set; }
        [JsonProperty("top_unit_id", NullValueHandling = NullValueHandling.Ignore)]
        public int TopUnitId { get; set; }
        /// <summary>
        /// The JSON "unit_id" lands in ChapterId here, while ListenExamLogItemInfo maps the same
        /// key to UnitId.
        /// </summary>
        [JsonProperty("unit_id", NullValueHandling = NullValueHandling.Ignore)]
        public int ChapterId { get; set; }
        [JsonProperty("guide_top_id", NullValueHandling = NullValueHandling.Ignore)]
        public int GuideTopId { get; set; }
        [JsonProperty("guide_id", NullValueHandling = NullValueHandling.Ignore)]
        public int GuideId { get; set; }
        [JsonProperty("mp3")]
        public string AudioUrl { get; set; }
        [JsonProperty("lists")]
        public List<ListenExamTopicInfo> TopicList { get; set; }
    }
}
