using Newtonsoft.Json;
using System.Collections.Generic;

namespace RenraVex
{
    /// <summary>
    /// 学年子项
    /// </summary>
    public class ReadTestingTermItemInfo
    {
        // 学年名称
        [JsonProperty("phase_name")]
        public string PhaseName { set; get; }

        // 学年学习阶段列表
        [JsonProperty("phase_kind_list")]
        public List<ReadTestingPhaseKindInfo> PhaseKindList { set; get; }
    }
}
