using Newtonsoft.Json;

namespace RenraVex
{
    /// <summary>
    /// 节目评论信息
    /// </summary>
    public class ProgramCommentInfo
    {
        // 评论Id
        [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
        public int CommentId { set; get; }
        // 评论点赞
        [JsonProperty("praisecount", NullValueHandling = NullValueHandling.Ignore)]
        public int PraiseCount { set; get; }
        // 评论站点
        [JsonProperty("siteid", NullValueHandling = NullValueHandling.Ignore)]
        public int SiteId { set; get; }
        // 评论分类
        [JsonProperty("catid", NullValueHandling = NullValueHandling.Ignore)]
        public int CatId { set; get; }
        // 评论人的Id
        [JsonProperty("userid", NullValueHandling = NullValueHandling.Ignore)]
        public int UserId { set; get; }
        // 评论人的昵称
        [JsonProperty("username")]
        public string UserName { set; get; }
        // 评论人的头像
        [JsonProperty("icon")]
        public string UserHead { set; get; }
        // 评论内容
        [JsonProperty("content")]
        public string CommentContent { set; get; }
        // 评论时间
        [JsonProperty("dateline", NullValueHandling = NullValueHandling.Ignore)]
        public long CommentTime { set; get; }
        // ip
        [JsonProperty("ip")]
        public string IP { set; get; }

        // 评论类型
        [JsonProperty("typeflag")]
        public string CommentType { set; get; }
        // 回复id
        [JsonProperty("replyid", NullValueHandling = NullValueHandling.Ignore)]
        public int ReplyId { set; get; }
        // 回复次数
        [JsonProperty("replycount", NullValueHandling = NullValueHandling.Ignore)]
        public int ReplyCount { set; get; }
        // 地址
        [JsonProperty("address")]
        public string Address { set; get; }
        // 是否点赞
        [JsonProperty("ispraise", NullValueHandling = NullValueHandling.Ignore)]
        public int IsPraise { set; get; }
        // 直接回复的上条评论
        [JsonProperty("reply")]
        public ProgramCommentInfo CommentReply { set; get; }

    }
}
