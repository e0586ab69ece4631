/*
 * Carries one chapter sentence with English and Chinese text, a voice URL, integer start and end
 * marks, and sentence and audio ids.
 */
using Newtonsoft.Json;

namespace RenraVex
{
    public class ChapterSentenceInfo
    {
        [JsonProperty("en")]
        public string SentenceEnglish { get; set; }

        [JsonProperty("cn")]
        public string SentenceChinese { get; set; }

        [JsonProperty("voice_url")]
        public string VoiceUrl { get; set; }

        /// <summary>
        /// Null start or end values are skipped on reading and leave 0, so a sentence with no
        /// timing reads as starting and ending at 0.
        /// </summary>
        [JsonProperty("start", NullValueHandling = NullValueHandling.Ignore)]
        public int StartTime { get; set; }

        [JsonProperty("end", NullValueHandling = NullValueHandling.Ignore)]
        public int EndTime { get; set; }

        [JsonProperty("sentence_id", NullValueHandling = NullValueHandling.Ignore)]
        public int SentenceId { get; set; }

        [JsonProperty("audioid", NullValueHandling = NullValueHandling.Ignore)]
        public int AudioId { get; set; }
    }
}
