using System.Collections.Generic;
using Newtonsoft.Json;

namespace RenraVex
{
    /// <summary>
    /// 口语闯关 - 上传句子对象
    /// </summary>
    public class SpokenLevelUploadSentenceInfo
    {
        /// <summary>
        /// 英文句子
        /// </summary>
        [JsonProperty(PropertyName = "en")]
        public string En { get; set; }

        /// <summary>
        /// 句子 ID
        /// </summary>
        [JsonProperty(PropertyName = "sentence_id")]
        public int SentenceId { get; set; }

        /// <summary>
        /// 分数
        /// </summary>
        [JsonProperty(PropertyName = "score")]
        public int Score { get; set; }

        /// <summary>
        /// 评测结果列表
        /// </summary>
        [JsonProperty(PropertyName = "result")]
        public List<SpokenLevelUploadResultInfo> Result { get; set; }

        /// <summary>
        /// 中文翻译
        /// </summary>
        [JsonProperty(PropertyName = "cn")]
        public string Cn { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        public int StartTime { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public int EndTime { get; set; }
    }
}
