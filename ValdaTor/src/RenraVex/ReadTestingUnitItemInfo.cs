using Newtonsoft.Json;
using System.Collections.Generic;

namespace RenraVex
{
    /// <summary>
    /// 阅读课本单元子项
    /// </summary>
    public class ReadTestingUnitItemInfo
    {
        // 学年标识
        [JsonProperty("term")]
        public int TermId { set; get; }

        // 单元Id
        [JsonProperty("unitid")]
        public int UnitId { set; get; }

        // 课本英文名称
        [JsonProperty("title_en")]
        public string TitleEn { set; get; }

        // 课本中文名称
        [JsonProperty("title_cn")]
        public string TitleCn { set; get; }

        // 课本子列表
        [JsonProperty("child")]
        public List<ReadTestingUnitChildItemInfo> ChildList { set; get; }
    }
}
