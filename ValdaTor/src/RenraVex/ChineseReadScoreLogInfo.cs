/*
 * Records one reading score to log: book, unit and chapter ids, and the overall point with its
 * accuracy, fluency and integrity parts. It also holds file, music and homework ids, the voice
 * link and a time.
 */
using Newtonsoft.Json;

namespace RenraVex
{
    public class ChineseReadScoreLogInfo
    {
        [JsonProperty("book_id")]
        public int BookId { get; set; }
        [JsonProperty("unit_id")]
        public int UnitId { get; set; }
        [JsonProperty("two_unit_id")]
        public int ChapterId { get; set; }
        [JsonProperty("point")]
        public int Point { get; set; }
        [JsonProperty("accuracy")]
        public int Accuracy { get; set; }
        [JsonProperty("fluency")]
        public int Fluency { get; set; }
        [JsonProperty("integrity")]
        public int Integrity { get; set; }
        [JsonProperty("file_code")]
        public int FileCode { get; set; }
        [JsonProperty("music_id")]
        public int MusicId { get; set; }
        [JsonProperty("hid")]
        public int HomeworkId { get; set; }
        [JsonProperty("mp3")]
        public string VoiceUrl { get; set; }
        /// <summary>
        /// Time is a long while the ids are int. No numeric field here has null handling, so a JSON
        /// null makes reading fail.
        /// </summary>
        [JsonProperty("time")]
        public long Time { get; set; }
    }
}
