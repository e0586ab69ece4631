using Newtonsoft.Json;

namespace RenraVex
{
    /// <summary>
    /// Wrapper for every server reply, with the payload in Data. T needs a public parameterless
    /// constructor so Newtonsoft.Json can build it. Data stays null when the reply has no payload.
    /// The int and long fields are marked to ignore null: a JSON null for them is skipped instead
    /// of failing deserialization, so they keep 0. TimeDifference is read from the key "Delta_T".
    /// </summary>
    public class DataResponse<T> where T : class, new()
    {
        /// <summary>
        /// 返回代码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 错误代码
        /// </summary>
        public string Error { get; set; }
        /// <summary>
        /// 返回消息
        /// </summary>
        public string Msg { get; set; }

        /// <summary>
        /// 用户Token
        /// </summary>
        public string Token { get; set; }

        /// <summary>
        /// 加密字符串
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// 服务器时间
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public long ApTime { get; set; }

        /// <summary>
        /// 服务器时间
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public long ServerTimestamp { get; set; }

        /// <summary>
        /// 与服务的时间差
        /// </summary>
        [JsonProperty("Delta_T", NullValueHandling = NullValueHandling.Ignore)]
        public long TimeDifference { get; set; }
       
        /// <summary>
        /// 要加密的数据
        /// </summary>
        public string IsDecode { get; set; }

        /// <summary>
        /// 分页显示时的当前页
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int PageIndex { get; set; }

        /// <summary>
        /// 分页显示时的每页显示条数
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int PageSize { get; set; }

        /// <summary>
        /// 分页显示时的总页码数
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int PageCount { get; set; }

        /// <summary>
        /// 返回数据
        /// </summary>
        public T Data { get; set; }
    }
}
