/*
 * Holds one pinyin-annotated sentence of a reading text with its id, Chinese text, pinyin, and
 * integer start and end marks.
 */
using Newtonsoft.Json;

namespace RenraVex
{
    public class ChineseCourseSentenceInfo
    {
        [JsonProperty("sid")]
        public int SentenceId { get; set; }

        [JsonProperty("cn")]
        public string Content { get; set; }

        [JsonProperty("py")]
        public string PinYin { get; set; }

        [JsonProperty("start")]
        public int Start { get; set; }

        [JsonProperty("end")]
        public int End { get; set; }
    }
}
