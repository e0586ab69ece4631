/*
 * Describes one media program and its list of resource items. Newtonsoft.Json maps each property
 * to the lowercase key in its attribute. Several yes/no style values, such as video, is_picture
 * and book, are kept as raw strings rather than parsed to bool or int. Counts and prices use
 * numeric types. Every numeric property carries NullValueHandling.Ignore. On deserialization, a
 * JSON null for that key is skipped, so the property keeps its default of 0 instead of failing to
 * convert null into a non-nullable number. ArticleList is left null when the list key is absent.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace RenraVex
{
    /// <summary>
    /// 媒体资源节目信息
    /// </summary>
    public class ResourceDataInfo
    {
        // 节目标题
        [JsonProperty("channel")]
        public string ProgramTitle { set; get; }

        // 分类名称
        [JsonProperty("lmname")]
        public string ProgramCategoryName { set; get; }

        // 是否是视频类型
        [JsonProperty("video")]
        public string IsVideoProgram { set; get; }

        // 图片列表
        [JsonProperty("is_picture")]
        public string IsPicture { set; get; }

        // 听力数量
        [JsonProperty("ting", NullValueHandling = NullValueHandling.Ignore)]
        public int Ting { set; get; }

        // 是否是电子书
        [JsonProperty("book")]
        public string IsBank { set; get; }

        // 排行榜标识
        [JsonProperty("rank", NullValueHandling = NullValueHandling.Ignore)]
        public int Rank { set; get; }

        // 分享地址
        [JsonProperty("url")]
        public string ProgramShareHost { set; get; }

        // 图片Url
        [JsonProperty("lmpic")]
        public string ProgramImgUrl { set; get; }

        // 视频预览图片链接
        [JsonProperty("videothumb")]
        public string VideoThumbUrl { set; get; }

        // 节目描述
        [JsonProperty("intro")]
        public string ProgramDesc { set; get; }

        // 点赞次数
        [JsonProperty("guanzhu", NullValueHandling = NullValueHandling.Ignore)]
        public int SubscribeNum { set; get; }

        // 音频数目
        [JsonProperty("num", NullValueHandling = NullValueHandling.Ignore)]
        public int ArticleNum { set; get; }

        // 音频总数
        [JsonProperty("total", NullValueHandling = NullValueHandling.Ignore)]
        public int ArticleTotalNum { set; get; }

        /// <summary>
        /// Read from the hits key as a double rather than an int, so fractional values such as 12.5
        /// deserialize instead of failing int conversion. A null hits value leaves 0.0.
        /// </summary>
        [JsonProperty("hits", NullValueHandling = NullValueHandling.Ignore)]
        public double Hits { set; get; }

        // 行数
        [JsonProperty("rowcount", NullValueHandling = NullValueHandling.Ignore)]
        public int RowCount { set; get; }

        // 现金价格
        [JsonProperty("price", NullValueHandling = NullValueHandling.Ignore)]
        public double ProgramPrice { set; get; }

        // 积分价格
        [JsonProperty("playcost", NullValueHandling = NullValueHandling.Ignore)]
        public double ProgramScorePrice { set; get; }

        // 节目资源子列表
        [JsonProperty("list")]
        public List<ResourceItemInfo> ArticleList { set; get; }

        // 开始级别
        [JsonProperty("start_level", NullValueHandling = NullValueHandling.Ignore)]
        public int StartLevel { set; get; }

        // 完成次数
        [JsonProperty("peoplecount", NullValueHandling = NullValueHandling.Ignore)]
        public int FinishPeopleCount { set; get; }

        // 需要的学分
        [JsonProperty("credit", NullValueHandling = NullValueHandling.Ignore)]
        public int Credits { set; get; }
    }
}
