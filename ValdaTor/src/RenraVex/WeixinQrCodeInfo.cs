using Newtonsoft.Json;

namespace RenraVex
{
    /// <summary>
    /// 微信支付二维码
    /// </summary>
    public class WeixinQrCodeInfo
    {
        /// <summary>
        /// 微信二维码
        /// </summary>
        [JsonProperty(PropertyName = "pay_url", NullValueHandling = NullValueHandling.Ignore)]
        public string PayQrCodeUrl { get; set; }

        /// <summary>
        /// 服务器订单ID
        /// </summary>
        [JsonProperty(PropertyName = "order_id")]
        public string OrderId { get; set; }
    }
    /// <summary>
    /// 用户支付信息参数
    /// </summary>
    public class UserPayInfoPara
    {
        /// <summary>
        /// 订单价格
        /// </summary>
        [JsonProperty(PropertyName = "price")]
        public double OrderPrice { get; set; }

        /// <summary>
        /// 特权ID
        /// </summary>
        [JsonProperty(PropertyName = "privilege_id")]
        public int Privilege { get; set; }

        /// <summary>
        /// 产品ID
        /// </summary>
        [JsonProperty(PropertyName = "from_id")]
        public int ProductId { get; set; }
        
        /// <summary>
        /// 1为微信支付、2支付宝支付
        /// </summary>
        [JsonProperty(PropertyName = "order_type")]
        public int OrderType { get; set; }
    }

    /// <summary>
    /// 返回支付宝打开链接和订单ID
    /// </summary>
    public class UserAlipayDataInfo
    {
        /// <summary>
        /// 订单编号，客户端断开后，需要使用该编号查询支付状态
        /// </summary>
        [JsonProperty(PropertyName = "order_id")]
        public string OrderId { get; set; }

        /// <summary>
        /// 支付宝支付URL
        /// </summary>
        [JsonProperty(PropertyName = "request_string")]
        public string AliPayUrl { get; set; }
    }
}
