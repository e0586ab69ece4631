using System.Collections.Generic;
using Newtonsoft.Json;

namespace RenraVex
{
    /// <summary>
    /// 单词闯关 - 闯关信息返回数据
    /// </summary>
    public class WordLevelDataInfo
    {
        /// <summary>
        /// 课程名称
        /// </summary>
        [JsonProperty(PropertyName = "course_name")]
        public string CourseName { get; set; }
        
        /// <summary>
        /// 出版社名称
        /// </summary>
        [JsonProperty(PropertyName = "press_name")]
        public string PressName { get; set; }
        
        /// <summary>
        /// 我的星数量
        /// </summary>
        [JsonProperty(PropertyName = "flowers_count", NullValueHandling = NullValueHandling.Ignore)]
        public int MyFlowerNum { get; set; }
        
        /// <summary>
        /// 总星数量
        /// </summary>
        [JsonProperty(PropertyName = "book_flowers", NullValueHandling = NullValueHandling.Ignore)]
        public int TotalFlowerNum { get; set; }

        /// <summary>
        /// 书单元列表
        /// </summary>
        [JsonProperty(PropertyName = "unit_list")]
        public List<WordLevelUnitInfo> UnitList { get; set; }

        /// <summary>
        /// 已通关数量
        /// </summary>
        [JsonProperty(PropertyName = "pass_part", NullValueHandling = NullValueHandling.Ignore)]
        public int PassLevelNum { get; set; }

        /// <summary>
        /// 关卡信息列表
        /// </summary>
        [JsonProperty(PropertyName = "part_info")]
        public List<WordLevelInfo> LevelInfoList { get; set; }
    }

    /// <summary>
    /// 单词闯关 - 闯关信息 - 闯关对象
    /// </summary>
    public class WordLevelInfo
    {
        /// <summary>
        /// 闯关 ID
        /// </summary>
        [JsonProperty(PropertyName = "partid", NullValueHandling = NullValueHandling.Ignore)]
        public int LevelId { get; set; }

        /// <summary>
        /// 闯关类型 1 2 3 4 闯关(配对连线) 5 听写
        /// </summary>
        [JsonProperty(PropertyName = "type", NullValueHandling = NullValueHandling.Ignore)]
        public int LevelType { get; set; }

        /// <summary>
        /// 段 ID
        /// </summary>
        [JsonProperty(PropertyName = "sectionid", NullValueHandling = NullValueHandling.Ignore)]
        public int SectionId { get; set; }

        /// <summary>
        /// 段 名称
        /// </summary>
        [JsonProperty(PropertyName = "section_name")]
        public string SectionName { get; set; }

        /// <summary>
        /// 当前关卡获取的星数量
        /// </summary>
        [JsonProperty(PropertyName = "flowers", NullValueHandling = NullValueHandling.Ignore)]
        public int FlowerNum { get; set; }

        /// <summary>
        /// 无效 目前没有引导闯关，返回空/0，默认不需要引导
        /// </summary>
        [JsonProperty(PropertyName = "guide_id", NullValueHandling = NullValueHandling.Ignore)]
        public int GuideId { get; set; }
        
        /// <summary>
        /// 无效 目前没有引导闯关，返回空/0，默认不需要引导
        /// </summary>
        [JsonProperty(PropertyName = "guide_top_id", NullValueHandling = NullValueHandling.Ignore)]
        public int GuideTopId { get; set; }
    }

    /// <summary>
    /// 单词闯关 - 闯关信息 - 单元对象
    /// </summary>
    public class WordLevelUnitInfo
    {
        /// <summary>
        /// 书 ID
        /// </summary>
        [JsonProperty(PropertyName = "bookid", NullValueHandling = NullValueHandling.Ignore)]
        public int BookId { get; set; }

        /// <summary>
        /// 单元 ID
        /// </summary>
        [JsonProperty(PropertyName = "unitid", NullValueHandling = NullValueHandling.Ignore)]
        public int UnitId { get; set; }

        /// <summary>
        /// 单元 名称
        /// </summary>
        [JsonProperty(PropertyName = "unit_name")]
        public string UnitName { get; set; }

        /// <summary>
        /// 关卡信息列表
        /// </summary>
        [JsonProperty(PropertyName = "part_arr")]
        public List<WordLevelInfo> LevelList { get; set; }
    }
}
