/*
 * Describes one recording in the user's own Chinese reading list. It has a string id and is placed
 * by book, unit and chapter ids and their names, with its point, play count and list type.
 */
using Newtonsoft.Json;

namespace RenraVex
{
    public class ChineseCourseReadMyWorksItemInfo
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("book_id", NullValueHandling = NullValueHandling.Ignore)]
        public int BookId { get; set; }
        [JsonProperty("book_name")]
        public string BookName { get; set; }
        [JsonProperty("unit_id", NullValueHandling = NullValueHandling.Ignore)]
        public int UnitId { get; set; }
        [JsonProperty("title")]
        public string UnitTitle { get; set; }
        /// <summary>
        /// The "two_unit_id" and "two_unit_name" keys feed ChapterId and ChapterName, the level
        /// below the unit.
        /// </summary>
        [JsonProperty("two_unit_id", NullValueHandling = NullValueHandling.Ignore)]
        public int ChapterId { get; set; }
        [JsonProperty("two_unit_name")]
        public string ChapterName { get; set; }
        [JsonProperty("point", NullValueHandling = NullValueHandling.Ignore)]
        public int Point { get; set; }
        /// <summary>
        /// Like the other numeric fields, DateLine reads a JSON null as 0.
        /// </summary>
        [JsonProperty("dateline", NullValueHandling = NullValueHandling.Ignore)]
        public long DateLine { get; set; }
        [JsonProperty("play_num", NullValueHandling = NullValueHandling.Ignore)]
        public int PlayNum { get; set; }
        [JsonProperty("list_type", NullValueHandling = NullValueHandling.Ignore)]
        public int ListType { get; set; }
    }
}
