using Newtonsoft.Json;

namespace RenraVex
{
    /// <summary>
    /// 阅读课本课程子项
    /// </summary>
    public class ReadTestingUnitChildItemInfo
    {
        // 学年
        [JsonProperty("term")]
        public int TermId { set; get; }

        // 单元标识
        [JsonProperty("unitid")]
        public int UnitId { set; get; }

        // 课时标识
        [JsonProperty("lessonid")]
        public int LessonId { set; get; }

        // 课时名称
        [JsonProperty("title")]
        public string LessonTitle { set; get; }

        // 数据来源
        [JsonProperty("source")]
        public string Source { set; get; }

        // 图片资源
        [JsonProperty("thumb")]
        public string Thumb { set; get; }

        // 分数
        [JsonProperty("point")]
        public int Point { set; get; }
    }
}
