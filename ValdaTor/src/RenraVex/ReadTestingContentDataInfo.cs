using Newtonsoft.Json;
using System.Collections.Generic;

namespace RenraVex
{
    // 单元内容数据源
    public class ReadTestingContentDataInfo
    {
        // 课件id
        [JsonProperty("lessonid")]
        public int LessonId { set; get; }

        // 课件英文内容
        [JsonProperty("article_en")]
        public string ContentEn { set; get; }

        // 课件中文内容
        [JsonProperty("article_cn")]
        public string ContentCn { set; get; }

        // 课件音频素材
        [JsonProperty("article_mp3")]
        public string ContentMP3 { set; get; }

        // 课时对应的题目列表
        [JsonProperty("question_msg")]
        public List<TestingTopicDataInfo> TopicList {  set; get; }
    }
}
