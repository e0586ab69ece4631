/*
 * Represents one activity entry that pairs a user (id, name, icon) with a course (name, image,
 * play count), along with a book, unit, score and practice count.
 */
using Newtonsoft.Json;

namespace RenraVex
{
    public class CourseDynamicInfo
    {
        [JsonProperty("uid", NullValueHandling = NullValueHandling.Ignore)]
        public int UserId { get; set; }

        [JsonProperty("user_name")]
        public string UserName { get; set; }

        [JsonProperty("icon")]
        public string UserIcon { get; set; }

        [JsonProperty("name")]
        public string CourseName { get; set; }

        [JsonProperty("ico")]
        public string CourseImage { get; set; }

        [JsonProperty("play_num", NullValueHandling = NullValueHandling.Ignore)]
        public int PlayNum { get; set; }

        /// <summary>
        /// DateLine is read as a long number. TimeString below is JsonIgnore'd, so any readable
        /// time must be filled in by code after deserializing.
        /// </summary>
        [JsonProperty("dateline", NullValueHandling = NullValueHandling.Ignore)]
        public long DateLine { get; set; }

        [JsonIgnore]
        public string TimeString { get; set; }

        /// <summary>
        /// Unlike the other ids, the record id is held as a string, so callers compare or pass it
        /// as text.
        /// </summary>
        [JsonProperty("id")]
        public string RecordId { get; set; }

        [JsonProperty("book_id", NullValueHandling = NullValueHandling.Ignore)]
        public int BookId { get; set; }

        [JsonProperty("unit_id", NullValueHandling = NullValueHandling.Ignore)]
        public int UnitId { get; set; }

        [JsonProperty("unit_name")]
        public string ChapterName { get; set; }

        [JsonProperty("score", NullValueHandling = NullValueHandling.Ignore)]
        public int Score { get; set; }

        [JsonProperty("practice_num", NullValueHandling = NullValueHandling.Ignore)]
        public int PracticeNum { get; set; }
    }
}
