using Newtonsoft.Json;
using System.Collections.Generic;

namespace RenraVex
{
    /// <summary>
    /// 教材子项
    /// </summary>
    public class SelectedBookItemInfo
    {
        // 学年
        [JsonProperty("term", NullValueHandling = NullValueHandling.Ignore)]
        public int TermId { set; get; }

        // 学年标题
        [JsonProperty("term_name")]
        public string TermName { set; get; }

        // 是否是选择
        [JsonProperty("select", NullValueHandling = NullValueHandling.Ignore)]
        public int IsSelect { set; get; }

        // 教材列表
        [JsonProperty("list")]
        public List<CourseInfo> CourseList { set; get; }
    }
}
