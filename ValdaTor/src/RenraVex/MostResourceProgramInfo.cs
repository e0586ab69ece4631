/*
 * Describes one program in a resource list: kind via IsBook, plus rank, and id and name from
 * "catid" and "catname". It also holds prices, attention and link counts, images, course count,
 * update text, latest article title, timestamp, close and ting values, type, top id and name, and
 * directory type.
 */
using Newtonsoft.Json;

namespace RenraVex
{
    public class MostResourceProgramInfo
    {
        /// <summary>
        /// 0 视频课 1 词汇课
        /// </summary>
        [JsonProperty("is_book", NullValueHandling = NullValueHandling.Ignore)]
        public int IsBook { get; set; }
        /// <summary>
        /// Every numeric field here ignores JSON null, so a response with gaps still deserializes,
        /// with 0 in those fields.
        /// </summary>
        [JsonProperty("rank", NullValueHandling = NullValueHandling.Ignore)]
        public int Rank { get; set; }
        [JsonProperty("catid", NullValueHandling = NullValueHandling.Ignore)]
        public int ProgramId { get; set; }
        [JsonProperty("catname")]
        public string ProgramName { get; set; }
        /// <summary>
        /// PlayCost and Price are doubles, so a JSON number with a fraction keeps it; like the
        /// ints, a null leaves 0.
        /// </summary>
        [JsonProperty("playcost", NullValueHandling = NullValueHandling.Ignore)]
        public double PlayCost { get; set; }
        [JsonProperty("price", NullValueHandling = NullValueHandling.Ignore)]
        public double Price { get; set; }
        [JsonProperty("guanzhu", NullValueHandling = NullValueHandling.Ignore)]
        public int Attention { get; set; }
        [JsonProperty("linkcount", NullValueHandling = NullValueHandling.Ignore)]
        public int LinkCount { get; set; }
        [JsonProperty("lmpic")]
        public string ProgramImage { get; set; }
        [JsonProperty("videothumb")]
        public string VideoThumb { get; set; }
        [JsonProperty("num", NullValueHandling = NullValueHandling.Ignore)]
        public int CourseNum { get; set; }
        /// <summary>
        /// UpDatetime stays a raw string while Timestamp is a long, so no date parsing happens when
        /// reading.
        /// </summary>
        [JsonProperty("updatetime")]
        public string UpDatetime { get; set; }
        [JsonProperty("article_title")]
        public string ArticleTitle { get; set; }
        [JsonProperty("timestamp", NullValueHandling = NullValueHandling.Ignore)]
        public long Timestamp { get; set; }
        [JsonProperty("close", NullValueHandling = NullValueHandling.Ignore)]
        public int Close { get; set; }
        [JsonProperty("ting", NullValueHandling = NullValueHandling.Ignore)]
        public int Ting { get; set; }
        [JsonProperty("type", NullValueHandling = NullValueHandling.Ignore)]
        public int ProgramType { get; set; }
        [JsonProperty("topid", NullValueHandling = NullValueHandling.Ignore)]
        public int TopId { get; set; }
        [JsonProperty("topname")]
        public string TopName { get; set; }
        [JsonProperty("dir_type", NullValueHandling = NullValueHandling.Ignore)]
        public int DirType { get; set; }
    }
}
