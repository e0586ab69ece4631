using System.Collections.Generic;
using Newtonsoft.Json;

namespace RenraVex
{
    /// <summary>
    /// 会员数据
    /// </summary>
    public class UserVIPPayConditionInfo
    {
        /// <summary>
        /// 支付价格列表
        /// </summary>
        [JsonProperty(PropertyName = "price_list")]
        public List<PayPriceInfo> PriceList { get; set; }

        /// <summary>
        /// 支付用户信息
        /// </summary>
        [JsonProperty(PropertyName = "user_info")]
        public PayUserInfo UserInfo { get; set; }
    }

    /// <summary>
    /// 支付的用户数据
    /// </summary>
    public class PayUserInfo
    {
        /// <summary>
        /// 用户余额
        /// </summary>
        [JsonProperty(PropertyName = "solnoro_currency", NullValueHandling = NullValueHandling.Ignore)]
        public int SolnoroCurrency { get; set; }

        /// <summary>
        /// 会员类型
        /// </summary>
        [JsonProperty(PropertyName = "vip_type")]
        public string VipType { get; set; }

        /// <summary>
        /// 会员结束时间
        /// </summary>
        [JsonProperty(PropertyName = "end_time")]
        public string EndTime { get; set; }
    }
}
