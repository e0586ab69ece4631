/*
 * Result payload with a string id under sid and four integer sign-in and share values, each 0 when
 * the JSON gives null or omits it.
 */
using Newtonsoft.Json;

namespace RenraVex
{
    public class SynchroExplainTestingUpResultInfo
    {
        /// <summary>
        /// 结果ID
        /// </summary>
        [JsonProperty("sid")]
        public string ResultId { set; get; }

        /// <summary>
        /// 签到获得的分值
        /// </summary>
        [JsonProperty("syn_sign", NullValueHandling = NullValueHandling.Ignore)]
        public int SyncSign { set; get; }
        /// <summary>
        /// syn_share, syn_sign_gold and syn_share_gold map to separate integers, and none is
        /// computed from another.
        /// </summary>
        [JsonProperty("syn_share", NullValueHandling = NullValueHandling.Ignore)]
        public int SyncShare { set; get; }
        [JsonProperty("syn_sign_gold", NullValueHandling = NullValueHandling.Ignore)]
        public int SyncSignGold { set; get; }
        [JsonProperty("syn_share_gold", NullValueHandling = NullValueHandling.Ignore)]
        public int SyncShareGold { set; get; }
    }
}
