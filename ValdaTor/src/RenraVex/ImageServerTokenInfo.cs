using Newtonsoft.Json;

namespace RenraVex
{
    /// <summary>
    /// 用于阿里云存储授权的数据模型
    /// </summary>
    public class ImageServerTokenInfo
    {
        /// <summary>
        /// 状态码
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int StatusCode { get; set; }
        /// <summary>
        /// 阿里云存储授权的用户ID
        /// </summary>
        [JsonProperty(PropertyName = "AccessKeyId")]
        public string KeyId { get; set; }

        /// <summary>
        /// 阿里云存储授权的密钥
        /// </summary>
        [JsonProperty(PropertyName = "AccessKeySecret")]
        public string KeySecret { get; set; }

        /// <summary>
        /// 阿里云存储授权的会话
        /// </summary>
        [JsonProperty(PropertyName = "SecurityToken")]
        public string Token { get; set; }
        /// <summary>
        /// 阿里云存储授权的会话过期时间
        /// </summary>
        [JsonProperty(PropertyName = "Expiration")]
        public string ExpirationTime { get; set; }
    }
}
