/*
 * Describes one book choice in a kind list: its id and name, plus integer "select" and "length"
 * values. Null ints are skipped on reading, so they default to 0.
 */
using Newtonsoft.Json;

namespace RenraVex
{
    public class ChineseCourseKindItemInfo
    {
        [JsonProperty("book_id", NullValueHandling = NullValueHandling.Ignore)]
        public int BookId { get; set; }

        [JsonProperty("book_name")]
        public string BookName { get; set; }

        [JsonProperty("select", NullValueHandling = NullValueHandling.Ignore)]
        public int Select { get; set; }

        [JsonProperty("length", NullValueHandling = NullValueHandling.Ignore)]
        public int Length { get; set; }
    }
}
