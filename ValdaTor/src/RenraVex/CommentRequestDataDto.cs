using System.Collections.Generic;
using Newtonsoft.Json;

namespace RenraVex
{
    /// <summary>
    /// 添加评论参数类
    /// </summary>
    public class CommentRequestInfo
    {
        /// <summary>
        /// 评论的内容
        /// </summary>
        [JsonProperty(PropertyName = "message")]
        public string Content { get; set; }

        /// <summary>
        /// 评论用户名称
        /// </summary>
        [JsonProperty(PropertyName = "username")]
        public string NickName { get; set; }

        /// <summary>
        /// 评论发生的城市
        /// </summary>
        [JsonProperty(PropertyName = "location")]
        public string LocationCity { get; set; }

        /// <summary>
        /// 评价的分数
        /// </summary>
        [JsonProperty(PropertyName = "point")]
        public double Score { get; set; }
        /// <summary>
        /// 评论品牌
        /// </summary>
        [JsonProperty(PropertyName = "brand")]
        public string Brand { get; set; }
        /// <summary>
        /// 评论内容的附件列表
        /// </summary>
        [JsonProperty(PropertyName = "attachments")]
        public List<CommentRequestAttachInfo> AttachmentList { get; set; }

        /// <summary>
        /// 评论一级目标ID
        /// </summary>
        [JsonProperty(PropertyName = "from_id")]
        public object CommentTarget { get; set; }

        /// <summary>
        /// 评论二级类型
        /// </summary>
        [JsonProperty(PropertyName = "type_flag")]
        public int CommentType { get; set; }
    }

    /// <summary>
    /// 添加评论参数——附件类
    /// </summary>
    public class CommentRequestAttachInfo
    {
        /// <summary>
        /// 附件的内容
        /// </summary>
        [JsonProperty("content")]
        public string FileContent { get; set; }

        /// <summary>
        /// 附件在阿里云中存放的路径
        /// </summary>
        [JsonProperty(PropertyName = "path")]
        public string FilePath { get; set; }

        /// <summary>
        /// 附件的类型为多媒体
        /// </summary>
        [JsonProperty(PropertyName = "contentflag")]
        public int ContentFlag { get; set; }

        /// <summary>
        /// 附件的扩展名
        /// </summary>
        [JsonProperty(PropertyName = "filename")]
        public string Extension { get; set; }
        /// <summary>
        /// 附件的排序
        /// </summary>
        [JsonProperty(PropertyName = "sortnum")]
        public int SortNum { get; set; }


    }

  
}
