/*
 * Describes one course content entry from a category list: ids, a free flag, thumbnail and title,
 * download and play URLs, counts, costs, type and switch ints, update time, hits, MP3 size fields,
 * share URL, duration text, category and average point. Every int field ignores JSON nulls and
 * defaults to 0, while absent string fields simply stay null.
 */
using Newtonsoft.Json;

namespace RenraVex
{
    public class CourseContentItemInfo
    {
        [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
        public int Id { get; set; }

        [JsonProperty("news_id", NullValueHandling = NullValueHandling.Ignore)]
        public int NewsId { get; set; }

        [JsonProperty("is_free", NullValueHandling = NullValueHandling.Ignore)]
        public int IsFree { get; set; }

        [JsonProperty("thumb")]
        public string Thumb { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("one_cate", NullValueHandling = NullValueHandling.Ignore)]
        public int OneCate { get; set; }

        /// <summary>
        /// Download, PlayUrl and MiNiPlayUrl are kept as raw strings. Nothing here checks or builds
        /// the URLs.
        /// </summary>
        [JsonProperty("download")]
        public string Download { get; set; }

        [JsonProperty("playurl")]
        public string PlayUrl { get; set; }

        [JsonProperty("mini_playurl")]
        public string MiNiPlayUrl { get; set; }

        [JsonProperty("total", NullValueHandling = NullValueHandling.Ignore)]
        public int Total { get; set; }

        [JsonProperty("playcost", NullValueHandling = NullValueHandling.Ignore)]
        public int PlayCost { get; set; }

        [JsonProperty("downloadcost", NullValueHandling = NullValueHandling.Ignore)]
        public int DownloadCost { get; set; }

        [JsonProperty("type", NullValueHandling = NullValueHandling.Ignore)]
        public int Type { get; set; }

        [JsonProperty("switch", NullValueHandling = NullValueHandling.Ignore)]
        public int Switch { get; set; }

        /// <summary>
        /// The update time is kept as a string and not parsed into a date, so its format is
        /// whatever the JSON sends.
        /// </summary>
        [JsonProperty("updatetime")]
        public string UpdateTime { get; set; }

        [JsonProperty("hits", NullValueHandling = NullValueHandling.Ignore)]
        public int Hits { get; set; }

        /// <summary>
        /// Mp3Size is an int while "mp3byte" below is kept as a string. The two are not reconciled
        /// here.
        /// </summary>
        [JsonProperty("mp3size", NullValueHandling = NullValueHandling.Ignore)]
        public int Mp3Size { get; set; }

        [JsonProperty("mp3byte")]
        public string Mp3Byte { get; set; }

        [JsonProperty("shareurl")]
        public string ShareUrl { get; set; }

        /// <summary>
        /// "mp3len" maps to DurationText as a string, so any arithmetic on the length must parse it
        /// first.
        /// </summary>
        [JsonProperty("mp3len")]
        public string DurationText { get; set; }

        [JsonProperty("catid", NullValueHandling = NullValueHandling.Ignore)]
        public int CatId { get; set; }

        [JsonProperty("catname")]
        public string CatName { get; set; }

        [JsonProperty("avg_point", NullValueHandling = NullValueHandling.Ignore)]
        public int AvgPoint { get; set; }

        [JsonProperty("news_sign", NullValueHandling = NullValueHandling.Ignore)]
        public int NewsSign { get; set; }
    }
}
