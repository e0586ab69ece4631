/*
 * Holds the detail of one course as Json.NET reads it: prices and counts, category names, media
 * support flags, thumbnails and intro, a layout type, and two content lists, one single-column and
 * one double-column. Integer fields marked NullValueHandling.Ignore keep 0 on a JSON null. Strings
 * and lists become null when their key is absent.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RenraVex
{
    /// <summary>
    /// ContentList and DoubleContentList are filled separately from list and doubleList. Nothing in
    /// this class checks either against Type, so either one may be null whatever Type says.
    /// </summary>
    public class SyncLessonDetailDataInfo
    {
        /// <summary>
        /// 课程价格
        /// </summary>
        [JsonProperty("price", NullValueHandling = NullValueHandling.Ignore)]
        public int Price { set; get; }
        /// <summary>
        /// 课程播放价格
        /// </summary>
        [JsonProperty("playcost", NullValueHandling = NullValueHandling.Ignore)]
        public int PlayCost { set; get; }
        /// <summary>
        /// 课程包含资源数量
        /// </summary>
        [JsonProperty("total", NullValueHandling = NullValueHandling.Ignore)]
        public int Total { set; get; }
        /// <summary>
        /// 栏目
        /// </summary>
        [JsonProperty("lmname")]
        public string LmName { set; get; }
        /// <summary>
        /// channel fills CatName, separately from lmname above, so two category labels can be
        /// present at once.
        /// </summary>
        [JsonProperty("channel")]
        public string CatName { set; get; }
        /// <summary>
        /// rowcount is an integer separate from total and num. Each is read on its own, and none is
        /// derived from the content lists.
        /// </summary>
        [JsonProperty("rowcount",NullValueHandling = NullValueHandling.Ignore)]
        public int RowCount { set; get; }
        /// <summary>
        /// 是否支持视频播放
        /// </summary>
        [JsonProperty("video", NullValueHandling = NullValueHandling.Ignore)]
        public int Video { set; get; }
        /// <summary>
        /// 是否支持音频播放
        /// </summary>
        [JsonProperty("ting", NullValueHandling = NullValueHandling.Ignore)]
        public int Ting { set; get; }
        /// <summary>
        /// 是否课本朗读：0否；1是
        /// </summary>
        [JsonProperty("is_book", NullValueHandling = NullValueHandling.Ignore)]
        public int IsBook { set; get; }
        /// <summary>
        /// is_finish is an integer flag that reads 0 when null or missing.
        /// </summary>
        [JsonProperty("is_finish", NullValueHandling = NullValueHandling.Ignore)]
        public int IsFinish { set; get; }
        [JsonProperty("url")]
        public string Url { set; get; }
        [JsonProperty("rank",NullValueHandling = NullValueHandling.Ignore)]
        public int Rank { set; get; }
        /// <summary>
        /// 课程缩略图
        /// </summary>
        [JsonProperty("lmpic")]
        public string Lmpic { set; get; }
        /// <summary>
        /// pic_description stays untyped. Json.NET fills the list with JToken objects for nested
        /// JSON objects or arrays and with plain values for primitives, so readers must cast each
        /// element.
        /// </summary>
        [JsonProperty("pic_description")]
        public IList<object> PicDescription { set; get; }
        /// <summary>
        /// thumb_big is a plain string next to lmpic and videothumb, and none of the image fields
        /// is validated.
        /// </summary>
        [JsonProperty("thumb_big")]
        public string ThumbBig { set; get; }
        /// <summary>
        /// 视频图
        /// </summary>
        [JsonProperty("videothumb")]
        public string Videothumb { set; get; }
        /// <summary>
        /// 课程简介
        /// </summary>
        [JsonProperty("intro")]
        public string Intro { set; get; }
        /// <summary>
        /// 关注数
        /// </summary>
        [JsonProperty("guanzhu", NullValueHandling = NullValueHandling.Ignore)]
        public int GuanZhu { set; get; }
        /// <summary>
        /// 课程总数
        /// </summary>
        [JsonProperty("num", NullValueHandling = NullValueHandling.Ignore)]
        public int Num { set; get; }
        /// <summary>
        /// 课程访问量
        /// </summary>
        [JsonProperty("hits", NullValueHandling = NullValueHandling.Ignore)]
        public int Hits { set; get; }
        /// <summary>
        /// dir_type is read as an integer here, under the same key that ResourceItemInfo uses.
        /// </summary>
        [JsonProperty("dir_type", NullValueHandling = NullValueHandling.Ignore)]
        public int DirType { set; get; }
        /// <summary>
        /// 课目的类型：0讲题课（双列结构）；1讲题课（单列结构）；2同步课（双列结构）；3同步课（单列结构）；4练习课程（单列结构）
        /// </summary>
        [JsonProperty("type", NullValueHandling = NullValueHandling.Ignore)]
        public int Type { set; get; }
        [JsonProperty("catid", NullValueHandling = NullValueHandling.Ignore)]
        public int CatId { set; get; }
        /// <summary>
        /// exam_type, cat_sign and is_picture are integer flags that default to 0 on null.
        /// </summary>
        [JsonProperty("exam_type", NullValueHandling = NullValueHandling.Ignore)]
        public int ExamType { set; get; }
        [JsonProperty("cat_sign", NullValueHandling = NullValueHandling.Ignore)]
        public int CatSign { set; get; }
        [JsonProperty("is_picture", NullValueHandling = NullValueHandling.Ignore)]
        public int IsPicture { set; get; }
        /// <summary>
        /// 课程内容列表(单列)
        /// </summary>
        [JsonProperty("list")]
        public List<CourseContentItemInfo> ContentList { set; get; }
        /// <summary>
        /// 课程内容列表(双列)
        /// </summary>
        [JsonProperty("doubleList")]
        public List<CourseContentDataInfo> DoubleContentList { set; get; }
        /// <summary>
        /// 课程下载价格
        /// </summary>
        [JsonProperty("downloadcost", NullValueHandling = NullValueHandling.Ignore)]
        public int DownloadCost {set;get;}
        /// <summary>
        /// 分享量
        /// </summary>
        [JsonProperty("share_flag", NullValueHandling = NullValueHandling.Ignore)]
        public int ShareFlag { set; get; }
    }
}
