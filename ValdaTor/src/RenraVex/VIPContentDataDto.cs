using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RenraVex
{
    /// <summary>
    /// 会员介绍内容
    /// </summary>
    public class VIPContentInfo
    {
        /// <summary>
        /// 类型1为图片内容
        /// </summary>
        [JsonProperty(PropertyName = "type", NullValueHandling = NullValueHandling.Ignore)]
        public int Type { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        [JsonProperty(PropertyName = "title")]
        public string Title { get; set; }

        /// <summary>
        /// 副标题
        /// </summary>
        [JsonProperty(PropertyName = "subtitle")]
        public string SubTitle { get; set; }

        /// <summary>
        /// 介绍描述
        /// </summary>
        [JsonProperty(PropertyName = "des")]
        public string Description { get; set; }

        /// <summary>
        /// 动作按钮的标题
        /// </summary>
        [JsonProperty(PropertyName = "but_title")]
        public string LinkTitle { get; set; }

        /// <summary>
        /// 动作按钮链接的URL
        /// </summary>
        [JsonProperty(PropertyName = "but_url")]
        public string LinkUrl { get; set; }

        /// <summary>
        /// 体验内容列表
        /// </summary>
        [JsonProperty(PropertyName = "list")]
        public List<VIPContentItemInfo> ContentList { get; set; }

        /// <summary>
        /// 显示在底部的文字
        /// </summary>
        [JsonIgnore]
        public string Note { get; set; }

    }

    /// <summary>
    /// 会员介绍内容项
    /// </summary>
    public class VIPContentItemInfo
    {
        /// <summary>
        /// 内容项标题
        /// </summary>
        [JsonProperty(PropertyName = "title")]
        public string Title { get; set; }

        /// <summary>
        /// 内容项描述
        /// </summary>
        [JsonProperty(PropertyName = "subtitle")]
        public string SubTitle { get; set; }

        /// <summary>
        /// 内容项ICON
        /// </summary>
        [JsonProperty(PropertyName = "icon")]
        public string Icon { get; set; }

        /// <summary>
        /// 目录ID
        /// </summary>
        [JsonProperty(PropertyName = "catid", NullValueHandling = NullValueHandling.Ignore)]
        public int CatId { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        [JsonProperty(PropertyName = "type", NullValueHandling = NullValueHandling.Ignore)]
        public int Type { get; set; }

        /// <summary>
        /// 词典类型
        /// </summary>
        [JsonProperty(PropertyName = "dir_type", NullValueHandling = NullValueHandling.Ignore)]
        public int DirType { get; set; }

        /// <summary>
        /// 考试类型
        /// </summary>
        [JsonProperty(PropertyName = "exam_type", NullValueHandling = NullValueHandling.Ignore)]
        public int ExamType { get; set; }

        /// <summary>
        /// 科目类型
        /// </summary>
        [JsonProperty(PropertyName = "subject_type", NullValueHandling = NullValueHandling.Ignore)]
        public int SubjectType { get; set; }

        /// <summary>
        /// 教材类型
        /// </summary>
        [JsonProperty(PropertyName = "is_book", NullValueHandling = NullValueHandling.Ignore)]
        public int IsBook { get; set; }
    }

    /// <summary>
    /// 课堂类型
    /// </summary>
    public class StudyLevelInfo
    {
        /// <summary>
        /// 课堂ID
        /// </summary>
        [JsonProperty(PropertyName = "level", NullValueHandling = NullValueHandling.Ignore)]
        public int LevelId { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        [JsonProperty(PropertyName = "name")]
        public string LevelName { get; set; }
    }

    /// <summary>
    /// 课堂数据类型
    /// </summary>
    public class StudyLevelDataInfo
    {
        /// <summary>
        /// 用户等级动作
        /// </summary>
        [JsonProperty(PropertyName = "user_level")]
        public StudyLevelInfo UserLevelInfo { get; set; }

        /// <summary>
        /// 用户等级列表
        /// </summary>
        [JsonProperty(PropertyName = "level_list")]
        public List<StudyLevelInfo> LevelList { get; set; }
    }
}
