using RenraVex;
using Newtonsoft.Json;

namespace RenraVex
{
    /// <summary>
    /// 学习阶段
    /// </summary>
    public class ReadTestingPhaseKindInfo
    {
        // 学期标识
        [JsonProperty("term")]
        public int TermId { set; get; }

        // 标题
        [JsonProperty("term_name")]
        public string TermName { set; get; }

        // 是否选择
        [JsonProperty("select")]
        public int Select { set; get; }

        // 环形图节段数目
        [JsonProperty("length")]
        public int Length { set; get; }
    }
}
