/*
 * Maps one course item's JSON onto properties through Json.NET. It carries the title, audio and
 * video links, category id, name and image, teacher and share link. The "content" array becomes a
 * list of BoutiqueCourseContentSentenceInfo objects.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace RenraVex
{
    public class BoutiqueCourseContentInfo
    {
        [JsonProperty("title")]
        public string Title { get; set; }
        [JsonProperty("mp3")]
        public string AudioUrl { get; set; }
        [JsonProperty("playurl")]
        public string VideoUrl { get; set; }
        /// <summary>
        /// The int fields marked NullValueHandling.Ignore skip a JSON null when read and keep 0, so
        /// a null page, type, switch, catid or ting does not stop deserialization.
        /// </summary>
        [JsonProperty("page", NullValueHandling = NullValueHandling.Ignore)]
        public int Page { get; set; }
        [JsonProperty("type", NullValueHandling = NullValueHandling.Ignore)]
        public int Type { get; set; }
        [JsonProperty("switch", NullValueHandling = NullValueHandling.Ignore)]
        public int Switch { get; set; }
        [JsonProperty("catid", NullValueHandling = NullValueHandling.Ignore)]
        public int CatId { get; set; }
        [JsonProperty("catname")]
        public string CatName { get; set; }
        [JsonProperty("lmpic")]
        public string CatImage { get; set; }
        [JsonProperty("ting", NullValueHandling = NullValueHandling.Ignore)]
        public int Ting { get; set; }
        [JsonProperty("shareurl")]
        public string ShareUrl { get; set; }
        [JsonProperty("teach")]
        public string Teacher { get; set; }
        [JsonProperty("content")]
        public List<BoutiqueCourseContentSentenceInfo> SentenceList { get; set; }
    }
}
