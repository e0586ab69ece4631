/*
 * Holds one sentence of course content: English and Chinese text from "en" and "cn",
 * ExplainOperateInfo entries from "des", and an image from "img".
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace RenraVex
{
    public class BoutiqueCourseContentSentenceInfo
    {
        [JsonProperty("en")]
        public string SentenceEnglish { get; set; }
        [JsonProperty("cn")]
        public string SentenceChinese { get; set; }
        [JsonProperty("des")]
        public List<ExplainOperateInfo> SentenceOperate { get; set; }
        [JsonProperty("img")]
        public ContentImageInfo ImageInfo { get; set; }
    }
}
