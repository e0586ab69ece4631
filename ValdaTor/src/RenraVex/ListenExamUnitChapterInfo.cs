/*
 * Describes one lesson inside a listening exam unit: book, top unit, chapter and guide ids, plus
 * the lesson title from "unit_title" and its point. Every int field reads a JSON null as 0.
 */
using Newtonsoft.Json;

namespace RenraVex
{
    // 课时列表
    public class ListenExamUnitChapterInfo
    {
        [JsonProperty("book_id", NullValueHandling = NullValueHandling.Ignore)]
        public int BookId { get; set; }
        [JsonProperty("top_unit_id", NullValueHandling = NullValueHandling.Ignore)]
        public int TopUnitId { get; set; }
        /// <summary>
        /// ChapterId comes from "unit_id"; TopUnitId reads "top_unit_id", the same key that
        /// ListenExamUnitItemInfo maps to UnitId.
        /// </summary>
        [JsonProperty("unit_id", NullValueHandling = NullValueHandling.Ignore)]
        public int ChapterId { get; set; }
        [JsonProperty("guide_top_id", NullValueHandling = NullValueHandling.Ignore)]
        public int GuideTopId { get; set; }
        [JsonProperty("guide_id", NullValueHandling = NullValueHandling.Ignore)]
        public int GuideId { get; set; }
        [JsonProperty("unit_title")]
        public string ChapterTitle { get; set; }
        [JsonProperty("point", NullValueHandling = NullValueHandling.Ignore)]
        public int Point { get; set; }
    }
}
