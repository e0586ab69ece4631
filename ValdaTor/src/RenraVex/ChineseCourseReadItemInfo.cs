/*
 * Names one second-level unit of a reading book by its book, unit and "two_unit_id" ids, its title
 * and its pinyin type. It appears both as a child of ChineseCourseReadDataItemInfo and directly in
 * the "text_list" of ChineseCourseReadUnitDataInfo.
 */
using RenraVex;
using Newtonsoft.Json;

namespace RenraVex
{
    public class ChineseCourseReadItemInfo
    {
        [JsonProperty("book_id", NullValueHandling = NullValueHandling.Ignore)]
        public int BookId { get; set; }

        [JsonProperty("unit_id", NullValueHandling = NullValueHandling.Ignore)]
        public int UnitId { get; set; }

        /// <summary>
        /// A null id in the JSON is skipped, so TwoUnitId reads as 0. Callers cannot tell that
        /// apart from a real id of 0.
        /// </summary>
        [JsonProperty("two_unit_id", NullValueHandling = NullValueHandling.Ignore)]
        public int TwoUnitId { get; set; }

        [JsonProperty("two_unit_name")]
        public string TwoUnitTitle { get; set; }

        [JsonProperty("pinyin_type", NullValueHandling = NullValueHandling.Ignore)]
        public int PinYinType { get; set; }
    }
}
