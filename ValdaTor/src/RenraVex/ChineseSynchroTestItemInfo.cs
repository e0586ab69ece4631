/*
 * Names one second-level test unit by its book, unit and two-unit ids and its title, and carries a
 * "point" int. Every int here ignores JSON nulls, so a unit with no point value reads as 0.
 */
using RenraVex;
using Newtonsoft.Json;

namespace RenraVex
{
    public class ChineseSynchroTestItemInfo
    {
        [JsonProperty("book_id", NullValueHandling = NullValueHandling.Ignore)]
        public int BookId { get; set; }

        [JsonProperty("unit_id", NullValueHandling = NullValueHandling.Ignore)]
        public int UnitId { get; set; }

        [JsonProperty("two_unit_id", NullValueHandling = NullValueHandling.Ignore)]
        public int TwoUnitId { get; set; }

        [JsonProperty("two_unit_name")]
        public string TwoUnitTitle { get; set; }

        [JsonProperty("point", NullValueHandling = NullValueHandling.Ignore)]
        public int Point { get; set; }
    }
}
