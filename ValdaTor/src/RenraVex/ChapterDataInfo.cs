/*
 * Holds one chapter record read from JSON by Newtonsoft.Json, mapping short wire keys such as
 * "lrc", "mp3" and "catid" onto descriptive property names. Nested "content" entries become
 * ChapterContentInfo objects. The class only carries data and has no logic of its own.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RenraVex
{
    public class ChapterDataInfo
    {
        [JsonProperty("lrc")]
        public string ArticleLrc { get; set; }

        [JsonProperty("page")]
        public int ArticlePage { get; set; }

        [JsonProperty("title")]
        public string ChapterTitle { get; set; }

        [JsonProperty("mp3")]
        public string AudioPlayUrl { get; set; }

        [JsonProperty("playurl")]
        public string VideoPlayUrl { get; set; }

        [JsonProperty("download")]
        public string DownloadUrl { get; set; }

        /// <summary>
        /// With NullValueHandling.Ignore, a JSON null for this key is skipped on reading, so the
        /// int keeps its default of 0. The same holds for every other int marked this way below.
        /// </summary>
        [JsonProperty("ismp4srt", NullValueHandling = NullValueHandling.Ignore)]
        public int IsVideo { get; set; }

        [JsonProperty("type", NullValueHandling = NullValueHandling.Ignore)]
        public int Type { get; set; }

        [JsonProperty("switch", NullValueHandling = NullValueHandling.Ignore)]
        public int ChapterSwitch { get; set; }

        [JsonProperty("catid", NullValueHandling = NullValueHandling.Ignore)]
        public int ProgramId { get; set; }

        [JsonProperty("catname")]
        public string ProgramName { get; set; }

        [JsonProperty("lmpic")]
        public string ProgramImage { get; set; }

        [JsonProperty("ting", NullValueHandling = NullValueHandling.Ignore)]
        public int Ting { get; set; }

        [JsonProperty("commentcount")]
        public int CommentCount { get; set; }

        [JsonProperty("shareurl")]
        public string ShareUrl { get; set; }

        [JsonProperty("content")]
        public List<ChapterContentInfo> ContentList { get; set; }

        /// <summary>
        /// Typed as object, so Newtonsoft.Json leaves the "teach" value as a JToken (array, object
        /// or scalar), and callers must inspect or convert it themselves.
        /// </summary>
        [JsonProperty("teach")]
        public object ExplainList { get; set; }

        /// <summary>
        /// Has no JsonProperty attribute, so it is read and written under its own name
        /// "ResourceType". A payload without that key leaves it at 0.
        /// </summary>
        public int ResourceType { get; set; }
    }
}
