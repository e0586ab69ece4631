/*
 * Maps one explained sentence: its "cn" text, an int "gravity" flag that stays 0 when null, and a
 * "des" list of ExplainOperateInfo entries.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RenraVex
{
    public class ChapterExplainInfo
    {
        [JsonProperty("cn")]
        public string ExplainSentence { get; set; }

        [JsonProperty("gravity", NullValueHandling = NullValueHandling.Ignore)]
        public int IsGravity { get; set; }

        [JsonProperty("des")]
        public List<ExplainOperateInfo> ExplainOperate { get; set; }
    }
}
