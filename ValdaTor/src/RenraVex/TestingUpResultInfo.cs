using Newtonsoft.Json;

namespace RenraVex
{
    /// <summary>
    /// 上传成绩信息
    /// </summary>
    public class TestingUpResultInfo
    {
        // 结果ID
        [JsonProperty("sid")]
        public string ResultId { set; get; }
        // 结果百分比
        [JsonProperty("info",NullValueHandling = NullValueHandling.Ignore)]
        public int ResultPercent { set; get; }
        // 上传用户名
        [JsonProperty("username")]
        public string UserName { set; get; }
    }
}
