/*
 * Holds one detail row of a test question: a title, its pinyin and a "res" string, as listed under
 * "question_detail".
 */
using Newtonsoft.Json;

namespace RenraVex
{
    public class ChineseTestingTopicDetailInfo
    {
        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("pinyin")]
        public string PinYin { get; set; }

        [JsonProperty("res")]
        public string Result { get; set; }
    }
}
