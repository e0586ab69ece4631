using Newtonsoft.Json;
using System.Collections.Generic;

namespace RenraVex
{
    /// <summary>
    /// 阅读课本数据列表
    /// </summary>
    public class ReadTestingUnitDataInfo
    {
        // 学年列表
        [JsonProperty("term_list")]
        public List<ReadTestingTermItemInfo> TermList { set; get; }

        // 阅读课本列表
        [JsonProperty("unit_info")]
        public List<ReadTestingUnitItemInfo> UnitInfo { set; get; }

        // 完成阅读课本数
        [JsonProperty("user_cnt")]
        public int UserCnt { set; get; }
    }
}
