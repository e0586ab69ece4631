using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RenraVex
{
    /// <summary>
    /// One entry of the "kind_list" array in SyncLessonDataInfo, shown as a category next to the
    /// lesson list from "menu_list". Each lesson in that list also carries a kind_id and kind_name,
    /// so KindId is the field the two lists share. Id, KindId and TopKindId are separate keys, so a
    /// lookup must use the same one on both sides. Every int here ignores JSON null, which leaves
    /// it at 0. Select is an int flag rather than a bool, so a reply with "select": true would fail
    /// to convert. When "select" is null or missing, Select stays 0, which reads the same as not
    /// selected. Length is likewise 0 when absent, so a 0 cannot be told apart from a missing
    /// count. KindName has no null handling. It is a string and can simply stay null, so callers
    /// that show it should be ready for null.
    /// </summary>
    public class SyncLessonKindItemInfo
    {
        /// <summary>
        /// 类型 ID
        /// </summary>
        [JsonProperty(PropertyName = "id", NullValueHandling = NullValueHandling.Ignore)]
        public int Id { get; set; }

        /// <summary>
        /// 类型 KIND ID
        /// </summary>
        [JsonProperty(PropertyName = "kind_id", NullValueHandling = NullValueHandling.Ignore)]
        public int KindId { get; set; }

        /// <summary>
        /// 顶级类型 ID
        /// </summary>
        [JsonProperty(PropertyName = "top_kind_id", NullValueHandling = NullValueHandling.Ignore)]
        public int TopKindId { get; set; }

        /// <summary>
        /// 类型名称
        /// </summary>
        [JsonProperty(PropertyName = "kind_name")]
        public string KindName { get; set; }
        
        /// <summary>
        /// 是否选中
        /// </summary>
        [JsonProperty(PropertyName = "select", NullValueHandling = NullValueHandling.Ignore)]
        public int Select { get; set; }

        /// <summary>
        /// 结果数量
        /// </summary>
        [JsonProperty(PropertyName = "length", NullValueHandling = NullValueHandling.Ignore)]
        public int Length { get; set; }
    }

    /// <summary>
    /// 同步课程 - 返回结果数据
    /// </summary>
    public class SyncLessonDataInfo
    {
        /// <summary>
        /// 类型集合
        /// </summary>
        [JsonProperty(PropertyName = "kind_list")]
        public IList<SyncLessonKindItemInfo> SyncLessonKindList { get; set; }

        /// <summary>
        /// 同步课程列表
        /// </summary>
        [JsonProperty(PropertyName = "menu_list")]
        public IList<SyncLessonItemInfo> SyncLessonList { get; set; }
    }

    /// <summary>
    /// 同步课程 - 课程对象
    /// </summary>
    public class SyncLessonItemInfo
    {
        /// <summary>
        /// 是否是课程 1:关联单元的视频课程 0:与教材无关的视频课
        /// </summary>
        [JsonProperty(PropertyName = "is_book", NullValueHandling = NullValueHandling.Ignore)]
        public int IsBook { get; set; }
        
        /// <summary>
        /// 排序
        /// </summary>
        [JsonProperty(PropertyName = "rank", NullValueHandling = NullValueHandling.Ignore)]
        public int Rank { get; set; }
        
        /// <summary>
        /// 节目 ID
        /// </summary>
        [JsonProperty(PropertyName = "catid", NullValueHandling = NullValueHandling.Ignore)]
        public int CatId { get; set; }
        
        /// <summary>
        /// 节目名称
        /// </summary>
        [JsonProperty(PropertyName = "catname")]
        public string CatName { get; set; }

        /// <summary>
        /// 播放钥匙
        /// </summary>
        [JsonProperty(PropertyName = "playcost", NullValueHandling = NullValueHandling.Ignore)]
        public int PlayCost { get; set; }

        /// <summary>
        /// 价格 钥匙
        /// </summary>
        [JsonProperty(PropertyName = "price", NullValueHandling = NullValueHandling.Ignore)]
        public int Price { get; set; }

        /// <summary>
        /// 是否报名 > 0 已报名
        /// </summary>
        [JsonProperty(PropertyName = "guanzhu", NullValueHandling = NullValueHandling.Ignore)]
        public int Guanzhu { get; set; }

        /// <summary>
        /// 海报图片 35x35
        /// </summary>
        [JsonProperty(PropertyName = "lmpic")]
        public string Lmpic { get; set; }
        
        /// <summary>
        /// 予于番剧, 作为 banner 展示
        /// </summary>
        [JsonProperty(PropertyName = "thumb_big")]
        public string ThumbBig { get; set; }

        /// <summary>
        /// 视频数量
        /// </summary>
        [JsonProperty(PropertyName = "linkcount", NullValueHandling = NullValueHandling.Ignore)]
        public int LinkCount { get; set; }

        /// <summary>
        /// 视频缩略图
        /// </summary>
        [JsonProperty(PropertyName = "videothumb")]
        public string Videothumb { get; set; }

        /// <summary>
        /// 已上 x 课 x / x
        /// </summary>
        [JsonProperty(PropertyName = "num")]
        public string Num { get; set; }

        /// <summary>
        /// 日期更新时间
        /// </summary>
        [JsonProperty(PropertyName = "updatetime")]
        public string UpdateTime { get; set; }
        
        /// <summary>
        /// 日期时间戳
        /// </summary>
        [JsonProperty(PropertyName = "timestamp", NullValueHandling = NullValueHandling.Ignore)]
        public long Timestamp { get; set; }
        
        /// <summary>
        /// 听
        /// </summary>
        [JsonProperty(PropertyName = "ting", NullValueHandling = NullValueHandling.Ignore)]
        public int Ting { get; set; }

        /// <summary>
        /// 文章名称
        /// </summary>
        [JsonProperty(PropertyName = "article_title")]
        public string ArticleTitle { get; set; }
        
        /// <summary>
        /// 类型
        /// </summary>
        [JsonProperty(PropertyName = "type", NullValueHandling = NullValueHandling.Ignore)]
        public int Type { get; set; }
        
        /// <summary>
        /// 盒子报名时相应保存到父分类中相应的类型
        /// </summary>
        [JsonProperty(PropertyName = "dir_type", NullValueHandling = NullValueHandling.Ignore)]
        public int DirType { get; set; }
        
        /// <summary>
        /// 类别 ID
        /// </summary>
        [JsonProperty(PropertyName = "kind_id", NullValueHandling = NullValueHandling.Ignore)]
        public int KindId { get; set; }
        
        /// <summary>
        /// 类别名称
        /// </summary>
        [JsonProperty(PropertyName = "kind_name")]
        public string KindName { get; set; }
        
        /// <summary>
        /// 是否完成
        /// </summary>
        [JsonProperty(PropertyName = "is_finish", NullValueHandling = NullValueHandling.Ignore)]
        public int IsFinish { get; set; }

        /// <summary>
        /// 是否有习题 0:无 1:有
        /// </summary>
        [JsonProperty(PropertyName = "exam_type", NullValueHandling = NullValueHandling.Ignore)]
        public int IsExam { get; set; }

    }
}
