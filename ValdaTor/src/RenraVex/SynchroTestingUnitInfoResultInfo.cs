using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RenraVex
{
    /// <summary>
    /// 同步习题 - 动态单元返回数据
    /// </summary>
    public class SynchroTestingUnitDataInfo
    {
        /// <summary>
        /// 单元列表
        /// </summary>
        [JsonProperty(PropertyName = "unit_list", NullValueHandling = NullValueHandling.Ignore)]
        public List<SynchroTestingUnitItemInfo> UnitList { get; set; }
        
        /// <summary>
        /// 用户数量
        /// </summary>
        [JsonProperty(PropertyName = "user_cnt", NullValueHandling = NullValueHandling.Ignore)]
        public int UserCount { get; set; }
        
        /// <summary>
        /// 评论数量
        /// </summary>
        [JsonProperty(PropertyName = "comment_cnt", NullValueHandling = NullValueHandling.Ignore)]
        public int CommentCount { get; set; }
    }
    
    /// <summary>
    /// 同步习题 - 动态单元中的单元对象
    /// </summary>
    public class SynchroTestingUnitItemInfo
    {
        /// <summary>
        /// 顶级单元 ID
        /// </summary>
        [JsonProperty(PropertyName = "top_unit_id", NullValueHandling = NullValueHandling.Ignore)]
        public int TopId { get; set; }
        
        /// <summary>
        /// 顶级单元 名
        /// </summary>
        [JsonProperty(PropertyName = "title")]
        public string Title { get; set; }
    }
    
    /// <summary>
    /// 同步习题 - 动态单元详情返回数据
    /// </summary>
    public class SynchroTestingUnitDetailDataInfo
    {
        /// <summary>
        /// 顶级单元 ID
        /// </summary>
        [JsonProperty(PropertyName = "top_unit_id", NullValueHandling = NullValueHandling.Ignore)]
        public int TopId { get; set; }
        
        /// <summary>
        /// 顶级单元名称
        /// </summary>
        [JsonProperty(PropertyName = "top_unit_name")]
        public string TopName { get; set; }
        
        /// <summary>
        /// 关联视频节目ID
        /// </summary>
        [JsonProperty(PropertyName = "catid", NullValueHandling = NullValueHandling.Ignore)]
        public int VideoProgramId { get; set; }
        
        /// <summary>
        /// 关联视频节目的数量
        /// </summary>
        [JsonProperty(PropertyName = "sync_video_num", NullValueHandling = NullValueHandling.Ignore)]
        public int SyncVideoNum { get; set; }
        
        /// <summary>
        /// 关联视频节目的习题数
        /// </summary>
        [JsonProperty(PropertyName = "sync_exam_num", NullValueHandling = NullValueHandling.Ignore)]
        public int SyncExamNum { get; set; }
        
        /// <summary>
        /// 学习人数
        /// </summary>
        [JsonProperty(PropertyName = "people_count", NullValueHandling = NullValueHandling.Ignore)]
        public int PeopleCount { get; set; }
        
        /// <summary>
        /// 年级 注意这里如果为 []则反序列化会失败
        /// </summary>
        [JsonProperty(PropertyName = "grade")]
        public string Grade { get; set; }
        
        /// <summary>
        /// 练习信息列表
        /// </summary>
        [JsonProperty(PropertyName = "unit_list")]
        public List<SynchroTestingUnitDetailUnitInfo> DetailExamList { get; set; }
        
        /// <summary>
        /// 单元信息对象
        /// </summary>
        [JsonProperty(PropertyName = "video_info")]
        public SynchroTestingUnitDetailVideoInfo DetailVideoInfo { get; set; }
    }
    
    /// <summary>
    /// 同步习题 - 动态单元详情练习对象
    /// </summary>
    public class SynchroTestingUnitDetailUnitInfo
    {
        /// <summary>
        /// 单元 书籍 ID
        /// </summary>
        [JsonProperty(PropertyName = "book_id", NullValueHandling = NullValueHandling.Ignore)]
        public int BookId { get; set; }
        
        /// <summary>
        /// 顶级单元 ID
        /// </summary>
        [JsonProperty(PropertyName = "top_unit_id", NullValueHandling = NullValueHandling.Ignore)]
        public int TopId { get; set; }
        
        /// <summary>
        /// 二级单元 ID
        /// </summary>
        [JsonProperty(PropertyName = "two_unit_id", NullValueHandling = NullValueHandling.Ignore)]
        public int UnitDetailId { get; set; }
        
        /// <summary>
        /// 三级单元 ID
        /// </summary>
        [JsonProperty(PropertyName = "three_unit_id", NullValueHandling = NullValueHandling.Ignore)]
        public int UnitDetailExamId { get; set; }
        
        /// <summary>
        /// 三级单元 名称
        /// </summary>
        [JsonProperty(PropertyName = "three_unit_name")]
        public string UnitDetailExamName { get; set; }
        
        /// <summary>
        /// 三级单元 状态 0:未完成 1:已完成
        /// </summary>
        [JsonProperty(PropertyName = "status", NullValueHandling = NullValueHandling.Ignore)]
        public int Status { get; set; }
        
        /// <summary>
        /// 三级单元 分数
        /// </summary>
        [JsonProperty(PropertyName = "point", NullValueHandling = NullValueHandling.Ignore)]
        public int Score { get; set; }
        
        /// <summary>
        /// 老师
        /// </summary>
        [JsonProperty(PropertyName = "teacher")]
        public string Teacher { get; set; }
        
        /// <summary>
        /// 编辑
        /// </summary>
        [JsonProperty(PropertyName = "editor")]
        public string Editor { get; set; }
        
        /// <summary>
        /// 是否显示专辑按钮 0:不显示 1:显示
        /// </summary>
        [JsonProperty(PropertyName = "is_more", NullValueHandling = NullValueHandling.Ignore)]
        public int IsMore { get; set; }
        
        /// <summary>
        /// 是否是关联单元 0:不是 1:是
        /// </summary>
        [JsonProperty(PropertyName = "is_unit", NullValueHandling = NullValueHandling.Ignore)]
        public int IsUnit { get; set; }
    }
    
    /// <summary>
    /// 同步习题 - 动态单元详情视频节目对象
    /// </summary>
    public class SynchroTestingUnitDetailVideoInfo
    {
        /// <summary>
        /// 节目 ID
        /// </summary>
        [JsonProperty(PropertyName = "catid", NullValueHandling = NullValueHandling.Ignore)]
        public int ProgramId { get; set; }
        
        /// <summary>
        /// 节目 名称
        /// </summary>
        [JsonProperty(PropertyName = "title")]
        public string Title { get; set; }
        
        /// <summary>
        /// 节目类型 5:视频 0:听力
        /// </summary>
        [JsonProperty(PropertyName = "type", NullValueHandling = NullValueHandling.Ignore)]
        public int Type { get; set; }
        
        /// <summary>
        /// PlayCost, Price and Num have no XML docs of their own. The same "playcost" and "price"
        /// keys appear on SyncLessonItemInfo, where they are described as a play cost and a price
        /// counted in keys. Like the other int fields here, they use NullValueHandling.Ignore: a
        /// JSON null is skipped and leaves the property at 0 instead of failing, because an int
        /// cannot hold null. Code that reads these values therefore cannot tell an explicit null
        /// from a real 0. For example, a free program and a reply with "playcost": null both give
        /// PlayCost == 0.
        /// </summary>
        [JsonProperty(PropertyName = "playcost", NullValueHandling = NullValueHandling.Ignore)]
        public int PlayCost { get; set; }
        
        /// <summary>
        /// Price reads "price" into an int. A whole-number string such as "5" converts to 5, but a
        /// decimal string such as "5.5" cannot convert to int and fails deserialization of the
        /// whole SynchroTestingUnitDetailDataInfo reply. Null, as above, leaves the value at 0.
        /// </summary>
        [JsonProperty(PropertyName = "price", NullValueHandling = NullValueHandling.Ignore)]
        public int Price { get; set; }
        
        /// <summary>
        /// Num is an int here, while the "num" key on SyncLessonItemInfo is a string described as a
        /// progress text like "x / x". If this reply ever sends that form, for example "3 / 10", it
        /// cannot convert to int and the whole reply fails to deserialize. Changing the type to
        /// string would change every reader of Num.
        /// </summary>
        [JsonProperty(PropertyName = "num", NullValueHandling = NullValueHandling.Ignore)]
        public int Num { get; set; }
        
        /// <summary>
        /// 观看人数
        /// </summary>
        [JsonProperty(PropertyName = "hits", NullValueHandling = NullValueHandling.Ignore)]
        public int Hits { get; set; }
        
        /// <summary>
        /// 是否和书籍关联 1:关联 0:未关联
        /// </summary>
        [JsonProperty(PropertyName = "is_book", NullValueHandling = NullValueHandling.Ignore)]
        public int IsBook { get; set; }
        
        /// <summary>
        /// 关联书籍 ID
        /// </summary>
        [JsonProperty(PropertyName = "book_id", NullValueHandling = NullValueHandling.Ignore)]
        public int BookId { get; set; }
        
        /// <summary>
        /// 置顶单元 ID
        /// </summary>
        [JsonProperty(PropertyName = "top_unit_id", NullValueHandling = NullValueHandling.Ignore)]
        public int TopId { get; set; }
        
        /// <summary>
        /// 盒子报名时相应保存到父分类中相应的类型
        /// </summary>
        [JsonProperty(PropertyName = "dir_type", NullValueHandling = NullValueHandling.Ignore)]
        public int DirType { get; set; }
    }
}
