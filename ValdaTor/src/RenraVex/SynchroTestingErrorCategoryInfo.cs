using RenraVex;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace RenraVex
{
    /// <summary>
    /// 同步错题题库信息
    /// </summary>
    public class SynchroTestingErrorCategoryInfo
    {
        // 标识
        [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
        public int Id { set; get; }

        // 名称
        [JsonProperty("sortname")]
        public string Name { set; get; }

        // 错题数目
        [JsonProperty("count", NullValueHandling = NullValueHandling.Ignore)]
        public int Count { set; get; }

        // 总的数目
        [JsonProperty("total", NullValueHandling = NullValueHandling.Ignore)]
        public int TotalCount { set; get; }

        // 子题库列表
        [JsonProperty("list")]
        public List<SynchroTestingErrorCategoryInfo> CategoryList { set; get; }

        // 是否声道角(用于控制方向)
        [JsonIgnore]
        public bool IsLast { set; get; }
    }
}
