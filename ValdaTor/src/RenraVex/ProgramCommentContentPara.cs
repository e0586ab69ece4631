/*
 * Holds a program comment request that Newtonsoft.Json serializes under the keys named in each
 * attribute.
 */
using Newtonsoft.Json;

namespace RenraVex
{
    /// <summary>
    /// 节目评论加载参数
    /// </summary>
    public class ProgramCommentContentPara
    {
        [JsonProperty("content")]
        public string CommentContent { set; get; }
        [JsonProperty("typeflag")]
        public int CommentType { set; get; }
        [JsonProperty("replyid")]
        public string ReplyId { set; get; }
        /// <summary>
        /// ProgramId is written and read under the key catid.
        /// </summary>
        [JsonProperty("catid")]
        public int ProgramId { set; get; }
        [JsonProperty("username")]
        public string UserName { set; get; }
    }
}
