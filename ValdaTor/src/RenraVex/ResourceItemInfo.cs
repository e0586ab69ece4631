/*
 * Holds one resource item as Json.NET maps it from the server's lowercase keys: identity, titles,
 * thumbnails, download and play URLs, costs, audio metadata, share link and category. Numeric
 * properties marked NullValueHandling.Ignore keep their default 0 when the JSON carries null,
 * instead of failing. An absent key likewise leaves 0 or null, so a 0 here cannot be told apart
 * from a missing value.
 */
using Newtonsoft.Json;

namespace RenraVex
{
    /// <summary>
    /// The item carries an audio thumbnail and a video thumbnail, plus separate download and play
    /// URLs. Each is a raw string that is neither validated nor parsed.
    /// </summary>
    public class ResourceItemInfo
    {
        /// <summary>
        /// 文章ID
        /// </summary>
        [JsonProperty("id",NullValueHandling = NullValueHandling.Ignore)]
        public int ArticleId { set; get; }

        /// <summary>
        /// news_id is a second integer identifier kept apart from id. Both read 0 when the key is
        /// null or absent.
        /// </summary>
        [JsonProperty("news_id",NullValueHandling = NullValueHandling.Ignore)]
        public int ArticleNewsId { set; get; }
       /// <summary>
       /// 文章标题
       /// </summary>
        [JsonProperty("title")]
        public string ArticleTitle { set; get; }
        /// <summary>
        /// 音频缩略图
        /// </summary>
        [JsonProperty("thumb")]
        public string ArticleImg { set; get; }
        /// <summary>
        /// 视频缩略图
        /// </summary>
        [JsonProperty("videothumb")]
        public string ArticleVideoImg { set; get; }

        /// <summary>
        /// 音频下载Url
        /// </summary>
        [JsonProperty("download")]
        public string DownloadUrl {set;get;}
        /// <summary>
        /// 音频播放Url
        /// </summary>
        [JsonProperty("playurl")]
        public string PlayUrl { set; get; }
        /// <summary>
        /// lrc is a plain string, and islrc below is an integer flag read on its own. Nothing in
        /// the code ties the two together.
        /// </summary>
        [JsonProperty("lrc")]
        public string ArticleLrc { set; get; }
        [JsonProperty("islrc", NullValueHandling = NullValueHandling.Ignore)]
        public int ArticleIsLrc { set; get; }
        [JsonProperty("type", NullValueHandling = NullValueHandling.Ignore)]
        public int ArticleType { set; get; }
        [JsonProperty("switch", NullValueHandling = NullValueHandling.Ignore)]
        public int ArticleSwitch { set; get; }
        /// <summary>
        /// updatetime stays a raw string with no date parsing, so any date handling falls to the
        /// caller.
        /// </summary>
        [JsonProperty("updatetime")]
        public string UpDatetime { set; get; }

        [JsonProperty("hits", NullValueHandling = NullValueHandling.Ignore)]
        public int Hits { set; get; }
        [JsonProperty("rank", NullValueHandling = NullValueHandling.Ignore)]
        public int Rank { set; get; }
        /// <summary>
        /// The JSON key playcost lands in PlayScore and downloadcost lands in DownloadScore. Search
        /// by the JSON key when tracing a server field.
        /// </summary>
        [JsonProperty("playcost", NullValueHandling = NullValueHandling.Ignore)]
        public int PlayScore { set; get; }
        /// <summary>
        /// 下载分成
        /// </summary>
        [JsonProperty("downloadcost", NullValueHandling = NullValueHandling.Ignore)]
        public int DownloadScore { set; get; }
        /// <summary>
        /// 是否开启逐句跟读
        /// </summary>
        [JsonProperty("ismp4srt", NullValueHandling = NullValueHandling.Ignore)]
        public int IsMP4 { set; get; }
        /// <summary>
        /// 是否免费：0否；1是
        /// </summary>
        [JsonProperty("is_free", NullValueHandling = NullValueHandling.Ignore)]
        public int IsFree { set; get; }
        /// <summary>
        /// 文章价格
        /// </summary>
        [JsonProperty("total", NullValueHandling = NullValueHandling.Ignore)]
        public double TotalCost { set; get; }

        /// <summary>
        /// mp3size is a double, while mp3byte and mp3len below stay strings, so using the latter
        /// two as numbers needs parsing.
        /// </summary>
        [JsonProperty("mp3size", NullValueHandling = NullValueHandling.Ignore)]
        public double AudioSize { set; get; }
        [JsonProperty("mp3byte")]
        public string AudioBytes { set; get; }
        [JsonProperty("mp3len")]
        public string AudioLen { set; get; }
        [JsonProperty("shareurl")]
        public string ShareUrl { set; get; }
        /// <summary>
        /// 栏目ID
        /// </summary>
        [JsonProperty("catid", NullValueHandling = NullValueHandling.Ignore)]
        public int CatId { set; get; }
        /// <summary>
        /// 栏目名称
        /// </summary>
        [JsonProperty("catname")]
        public string CatName { set; get; }
        /// <summary>
        /// 栏目图片
        /// </summary>
        [JsonProperty("lmpic")]
        public string CatImage { set; get; }
        /// <summary>
        /// 是否是课程：0否；1是
        /// </summary>
        [JsonProperty("dir_type", NullValueHandling = NullValueHandling.Ignore)]
        public int DirType { set; get; }
    }
}
